/*
 * Backs a configurator dialog with a navigation list and two property editors. The constructor
 * takes the helper, a cloned settings object, the database name and the user infos from the
 * resolved WCF connector. One group of font and colour properties reads and writes the selected
 * template's PresAppearance; a second group does the same for the selected DefaultDashboardValues
 * object. Changing either selection re-raises change notifications for its whole group.
 * SelectedItem keeps one navigation item marked selected and handles two named items specially,
 * and Dispose tears down the selection, the adhoc view model and the model list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using GalmeVo.WPF.Localization;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.MVVM;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Unity;
using Microsoft.Win32.SafeHandles;

namespace BelveRio.ViewModels
{
    public class ConfiguratorControlMasterDetailViewModel : ViewModelBase, IDialog, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private NavigatorItemModel _selectedItem;
        private UserInfos _userInfos;
        private ObservableCollection<NavigatorItemModel> models;
        private StarGenSettings rtStarGenSettings;
        private StarHelper rtStarHelper;

        public const int PreferredWidth = 1070;
        public const int PreferredHeight = 570;
        public const int PreferredHeight4Admin = 720;
        private int templateCount;

        private PresAppearance selectedTemplate;
        private DefaultDashboardValues selectedObject;
        private bool rtDisposed;

        public ConfiguratorControlMasterDetailViewModel(IUnityContainer container)
        {
            // The as cast yields null for any other IWcfConnector implementation, and the ?.
            // operators then leave every value below null.
            var wcfConnec = container.Resolve<IWcfConnector>() as WcfConnector;
            StarHelper = wcfConnec?.StarHelperForUWP;
            StarGenSettings = wcfConnec?.StarGenSettings.Clone();
            DatabaseName = wcfConnec?.PrimaryDatabaseName;
            UserInfos = wcfConnec?.ExtendedUserInfos.UserInfos;

            // Fixed list of point sizes offered for fonts; AvailableFonts starts empty.
            AvailableFontSizes = new List<float>() { 7, 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 22, 24, 26, 30, 32, 36, 48, 72 };
            AvailableFonts = new List<string>();
            Models = new ObservableCollection<NavigatorItemModel>();
        }

        public string SettingsHeader { get; set; }


        public ConfiguratorAdhocViewModel AdhocConfigModel { get; set; }

        public string DatabaseName { get; set; }

        public int TemplateCount
        {
            get => templateCount;

            set
            {
                // Raises the notification on every assignment, even when the count is unchanged.
                templateCount = value;
                OnPropertyChanged(nameof(TemplateCount));
            }
        }

        public List<float> AvailableFontSizes { get; set; }

        public List<string> AvailableFonts { get; set; }
        
        public bool Bold
        {
            // With no template selected, the font getters return false, 0 or an empty string, and
            // the setters do nothing.
            get => SelectedTemplate == null ? false : SelectedTemplate.FontData.Bold;
            set
            {
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.FontData.Bold = value;
                    OnPropertyChanged(nameof(Bold));
                }
            }
        }

        public bool Italic
        {
            get => SelectedTemplate == null ? false : SelectedTemplate.FontData.Italic;
            set
            {
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.FontData.Italic = value;
                    OnPropertyChanged(nameof(Italic));
                }
            }
        }

        public bool Underline
        {
            get => SelectedTemplate == null ? false : SelectedTemplate.FontData.Underline;
            set
            {
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.FontData.Underline = value;
                    OnPropertyChanged(nameof(Underline));
                }
            }
        }

        public float FontSize
        {
            get => SelectedTemplate == null ? 0 : SelectedTemplate.FontData.SizeInPoints;
            set
            {
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.FontData.SizeInPoints = value;
                    OnPropertyChanged(nameof(FontSize));
                }
            }
        }

        public string FontName
        {
            get => SelectedTemplate == null ? string.Empty : SelectedTemplate.FontData.Name;
            set
            {
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.FontData.Name = value;
                    OnPropertyChanged(nameof(FontName));
                }
            }
        }

        /// <summary>
        /// Raises change notifications for every property that is bound to the selected template.
        /// </summary>
        public PresAppearance SelectedTemplate
        {
            get => selectedTemplate;

            set
            {
                // Assigns without an equality check, so setting the same template again still
                // makes bound editors reread its values.
                selectedTemplate = value;
                OnPropertyChanged(nameof(SelectedTemplate));
                OnPropertyChanged(nameof(Bold));
                OnPropertyChanged(nameof(Italic));
                OnPropertyChanged(nameof(Underline));
                OnPropertyChanged(nameof(FontSize));
                OnPropertyChanged(nameof(FontName));
                OnPropertyChanged(nameof(ForeColor));
                OnPropertyChanged(nameof(BackColor));
            }
        }

        public ArgbColor ForeColor
        {
            // The colours return null when no template is selected.
            get => SelectedTemplate == null ? null : SelectedTemplate.ForeColor;
            set
            {
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.ForeColor = value;
                    OnPropertyChanged(nameof(ForeColor));
                }
            }
        }

        public ArgbColor BackColor
        {
            get => SelectedTemplate == null ? null : SelectedTemplate.BackColor;
            set
            {
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.BackColor = value;
                    OnPropertyChanged(nameof(BackColor));
                }
            }
        }

        public bool BoldValue
        {
            // The getters tolerate a missing PresAppearance or FontData and return false. The
            // setters dereference both directly, so editing an object that lacks either throws.
            get => SelectedObject == null ? false : SelectedObject.PresAppearance?.FontData?.Bold ?? false;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.PresAppearance.FontData.Bold = value;
                    OnPropertyChanged(nameof(BoldValue));
                }
            }
        }

        public bool ItalicValue
        {
            get => SelectedObject == null ? false : SelectedObject.PresAppearance?.FontData?.Italic ?? false;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.PresAppearance.FontData.Italic = value;
                    OnPropertyChanged(nameof(ItalicValue));
                }
            }
        }

        public bool UnderlineValue
        {
            get => SelectedObject == null ? false : SelectedObject.PresAppearance?.FontData?.Underline ?? false;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.PresAppearance.FontData.Underline = value;
                    OnPropertyChanged(nameof(UnderlineValue));
                }
            }
        }

        public float FontSizeValue
        {
            // Example: an object whose PresAppearance is null shows size 0 and an empty font name.
            get => SelectedObject?.PresAppearance?.FontData == null ? 0 : SelectedObject.PresAppearance.FontData.SizeInPoints;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.PresAppearance.FontData.SizeInPoints = value;
                    OnPropertyChanged(nameof(FontSizeValue));
                }
            }
        }

        public string FontNameValue
        {
            get => SelectedObject?.PresAppearance?.FontData == null ? string.Empty : SelectedObject.PresAppearance.FontData.Name;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.PresAppearance.FontData.Name = value;
                    OnPropertyChanged(nameof(FontNameValue));
                }
            }
        }

        public bool EnabledValue
        {
            // These flags live on the object itself, not on its PresAppearance, so they need only
            // SelectedObject to be non-null.
            get => SelectedObject == null ? false : SelectedObject.IsEnabled;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.IsEnabled = value;
                    OnPropertyChanged(nameof(EnabledValue));
                }
            }
        }

        public bool VisibleValue
        {
            get => SelectedObject == null ? false : SelectedObject.IsVisible;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.IsVisible = value;
                    OnPropertyChanged(nameof(VisibleValue));
                }
            }
        }

        public bool PrintableValue
        {
            get => SelectedObject == null ? false : SelectedObject.IsPrintable;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.IsPrintable = value;
                    OnPropertyChanged(nameof(PrintableValue));
                }
            }
        }

        public bool InvisibleOnPrintingValue
        {
            get => SelectedObject == null ? false : SelectedObject.IsInvisibleOnPrinting;
            set
            {
                if (SelectedObject != null)
                {
                    SelectedObject.IsInvisibleOnPrinting = value;
                    OnPropertyChanged(nameof(InvisibleOnPrintingValue));
                }
            }
        }

        public DefaultDashboardValues SelectedObject
        {
            get => selectedObject;
            set
            {
                // Like SelectedTemplate, assigns without an equality check and re-raises every
                // property of the object group.
                selectedObject = value;
                OnPropertyChanged(nameof(SelectedObject));
                OnPropertyChanged(nameof(BoldValue));
                OnPropertyChanged(nameof(ItalicValue));
                OnPropertyChanged(nameof(UnderlineValue));
                OnPropertyChanged(nameof(FontSizeValue));
                OnPropertyChanged(nameof(FontNameValue));
                OnPropertyChanged(nameof(PrintableValue));
                OnPropertyChanged(nameof(VisibleValue));
                OnPropertyChanged(nameof(EnabledValue));
                OnPropertyChanged(nameof(InvisibleOnPrintingValue));
            }
        }


        public ObservableCollection<NavigatorItemModel> Models
        {
            get { return models; }
            set { Set(ref models, value); }
        }

        /// <summary>
        /// Select an item in the LIST
        /// </summary>
        public NavigatorItemModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Picking "ExportXylona" or "Styles" while nothing is selected keeps that item.
                // When something is already selected, the selection moves to the "Styles" entry of
                // Models instead. Example: with one item selected, choosing "ExportXylona" selects
                // "Styles"; if Models holds no "Styles" item, the selection becomes null.
                if (value?.Name == "ExportXylona" || value?.Name == "Styles")
                {
                    if (_selectedItem == null)
                    {
                        if (Set(ref _selectedItem, value))
                        {
                            ManageSelection();
                        }
                    }
                    else
                    {
                        var helper = Models.FirstOrDefault(x => x.Name == "Styles");
                        if (Set(ref _selectedItem, helper))
                        {
                            ManageSelection();
                        }
                    }
                }
                else
                {
                    // All other items, and null, are taken as given; ManageSelection runs only
                    // when Set reports a change.
                    if (Set(ref _selectedItem, value))
                    {
                        ManageSelection();
                    }
                }
            }
        }

        public StarGenSettings StarGenSettings
        {
            get => rtStarGenSettings;
            set => rtStarGenSettings = value;
        }
        public StarHelper StarHelper
        {
            get => rtStarHelper;
            set => rtStarHelper = value;
        }

        public string Title { get; set; } = "";

        public UserInfos UserInfos
        {
            get { return _userInfos; }
            set { Set(ref _userInfos, value); }
        }

        #region Auswahl bestimmen
        private void ManageSelection()
        {
            // Clears IsSelected on every model first, so at most one item stays marked; a null
            // selection leaves all of them unmarked.
            UnselectAnyOther();
            if(_selectedItem != null)
                _selectedItem.IsSelected = true;
        }

        private void UnselectAnyOther()
        {
            foreach (var item in Models.Where(x => x.IsSelected))
            {
                item.IsSelected = false;
            }
        }
        #endregion
         
        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed) return;
            if (pmDisposing)
            {
                rtHandle.Dispose();
                StarGenSettings = null;
                UserInfos = null;
                // SelectedItem is cleared through its setter, which runs ManageSelection over
                // Models. It must therefore be cleared before Models is emptied and set to null.
                SelectedItem = null;
                // The nested adhoc view model is disposed along with this one before the reference
                // is dropped.
                AdhocConfigModel?.Dispose();
                AdhocConfigModel = null;
                Models.Clear();
                Models = null;
            }
            rtDisposed = true;
        }
        #endregion IDisposable
    }
}
