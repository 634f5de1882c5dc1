/*
 * Pastes the objects held in the designer clipboard onto the active page as new objects. Each one
 * is cloned, given a fresh Uid and a unique name, and placed either in the page grid's first cell
 * or shifted by a cascading offset. It is then built through the page's object builder and added
 * to the page's object list. After each paste the offset grows by 20, and it returns to 20 when
 * the clipboard content or the page changes, or once it passes 200, so repeated pastes of a copy
 * step diagonally instead of stacking. Cut objects keep their original position, the clipboard is
 * cleared afterwards, and listeners receive the created objects through the designer events.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Functions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Unity;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class PasteObjectsCommand : ADesignerModeCommand, IDisposable
    {
        private readonly DashboardDesignerSelectionManager _selectionManager;
        private readonly DashboardDesignerEvents _designerEvents;
        private readonly DesignerObjectsClipboard _designerClipboard;
        private readonly StarMainPage _starMainPage;
        private readonly IDialogService _dialogService;
        private readonly StarObjectEditor _starObjectEditor;
        private DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;
        /// <summary>
        /// The offset in pixels added to Top and Left of copied objects. It starts at 20 and takes
        /// the values 20, 40, … 200; once it goes past 200 it drops back to 20.
        /// </summary>
        private int pasteOffset;
        private bool _disposedValue;

        public PasteObjectsCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, DesignerObjectsClipboard designerClipboard, StarMainPage starMainPage, TabSelectionViewModel tabSelectionViewModel, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel)
            : base(starSettings)
        {
            _starObjectEditor = new StarObjectEditor(starMainPage, designerEvents, dashboardDesignerMenuViewModel);
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>(); ;
            _selectionManager = selectionManager;
            _designerEvents = designerEvents;
            _designerClipboard = designerClipboard;
            _starMainPage = starMainPage;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;


            // Both handlers are removed again in Dispose, so the command must be disposed to stop
            // receiving events from this events object.
            _designerEvents.ClipboardContentChanged += _designerEvents_ClipboardContentChanged;
            _designerEvents.PageChanged += _designerEvents_PageChanged;

            ResetOffset();
        }

        private void ResetOffset()
        {
            pasteOffset = 20;

        }

        private SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);

        private void _designerEvents_ClipboardContentChanged(object sender, EventArgs e)
        {
            // The clipboard count may have moved to or from zero, so CanExecute is re-queried. New
            // content also starts the cascade over.
            InvokeCanExecuteChanged();
            ResetOffset();
        }

        private void _designerEvents_PageChanged(object sender, EventArgs e)
        {
            ResetOffset();
        }

        public override bool CanExecute(object parameter)
        {
            // The command is disabled while the clipboard holds no objects.
            return base.CanExecute(parameter) && _designerClipboard.ObjectsCount > 0;
        }

        public override void Execute(object parameter, object parameter2)
        {

        }

        /// <summary>
        /// This is async void: each object's creation is awaited in turn, but callers cannot await
        /// the paste as a whole or observe its failures.
        /// </summary>
        public override async void Execute(object parameter)
        {
            _selectionManager.ClearSelection();
            _starMainPage.ActPage.PresPage.SetChanged();

            DashboardDesignerHelper.Changed = true;

            // Takes a snapshot of the clipboard objects up front, so clipboard changes during the
            // awaits below do not change what is pasted.
            List<PresBaseObj> presObjsToPaste = new List<PresBaseObj>(_designerClipboard.Objects.Select(x => x.PresObj));
            List<IStarObj> pastedObjects = new List<IStarObj>(presObjsToPaste.Count);

            foreach (PresBaseObj presBaseObj in presObjsToPaste)
            {
                // This is a deferred query. It is evaluated when GetUniqueName enumerates it, so
                // it reflects the page's objects at that moment.
                var all = _starMainPage.ActPage.Select(x => x.PresObj.Name);
                var newObject = _starMainPage.CloneInstance(presBaseObj);



                if (newObject != null)
                {
                    // A fresh Uid stops the pasted object from sharing its identity with the
                    // source object.
                    newObject.Uid = Funcs.UniqeID(true);
                    newObject.Name = DashboardDesignerHelper.GetUniqueName(newObject.Name, all);

                    // The object is flagged as a layout object only when pasting onto the layout
                    // page.
                    newObject.isLayoutObject = _starMainPage.ActPage == _starMainPage.LayoutPage;

                    // On grid pages the object is snapped into row 1, column 1 with a stretched
                    // default GridInfo if it has none. It is sized to the first row definition and
                    // first column definition, which requires the grid to have at least one of
                    // each.
                    if (_starMainPage.ActPage.PresPage.UseGridInfo)
                    {
                        if (newObject.GridInfo == null)
                        {
                            newObject.GridInfo = new StarObjGridInfo()
                            {
                                Column = 1,
                                Row = 1,
                                ColumnSpan = 1,
                                RowSpan = 1,
                                MarginButton = 0,
                                MarginLeft = 0,
                                MarginRight = 0,
                                MarginTop = 0,
                                HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Stretch,
                                VerticalAlignment = (int)System.Windows.VerticalAlignment.Stretch
                            };
                        }
                        newObject.Left = 0;
                        newObject.Height = (int)_starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[0].Height;
                        newObject.Width = (int)_starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[0].Width;
                        newObject.Top = 0;
                    }
                    else
                    {
                        // Example: a copied object at Top 100, Left 50 with pasteOffset 40 lands
                        // at 140, 90. A cut object keeps 100, 50.
                        var offsetTemp = _designerClipboard.ObjectsActionSource == DesignerObjectsClipboard.ClipboardObjectsSource.Cut ? 0 : pasteOffset;
                        newObject.Top = presBaseObj.Top + offsetTemp;
                        newObject.Left = presBaseObj.Left + offsetTemp;
                    }

                    try
                    {
                        // A null result is skipped silently, and the object is then neither added
                        // to the page list nor reported.
                        var createdObject = await _starMainPage.BuilderOfObjects.CreateStarObject(_starMainPage.ActPage, _starMainPage.ActPage, _starMainPage.ActPage,
                            false, _starMainPage.ActPage.PresPage, newObject);

                        if (createdObject != null)
                        {
                            pastedObjects.Add(createdObject);
                            _starMainPage.ActPage.PresPage.PageObjects.Add(createdObject.PresObj);
                            if (newObject is ItemsBasisObj)
                            {
                                // ItemsBasisObj objects are additionally filled with data through
                                // the editor after creation.
                                _starObjectEditor.FillStarObjectWithData(createdObject as StarObj);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure shows a localized error dialog containing the exception text,
                        // and the loop continues with the next object. The dialog is not awaited,
                        // so pasting goes on while it is open.
                        var content = String.Format(ResourceExtensions.GetLocalized("ObjectPasteError"), ex);

                        _dialogService.ShowDialogWithResultAsync(new DialogPar()
                        {
                            Content = content,
                            DialogType = DialogType.ok,
                            DialogIcon = DialogIcon.error,
                            CanResize = false,
                            CanMaximize = false,
                            Width = 400,
                            Height = 200
                        }).ConfigureAwait(true);
                    }
                }
            }

            // Example: the offsets go 20 → 40 → … → 200 → 220, which is above 200, so it resets to
            // 20 for the next paste.
            pasteOffset += 20;
            if (pasteOffset > 200)
            {
                ResetOffset();
            }

            // Clearing after a cut means cut content can be pasted only once.
            if (_designerClipboard.ObjectsActionSource == DesignerObjectsClipboard.ClipboardObjectsSource.Cut)
            {
                _designerClipboard.Clear();
            }


            // Only the objects that were created successfully are reported, so the list may be
            // empty.
            _designerEvents.InvokeObjectsCreated(pastedObjects);

        }

        /// <summary>
        /// The _disposedValue guard unhooks the handlers only once, while base.Dispose is still
        /// called on every invocation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _designerEvents.ClipboardContentChanged -= _designerEvents_ClipboardContentChanged;
                    _designerEvents.PageChanged -= _designerEvents_PageChanged;
                }

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
