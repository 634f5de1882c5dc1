using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using Unity;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// Themenverwaltung (Hinzufügen / Bearbeitung etc.)
    /// </summary>
    public partial class ThemeSaveDocument : UserControl
    {
        /// <summary>
        /// Themenkomponente mit Icon, Caption und Thema.
        /// Diese Klasse wird für die Anzeige und Sortierung der Themen in der Combobox benötigt.
        /// </summary>
        public class LanravanThemeWrapper
        {
            /// <summary>
            /// Icon (Glyph)
            /// </summary>
            public string Image { get; set; }

            /// <summary>
            /// Caption
            /// </summary>
            public string Caption { get; set; }

            /// <summary>
            /// Thema
            /// </summary>
            public LanravanTheme LanravanTheme { get; set; }
        }

        /// <summary>
        /// Comparer, der es ermöglicht die Themen nach Caption zu sortieren
        /// </summary>
        private class LanravanThemeWrapperComparer : IComparer<LanravanThemeWrapper>
        {
            /// <inheritdoc />
            public int Compare(LanravanThemeWrapper x, LanravanThemeWrapper y)
            {
                // Equal captions, including two nulls, count as equal before the culture-aware
                // comparison is used.
                if (x.Caption == y.Caption)
                {
                    return 0;
                }

                return string.Compare(x.Caption, y.Caption, StringComparison.CurrentCulture);
            }
        }

        /// <summary>
        /// User Rights.
        /// </summary>
        private readonly EStarUserRights userRights;

        /// <summary>
        /// Wrapper
        /// </summary>
        private List<LanravanThemeWrapper> lanravanThemeWrapper = new List<LanravanThemeWrapper>();

        /// <summary>
        /// Wird für die Abfrage verwendet, ob es keine Theme mit demselben Namen schon gibt
        /// </summary>
        private List<LanravanThemeItem> listLanravanThemeItems = new List<LanravanThemeItem>();

        /// <summary>
        /// LanravanThemeItem
        /// </summary>
        public LanravanThemeItem _LanravanThemeItem { get; set; }

        #region readonly

        /// <summary>
        /// WCF Connector
        /// </summary>
        private readonly IWcfConnector _wcfConnector;

        /// <summary>
        /// Diese Einstellung bestimmt ob autorisierte Benutzer neue öffentiche Themen erstellen dürfen
        /// </summary>
        private readonly bool allowNewPublicThemes;

        #endregion

        /// <summary>
        /// Selektiertes ThemenItem.
        /// </summary>
        private LanravanTheme selectedTheme;

        /// <summary>
        /// PreSelectedTheme.
        /// </summary>
        public LanravanTheme PreSelectedTheme;

        /// <summary>
        /// Selektiertes Themenitem type.
        /// </summary>
        private readonly ELanravanThemeItemType selectedThemeItemType;

        /// <summary>
        /// Func, die prüft, ob gespeichert werden kann.
        /// </summary>
        public Func<bool> CanExecute;

        /// <summary>
        /// Erstellt ein neues theme save document.
        /// </summary>
        /// <param name="lanravanThemeItem"> Theme Item.</param>
        /// <param name="lcLanravanTheme"> The lc lanravan theme.</param>
        /// <param name="showThemes"> Zeige Themen Combobox, Label</param>
        /// <param name="showOpenDoc"> Zeige CbOpenDocument</param>
        /// <param name="pmOldCaption"> The pm old caption.</param>
        public ThemeSaveDocument(LanravanThemeItem lanravanThemeItem, LanravanTheme lcLanravanTheme, bool showThemes, bool showOpenDoc, string pmOldCaption = null)
        {
            InitializeComponent();

            // The type is taken from the original item before cloning and is kept for the dialog's
            // lifetime. It decides whether SetDataAsync fetches public graphics or public
            // documents of this type.
            selectedThemeItemType = lanravanThemeItem.Type;
            // The item is cloned so that edits to the caption or rights change only the copy
            // returned by GetData, leaving the caller's item untouched until saving.
            _LanravanThemeItem = ProtobufHelper.Clone(lanravanThemeItem);

            userRights = _LanravanThemeItem.UserRights;
            PreSelectedTheme = selectedTheme = lcLanravanTheme;

            // Connectoren holen
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();

            if (!showThemes)
            {
                lbTheme.Visibility = cmbTheme.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (!showOpenDoc)
            {
                lbOpenDocument.Visibility = CbOpenDocument.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The handler is attached before the combo is filled, so the automatic selection in
            // FillComboThemeAsync already updates selectedTheme.
            cmbTheme.SelectionChanged += CmbTheme_SelectionChanged;

            GeneralHelper.FillComboWithEnum<EStarUserRights>(cmbRights, "EStarUserRights");
            GeneralHelper.SelectItemInComboBox<EStarUserRights>(cmbRights, lanravanThemeItem.UserRights);

            allowNewPublicThemes = _wcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes || _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

            // The original-name field falls back to pmOldCaption and then to an empty string. The
            // suggested new name appends "_Copy"; if the caption is null, the suggestion is just
            // "_Copy".
            tbOrgName.Text = lanravanThemeItem.Caption ?? pmOldCaption ?? string.Empty;
            tbName.Text = lanravanThemeItem.Caption + "_Copy";
            // When an old caption is given, the item's caption is treated as the already chosen
            // new name, and the old caption is shown as the original.
            if (!string.IsNullOrWhiteSpace(pmOldCaption))
            {
                tbOrgName.Text = pmOldCaption;
                tbName.Text = lanravanThemeItem.Caption;
            }

            Loaded += ThemeEditDocument_Loaded;

            CanExecute = canExecute;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns> ThemeItem</returns>
        public LanravanThemeItem GetData()
        {
            _LanravanThemeItem.Caption = tbName.Text;
            return _LanravanThemeItem;
        }

        /// <summary>
        /// Gets the theme.
        /// </summary>
        /// <returns> LanravanTheme.</returns>
        public LanravanTheme GetTheme()
        {
            return selectedTheme;
        }

        /// <summary>
        /// Gets the do open.
        /// </summary>
        /// <returns> Do open.</returns>
        public bool GetDoOpen()
        {
            // An indeterminate checkbox counts as "do not open".
            return CbOpenDocument.IsChecked ?? false;
        }

        /// <summary>
        /// Func, die prüft, ob der Speichern Button im Fenster gedrückt werden kann.
        /// </summary>
        /// <returns>
        /// True: Nutzer hat Änderungen vorgenommen; Name wurde geändert.
        /// False: Wenn kein Name angegeben wurde.
        /// </returns>
        private bool canExecute()
        {
            // Without a selected theme there is no target, so saving stays disabled. This is also
            // the state before FillComboThemeAsync has run.
            if (cmbTheme.SelectedIndex < 0)
            {
                return false;
            }

            // A name clash blocks saving only when the target theme is public. The check ignores
            // case, so "Report" and "report" in the same group count as the same name, while the
            // removal in SetDataAsync compares case-sensitively.
            if (selectedTheme is not null && selectedTheme.IsPublic)
            {
                string lcGroupId = selectedTheme?.GroupId;
                string lcCaption = tbName.Text;

                foreach (LanravanThemeItem lcThemeItem in listLanravanThemeItems)
                {
                    if (lcThemeItem.GroupId == lcGroupId && lcThemeItem.Caption.Equals(lcCaption, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }

            if (!string.IsNullOrEmpty(tbName.Text))
            {
                // Saving is allowed when the name differs from the original, when either theme is
                // missing, or when the target group differs from the preselected one. The name
                // comparison here is case-sensitive, unlike the clash check above.
                if (!tbName.Text.Equals(tbOrgName.Text) || selectedTheme == null || PreSelectedTheme == null || selectedTheme.GroupId != PreSelectedTheme.GroupId)
                {
                    return true;
                }
            }

            // userRights holds the rights from construction, and cmbRights_SelectionChanged writes
            // to _LanravanThemeItem.UserRights, so picking different rights enables saving even
            // with an unchanged name and theme.
            if (userRights != _LanravanThemeItem.UserRights)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Anzahl der Themen mit ungültigen AdditionalVisibility
        /// </summary>
        private int countInvalidAdditionalVisibility { get; set; }

        /// <summary>
        /// Themen mit ungültigen Additional Visibility
        /// </summary>
        private List<string> InvalidThemeNames { get; set; }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="wcfConnectorIn"> Wcf connector.</param>
        /// <returns> Ready task.</returns>
        public async Task<bool> SetDataAsync(WcfConnector wcfConnectorIn)
        {
            // The counters are reset here because FillComboThemeAsync only adds to them.
            countInvalidAdditionalVisibility = 0;
            InvalidThemeNames = new List<string>();

            // Alle Themes an der Combobox anfordern
            _ = await FillComboThemeAsync();

            if (countInvalidAdditionalVisibility > 0)
            {
                // Infolabel anzeigen
                string lcInvalidThemesText;
                if (countInvalidAdditionalVisibility == 1)
                {
                    // In the single-theme case the text has no placeholder for the count.
                    lcInvalidThemesText = string.Format(ResourceExtensions.GetLocalized("ThemeHidden"));
                }
                else
                {
                    lcInvalidThemesText = string.Format(ResourceExtensions.GetLocalized("ThemesHidden"), countInvalidAdditionalVisibility);
                }

                // Tooltip
                ToolTipService.SetToolTip(tbInvalid, countInvalidAdditionalVisibility > 3
                    ? lcInvalidThemesText + Environment.NewLine + string.Join(", ", InvalidThemeNames) + ResourceExtensions.GetLocalized("AndOthers")
                    : lcInvalidThemesText + Environment.NewLine + string.Join(", ", InvalidThemeNames));
            }
            else
            {
                // Infolabel nicht anzeigen
                spThemesInfo.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Public Themes holen, die evtl vorhanden sind
            List<LanravanThemeItem> lcLanravanThemeItems;
            if (selectedThemeItemType == ELanravanThemeItemType.Graphic || selectedThemeItemType == ELanravanThemeItemType.GraphicComponent)
            {
                // Holt alle Grafiken
                lcLanravanThemeItems = await wcfConnectorIn.StarHelper.GetPublicGraphics(true).ConfigureAwait(true);
                listLanravanThemeItems = lcLanravanThemeItems;
            }
            else
            {
                // Alle sonstigen Adhoc Dokumente nach Type holen.
                lcLanravanThemeItems = await wcfConnectorIn.StarHelper.GetPublicDocs(selectedThemeItemType, true).ConfigureAwait(true);
                listLanravanThemeItems = lcLanravanThemeItems;
            }

            // Only public target themes are narrowed, and only for non-graphics: the first public
            // item in the same group whose caption equals the original caption exactly
            // (case-sensitive) is removed, so keeping the source's own name in its own group is
            // not counted as a clash by canExecute. Only one match is dropped, because of the
            // break.
            if (selectedTheme.IsPublic && selectedThemeItemType != ELanravanThemeItemType.Graphic)
            {
                for (int i = 0; i < listLanravanThemeItems.Count; i++)
                {
                    // Graphiken müssen nicht nach LanravanThemeItem.GroupId geprüft werden
                    if (listLanravanThemeItems[i].GroupId == selectedTheme.GroupId && listLanravanThemeItems[i].Caption.Equals(_LanravanThemeItem.Caption))
                    {
                        listLanravanThemeItems.RemoveAt(i);
                        break;
                    }
                }
            }

            SetIcon();
            return true;
        }

        /// <summary>
        /// Fills the combo theme.
        /// </summary>
        /// <returns> True.</returns>
        private async Task<bool> FillComboThemeAsync()
        {
            LanravanThemes lcLanravanThemes = await _wcfConnector.GetAllThemesAsync(true).ConfigureAwait(true);

            foreach (LanravanTheme lcTheme in lcLanravanThemes.Themes)
            {
                // Empty captions and these two reserved captions are never offered as a target.
                if (string.IsNullOrEmpty(lcTheme.Caption) || lcTheme.Caption == "WebSpread" || lcTheme.Caption == "pseudo-dummy-notreferenced")
                {
                    continue;
                }

                // Nur nicht gehidete Themen anzeigen
                if (lcTheme.IsPublic && UserInfosAcessHelper.IsAdditionalVisibilityTheme(lcTheme.GroupId, _wcfConnector.ExtendedUserInfos))
                {
                    // es gibt zusätzliche Sichtbarkeiten für dieses Thema
                    countInvalidAdditionalVisibility++;
                    // All hidden themes are counted, but only the first three names are kept. With
                    // five hidden themes the tooltip lists three names plus the "AndOthers" text,
                    // because the tooltip switches once the count exceeds 3.
                    if (countInvalidAdditionalVisibility < 4)
                    {
                        InvalidThemeNames.Add(lcTheme.Caption);
                    }
                }
                else
                {
                    // A theme is offered only to admins or when the user has some rights on it.
                    // Users without allowNewPublicThemes see only private themes, which get the
                    // private glyph.
                    if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || lcTheme.UserRights != EStarUserRights.Invalid)
                    {
                        // Adminrechte
                        if (!allowNewPublicThemes)
                        {
                            if (!lcTheme.IsPublic)
                            {
                                lanravanThemeWrapper.Add(new LanravanThemeWrapper { Caption = lcTheme.Caption, LanravanTheme = lcTheme, Image = "\uE13D" });
                            }
                        }
                        else
                        {
                            lanravanThemeWrapper.Add(new LanravanThemeWrapper { Caption = lcTheme.Caption, LanravanTheme = lcTheme, Image = lcTheme.IsPublic ? "\uE902" : "\uE13D" });
                        }
                    }
                }
            }

            // Sortieren
            lanravanThemeWrapper.Sort(new LanravanThemeWrapperComparer());

            cmbTheme.DataContext = lanravanThemeWrapper;
            cmbTheme.ItemsSource = lanravanThemeWrapper;

            // Preselection matches by caption rather than by reference, because the passed-in
            // theme and the fetched themes are separate objects. With duplicate captions, the
            // first entry after sorting wins.
            if (selectedTheme != null)
            {
                for (int i = 0; i < lanravanThemeWrapper.Count; i++)
                {
                    if (lanravanThemeWrapper[i].Caption == selectedTheme.Caption)
                    {
                        cmbTheme.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Select first index if not selected
            if (cmbTheme.SelectedIndex < 0)
            {
                cmbTheme.SelectedIndex = 0;
            }

            return true;
        }

        /// <summary>
        /// Handles the Loaded event of the ThemeEditDocument control.
        /// </summary>
        /// <param name="sender"> The source of the event.</param>
        /// <param name="e"> The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void ThemeEditDocument_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            tbName.Focus();
            tbName.SelectAll();
        }

        /// <summary>
        /// Behandelt das Selection Changed-Ereignis des Cmb Rights Steuerelements.
        /// </summary>
        /// <param name="sender"> The source of the event.</param>
        /// <param name="e"> The <see cref="System.Windows.Controls.SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void cmbRights_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (sender is not System.Windows.Controls.ComboBox cmb)
            {
                return;
            }

            System.Windows.Controls.ComboBoxItem item = cmb.SelectedItem as System.Windows.Controls.ComboBoxItem;

            if (item?.DataContext == null)
            {
                return;
            }

            if (item.DataContext is EStarUserRights)
            {
                EStarUserRights type = (EStarUserRights)item.DataContext;

                _LanravanThemeItem.UserRights = type;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the CmbTheme control.
        /// </summary>
        /// <param name="sender"> The source of the event.</param>
        /// <param name="e"> The <see cref="System.Windows.Controls.SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void CmbTheme_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (sender is not System.Windows.Controls.ComboBox cmb)
            {
                return;
            }

            if (cmb.SelectedItem is LanravanThemeWrapper selectedItem)
            {
                selectedTheme = selectedItem.LanravanTheme;
            }
        }
    }
}
