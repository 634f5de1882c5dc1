/*
 * Backs a dashboard designer tab that shows and edits the properties of the selected object. The
 * base class reports each selection through SelectionChanged, which sets SelectedObject. That
 * setter raises change notifications for the bound properties so the view reads fresh values from
 * the wrapped object's PresObj. Most setters write straight into that PresObj and then either set
 * the DashboardDesignerHelper change flags or call UpdateSelectedObjectAppearance to redraw the
 * control. Choosing a template records a history step first and then swaps the object's
 * appearance. Page, template and ownership events keep the position mode, the template list and
 * the edit-template command current.
 */
using GalmeVo.WPF.CommonControls.Controls.LanravanComboTree;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.NativeControls;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Unity;
using RadioButton = GalmeVo.WPF.Presentation.NativeControls.RadioButton;
using CheckBox = GalmeVo.WPF.Presentation.NativeControls.CheckBox;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
	/// <summary>
	/// Edits the selection supplied by the base class. Getters return an empty or default value
	/// when nothing is selected, but nearly all setters require a selected object.
	/// </summary>
	public class DashboardObjectPropertiesTabViewModel : ADashboardDesignerSelectionViewModelBase
	{
		private readonly IDialogService _dialogService;
		private readonly IDispatcherHelper _dispatcher;
		private readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;

		/// <summary>
		/// Element types for which the Checked option is offered. IsCheckedEnabled compares them
		/// with the type of the original framework element, not with the PresObj.
		/// </summary>
		private static readonly Type[] CheckableControlsTypes = new[] { typeof(RadioButton), typeof(CheckBox), typeof(LanravanToggle) };
		/// <summary>
		/// PresObj types for which IsLocalizationEnabled is true. Unlike the checkable list, these
		/// are matched against the PresObj's own type.
		/// </summary>
		private static readonly Type[] LocalizableObjecTypes = new[] { typeof(ButtonBaseObj), typeof(LabelBaseObj), typeof(TextBoxBaseObj), typeof(RichTextBoxBaseObj), typeof(CheckBoxBaseObj), typeof(RadioButtonBaseObj), typeof(ShapeBaseObj), typeof(ToggleBaseObj) };

		private bool _disposedValue;

		private StarObjGridInfo starObjGridInfo;
		/// <summary>
		/// Grid cell placement that the position editor binds to. It is filled from the selected
		/// object only while the page uses grid positioning.
		/// </summary>
		public StarObjGridInfo StarObjGridInfo
		{
			get { return starObjGridInfo; }
			set
			{
				Set(ref starObjGridInfo, value);
				OnPropertyChanged(nameof(StarObjGridInfo));
			}
		}
		private StarObjectViewModelWrapper _selectedObject;
		public StarObjectViewModelWrapper SelectedObject
		{
			get { return _selectedObject; }
			set
			{
				// Set stores the new selection first, so every notification below reads the new
				// object. A null selection is accepted, and the getters then fall back to "",
				// false, 0 or default.
				Set(ref _selectedObject, value);

				// In grid mode, an object without grid info gets a new StarObjGridInfo attached to
				// its PresObj. The editor then works on the object's own instance. In direct mode
				// StarObjGridInfo keeps its previous value.
				if (IsGridInfoPosition && _selectedObject != null)
				{
					StarObjGridInfo starObjGridInfo = _selectedObject.StarObject.PresObj.GridInfo;
					if (starObjGridInfo == null)
						_selectedObject.StarObject.PresObj.GridInfo = new StarObjGridInfo();

					StarObjGridInfo = _selectedObject.StarObject.PresObj.GridInfo;
				}

				OnPropertyChanged(nameof(IsCheckedEnabled));
				OnPropertyChanged(nameof(IsLocalizationEnabled));

				// BasicObjectProperties
				OnPropertyChanged(nameof(ObjectName));
				OnPropertyChanged(nameof(ObjectText));
				OnPropertyChanged(nameof(ObjectLanguageText));
                OnPropertyChanged(nameof(ObjectTooltip));
                OnPropertyChanged(nameof(ObjectSync));
				OnPropertyChanged(nameof(SelectedTemplateKey));
				OnPropertyChanged(nameof(IsObjectUsingTemplate));
				OnPropertyChanged(nameof(ObjectPreSelect));

				OnPropertyChanged(nameof(ObjectVisible));
				OnPropertyChanged(nameof(ObjectEnabled));
				OnPropertyChanged(nameof(ObjectPrintable));
                OnPropertyChanged(nameof(ObjectPrintableIfHidden));
                OnPropertyChanged(nameof(ObjectChecked));

				// Font data
				if (_selectedObject is not null && _selectedObject.StarObject.PresObj.PresAppearance is not null)
				{
					OnPropertyChanged(nameof(FontBold));
					OnPropertyChanged(nameof(FontItalic));
					OnPropertyChanged(nameof(FontUnderline));
					OnPropertyChanged(nameof(FontName));
					OnPropertyChanged(nameof(FontSize));
					OnPropertyChanged(nameof(ForegroundColor));
					OnPropertyChanged(nameof(BackgroundColor));
					OnPropertyChanged(nameof(BorderColor));
					// Appearance
					OnPropertyChanged(nameof(BorderThickness));
					OnPropertyChanged(nameof(HorizontalAlignment));
					OnPropertyChanged(nameof(VerticalAlignment));
					OnPropertyChanged(nameof(RotationAngle));
				}

				// Whether the edit-template command can run depends on SelectedTemplateKey, which
				// changes with the selection.
				EditTemplateCommand.RaiseCanExecuteChanged();
			}
		}

		#region BasicObjectProperties
		#region Name
		public string ObjectName
		{
			get => _selectedObject?.Name;
			// Goes through SetObjectName, which renames the wrapper and raises the notification.
			// It does not set the designer change flags.
			set => SetObjectName(value);
		}
		#endregion

		#region Text
		public string ObjectText
		{
			// The getter returns "" rather than null when nothing is selected. The setter requires
			// a selected object.
			get => _selectedObject?.StarObject.PresObj.Text ?? "";
			set
			{
				_selectedObject.StarObject.PresObj.Text = value;
				// Each basic and style setter in this tab sets both designer flags after writing
				// the PresObj.
				DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
		}

		#region Text - Languages
		/// <summary>
		/// Read-only here. It is refreshed only when the selection changes.
		/// </summary>
		public string ObjectLanguageText
		{
			get => _selectedObject?.StarObject.PresObj.LanguageText ?? "";
		}

		public bool IsLocalizationEnabled =>
			SelectedObject != null && SelectedObject.StarObject.PresObj.GetType().IsAnyOf(LocalizableObjecTypes);
		#endregion
		#endregion

		#region Tooltip
		public string ObjectTooltip
		{
			get => _selectedObject?.StarObject.PresObj.ToolTip ?? "";
			set
			{
				// Blank or whitespace input is stored as null. For example, "  " becomes null and
				// the getter then shows "".
				if (string.IsNullOrWhiteSpace(value)) value = null;
				_selectedObject.StarObject.PresObj.ToolTip = value;

				// For a combo tree, the model's tooltip falls back to the caption of its selected
				// element when the tooltip is cleared. This step does not return, so the placement
				// below runs for the combo tree as well.
				if (SelectedObject.StarObject.SilverlightControlWrappedFe is LanravanComboTree comboTree_SL_UC &&
					comboTree_SL_UC.DataContext is ComboTreeModel comboTree_SL_Model)
				{
					comboTree_SL_Model.ToolTip = value ?? comboTree_SL_Model.SelectedElement?.Caption;
				}

				// When the wrapped element is a Grid whose first child is a FrameworkElement, the
				// tooltip goes on that child. Otherwise it goes on the wrapped element itself.
				if (SelectedObject.StarObject.SilverlightControlWrappedFe is Grid grid &&
					grid.Children.Count > 0 &&
					grid.Children[0] is FrameworkElement containedElement)
				{
					containedElement.ToolTip = value;
				}
				else
				{
					SelectedObject.StarObject.SilverlightControlWrappedFe.ToolTip = value;
				}

				DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
		}
		#endregion

		#region Sync
        public string ObjectSync
        {
            get => _selectedObject?.StarObject.PresObj.SyncBaseValue ?? "";
            set
            {
                _selectedObject.StarObject.PresObj.SyncBaseValue = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }
        #endregion

        #region Preselection Rule

        public string ObjectPreSelect
        {
            get => _selectedObject?.StarObject.PresObj.PreSelectionText ?? "";
            set
            {
                _selectedObject.StarObject.PresObj.PreSelectionText = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        #endregion
        #endregion

        #region Formatting
        #region Style

        #region Show
        public bool ObjectVisible
        {
			get => _selectedObject?.StarObject.PresObj.Visible ?? false;
			set
			{
				_selectedObject.StarObject.PresObj.Visible = value;
				DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }
        #endregion

        #region Enable
        public bool ObjectEnabled
        {
            get => _selectedObject?.StarObject.PresObj.Enabled ?? false;
            set
            {
                _selectedObject.StarObject.PresObj.Enabled = value;
                // Disabling always turns off both IsEnabled and IsHitTestVisible on the displayed
                // element. Enabling changes the element only when UserRightsEnabled is true.
                // Without that right, PresObj.Enabled becomes true but the control stays inert on
                // screen.
                if (_selectedObject.StarObject.SilverlightControlWrappedFe is FrameworkElement fe)
                {
                    if (!value)
                    {
                        fe.IsHitTestVisible = fe.IsEnabled = value;
                    }
                    else
                    {
                        if (_selectedObject.StarObject.UserRightsEnabled)
                        {
                            fe.IsHitTestVisible = fe.IsEnabled = value;
                        }
                    }
                }
                // Among the flag setters, Enabled is the one that also redraws the object's
                // appearance.
                UpdateSelectedObjectAppearance();
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }
        #endregion

        #region Checked

        /// <summary>
        /// Uses the original element's type, so a PresObj can count as checkable only through the
        /// control it was created as.
        /// </summary>
        public bool IsCheckedEnabled =>
			SelectedObject != null && SelectedObject.StarObject.SilverlightControlOriginalFe.GetType().IsAnyOf(CheckableControlsTypes);

		public bool ObjectChecked
		{
			get => _selectedObject?.StarObject.PresObj.Checked ?? false;
			set
            {
				// Writes the PresObj only. Unlike Enabled and Tooltip, the displayed control is
				// not touched here.
				_selectedObject.StarObject.PresObj.Checked = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }
        #endregion

        #region Printable
        public bool ObjectPrintable
        {
            get => _selectedObject?.StarObject.PresObj.Printable ?? false;
            set
            {
                _selectedObject.StarObject.PresObj.Printable = value;
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

		public bool ObjectPrintableIfHidden
		{
			get => _selectedObject?.StarObject.PresObj.PrintableIfHidden ?? false;
			set
			{
				_selectedObject.StarObject.PresObj.PrintableIfHidden = value;
				DashboardDesignerHelper.Changed = true;
				DashboardDesignerHelper.ChangedForCollaboration = true;
			}
		}
        #endregion
        #endregion
        #region Font

        #region Type
        private readonly SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);
		public bool FontBold
		{
			// Getters guard each step to PresAppearance and FontData and return false when one is
			// missing. Setters dereference both, so they need an appearance with font data. Font
			// and appearance setters redraw the control but do not set the change flags.
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.FontData?.Bold ?? false;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.FontData.Bold = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public bool FontItalic
		{
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.FontData?.Italic ?? false;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.FontData.Italic = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public bool FontUnderline
		{
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.FontData?.Underline ?? false;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.FontData.Underline = value;
				UpdateSelectedObjectAppearance();
			}
		}
		#endregion

		public string FontName
		{
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.FontData?.Name;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.FontData.Name = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public float FontSize
		{
			// Shows 9 points when no font data is present.
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.FontData?.SizeInPoints ?? 9;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.FontData.SizeInPoints = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public ArgbColor ForegroundColor
		{
			// Color getters return null when nothing is selected or the object has no appearance.
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.ForeColor;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.ForeColor = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public ArgbColor BackgroundColor
		{
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.BackColor;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.BackColor = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public ArgbColor BorderColor
		{
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.BorderColor;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.BorderColor = value;
				UpdateSelectedObjectAppearance();
			}
		}
		public int BorderThickness
		{
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.BorderThickness ?? 0;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.BorderThickness = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public PresAppearance.HAlign HorizontalAlignment
		{
			// Falls back to the enum's default value when no appearance is present.
			// VerticalAlignment below does the same.
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.TextHAlign ?? default;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.TextHAlign = value;
				UpdateSelectedObjectAppearance();
			}
		}
		public PresAppearance.VAlign VerticalAlignment
		{
			get => _selectedObject?.StarObject.PresObj.PresAppearance?.TextVAlign ?? default;
			set
			{
				_selectedObject.StarObject.PresObj.PresAppearance.TextVAlign = value;
				UpdateSelectedObjectAppearance();
			}
		}

		public int RotationAngle
		{
			// The angle lives on PresObj, not on PresAppearance, so it can be read without an
			// appearance. Its notification is still raised only when an appearance exists.
			get => _selectedObject?.StarObject.PresObj.RotationAngle ?? 0;
			set
			{
				_selectedObject.StarObject.PresObj.RotationAngle = value;
				UpdateSelectedObjectAppearance();
			}
		}
		#endregion
		#endregion

		public bool AnyTemplates
		{
			get { return anyTemplates; }
			// Notifies only when the value actually changes.
			set { if (anyTemplates != value) { anyTemplates = value; OnPropertyChanged(nameof(AnyTemplates)); } }
		}

		/// <summary>
		/// Zero when the project has no appearance collection.
		/// </summary>
		public int TemplateFormatsCount => _starMainPage.PresProject.PresAppearances?.Count ?? 0;
		/// <summary>
		/// A null key means the object uses its own appearance rather than a project template.
		/// </summary>
		public bool IsObjectUsingTemplate => SelectedObject?.StarObject.PresObj.PresAppearanceKey != null;

        public IEnumerable<string> TemplatesKeys
        {
            get
            {
				// An empty string is prepended so the list offers a "no template" entry. For keys
				// "A" and "B" the list is "", "A", "B". Picking "" detaches the template in
				// SelectedTemplateKey. The result is null when the project has no appearance
				// collection.
				return _starMainPage.PresProject.PresAppearances?.Select(x => x.AppKey)?.Prepend(string.Empty);
			}
		}

        /// <summary>
        /// MaxCols and MaxRows are read from the active page's grid definitions on each access and
        /// raise no notifications.
        /// </summary>
        public int MaxCols => _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Count;

		public int MaxRows => _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Count;

		public bool CanTemplate { get; set; }

		private bool isDirectPosition;
		private bool anyTemplates;
		private bool isGridInfoPosition;

		/// <summary>
		/// IsDirectPosition and IsGridInfoPosition are always assigned together as opposites of the
		/// page's UseGridInfo. Each assignment notifies, even when the value is unchanged.
		/// </summary>
		public bool IsDirectPosition
		{
			get { return isDirectPosition; }
			set { isDirectPosition = value; OnPropertyChanged(nameof(IsDirectPosition)); }
		}

		public bool IsGridInfoPosition
		{
			get { return isGridInfoPosition; }
			set { isGridInfoPosition = value; OnPropertyChanged(nameof(IsGridInfoPosition)); }
		}

		public string SelectedTemplateKey
		{
			// Returns "" when no template is set, which matches the empty entry in TemplatesKeys.
			get => SelectedObject?.StarObject.PresObj.PresAppearanceKey ?? string.Empty;
			set
			{
				// The history entry is recorded before the object changes, so it captures the
				// previous template. It is skipped while the menu view model reports
				// IsHistoryMethode.
				if (!_dashboardDesignerMenuViewModel.IsHistoryMethode)
				{
					_dashboardDesignerMenuViewModel.InsertHistory(DashboardHistoryWork.ChangeTemplate, SelectedObject);
				}
				if (SelectedObject?.StarObject is not null)
				{
					// A blank key detaches the template by clearing the key and assigning a new
					// PresAppearance, so the font setters still have an appearance to write to.
					if (string.IsNullOrWhiteSpace(value))
					{
						SelectedObject.StarObject.PresObj.PresAppearanceKey = null;
						SelectedObject.StarObject.PresObj.PresAppearance = new PresAppearance();
					}
					else
					{
						SelectedObject.StarObject.PresObj.PresAppearanceKey = value;
						// If no project appearance has this key, FirstOrDefault gives null. The
						// key is still stored, and the font notifications below are then skipped.
						SelectedObject.StarObject.PresObj.PresAppearance = _starMainPage.PresProject.PresAppearances?.Where(x => x.AppKey == value).FirstOrDefault();
					}
					// The control is redrawn before the notifications, so the view and the control
					// both reflect the new appearance.
					UpdateSelectedObjectAppearance();
                    if (_selectedObject is not null && _selectedObject.StarObject.PresObj.PresAppearance is not null)
                    {

                        OnPropertyChanged(nameof(FontBold));
                        OnPropertyChanged(nameof(FontItalic));
                        OnPropertyChanged(nameof(FontUnderline));
                        OnPropertyChanged(nameof(FontName));
                        OnPropertyChanged(nameof(FontSize));
                        OnPropertyChanged(nameof(ForegroundColor));
                        OnPropertyChanged(nameof(BackgroundColor));
                        OnPropertyChanged(nameof(BorderColor));
                        // Appearance
                        OnPropertyChanged(nameof(BorderThickness));
                        OnPropertyChanged(nameof(HorizontalAlignment));
                        OnPropertyChanged(nameof(VerticalAlignment));
                        OnPropertyChanged(nameof(RotationAngle));
                    }

                    EditTemplateCommand.RaiseCanExecuteChanged();
					OnPropertyChanged(nameof(SelectedTemplateKey));
					// SelectedObject is also raised so that bindings going through the wrapper
					// re-read their values.
					OnPropertyChanged(nameof(SelectedObject));
                    OnPropertyChanged(nameof(IsObjectUsingTemplate));
                }
			}
		}

		public RelayCommand EditTemplateCommand { get; set; }
		public RelayCommand<object> CallRenameCommand { get; set; }

		/// <summary>
		/// The dialog and dispatcher services come from the container, while the navigation and
		/// rename callbacks are wrapped in commands. EditTemplateCommand opens the current template
		/// key. It can run only when the developer owns the project and a key is set.
		/// </summary>
		public DashboardObjectPropertiesTabViewModel(IStarSettings starSettings, IStarMainPage starMainPage, DashboardDesignerEvents dashboardEvents, DashboardDesignerSelectionManager selectionManager, Action<string> navigateToEditTemplate, Action<object> callRenameObjectCommand, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel)
			: base(starSettings, starMainPage, dashboardEvents, selectionManager)
		{
			_dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
			_dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
			_dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
			CallRenameCommand = new RelayCommand<object>(callRenameObjectCommand);
			EditTemplateCommand = new RelayCommand(() => navigateToEditTemplate.Invoke(SelectedTemplateKey),
				() => _starSettings.DeveloperOwnsProject && !string.IsNullOrEmpty(SelectedTemplateKey));
			// False both when the collection is null and when it is empty, because null > 0 is
			// false.
			AnyTemplates = _starMainPage.PresProject.PresAppearances?.Count > 0;
			// TemplatesChanged and DeveloperOwnsProjectChanged are removed again in Dispose.
			_dashboardEvents.TemplatesChanged += _dashboardEvents_TemplatesChanged;
			_starSettings.DeveloperOwnsProjectChanged += _starSettings_DeveloperOwnsProjectChanged;
            dashboardEvents.PageChanged += DashboardEvents_PageChanged;
            IsDirectPosition = !_starMainPage.ActPage.PresPage.UseGridInfo;
			IsGridInfoPosition = _starMainPage.ActPage.PresPage.UseGridInfo;
		}

		/// <summary>
		/// The tab shows the single selected object; no or several selected objects clear it.
		/// </summary>
		protected override void SelectionChanged(StarObjectViewModelWrapper selection)
		{
			SelectedObject = selection;
		}

		private void DashboardEvents_PageChanged(object sender, EventArgs e)
		{
			// The position mode follows the new page's UseGridInfo.
			IsDirectPosition = !_starMainPage.ActPage.PresPage.UseGridInfo;
			IsGridInfoPosition = _starMainPage.ActPage.PresPage.UseGridInfo;
		}

		private void _starSettings_DeveloperOwnsProjectChanged(object sender, bool e)
		{
			// Ownership is part of the command's CanExecute, so the view re-queries it here.
			EditTemplateCommand.RaiseCanExecuteChanged();
		}

		private void _dashboardEvents_TemplatesChanged(object sender, EventArgs e)
		{
			// Every template-derived property is refreshed, because an added or removed appearance
			// changes the list, the count and the selected object's template state.
			AnyTemplates = _starMainPage.PresProject.PresAppearances?.Count > 0;
			OnPropertyChanged(nameof(TemplateFormatsCount));
			OnPropertyChanged(nameof(IsObjectUsingTemplate));
            OnPropertyChanged(nameof(TemplatesKeys));
            OnPropertyChanged(nameof(SelectedTemplateKey));
        }

        private void SetObjectName(string newObjectName)
        {
            // Requires a selected object. Only the ObjectName notification is raised.
            _selectedObject.Name = newObjectName;
            OnPropertyChanged(nameof(ObjectName));
        }

        private void UpdateSelectedObjectAppearance()
        {
            // Requires a selected object. Hands the StarObject to the shared helper, which redraws
            // it from its PresObj.
            DashboardDesignerHelper.UpdateSelectedObjectAppearance(SelectedObject.StarObject);
        }


        #region IDisposable Support
        protected override void Dispose(bool disposing)
		{
			// _disposedValue makes the unsubscription run at most once, while base.Dispose is
			// still called each time.
			if (!_disposedValue)
			{
				if (disposing)
				{
					_safeHandle.Dispose();
					_dashboardEvents.TemplatesChanged -= _dashboardEvents_TemplatesChanged;
					_starSettings.DeveloperOwnsProjectChanged -= _starSettings_DeveloperOwnsProjectChanged;
				}

				_disposedValue = true;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
