/*
 * Settings page that moves ad hoc view options between an AdhocConfigModel held by the view model
 * and the page's check boxes, numeric up-downs and dock combo boxes. Init reads the model into the
 * controls. While doing so it clamps the document limit and fills the dock state and dock side
 * combo boxes from the Syncfusion enums. GetAdhocConfig writes the control values back into that
 * same model object and returns it. SetAdhocConfigModel only swaps the model reference, so it has
 * to run before Init for the new values to appear. Navigation calls are passed on to the view
 * model.
 */
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.MVVM;
using BelveRio.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using System;

namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Interaction logic for ConfiguratorAdhoc.xaml
    /// </summary>
    public partial class ConfiguratorAdhoc : UserControl, IConfiguratorAdhoc, IInitializableSettingsView, IProvideNavigationToFrom
    {
        public ConfiguratorAdhoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the x:bind view model.
        /// </summary>
        /// <value>
        /// The x:bind view model.
        /// </value>
        public ConfiguratorAdhocViewModel ViewModel
        {
            // Casts the DataContext, so it throws InvalidCastException for any other DataContext
            // type and yields null when none is set; every member below needs the view model
            // assigned first.
            get { return (ConfiguratorAdhocViewModel)this.DataContext; }
        }

        /// <summary>
        /// Gets the configuration for this window.
        /// </summary>
        /// <returns>A AdhocConfigModel.</returns>
        public AdhocConfigModel GetAdhocConfig()
        {
            // Unchecked or indeterminate (null) check boxes become false through
            // GetValueOrDefault.
            this.ViewModel.ConfigModel.ReOpenDocs = this.CbReOpenDocs.IsChecked.GetValueOrDefault();
            this.ViewModel.ConfigModel.DoOpenToolbox = this.CbOpenToolBoxAtStart.IsChecked.GetValueOrDefault();
            // The up-down value is turned into text and parsed again, so int.Parse throws if that
            // text is not a whole number.
            this.ViewModel.ConfigModel.MaxDocs = int.Parse(this.NupdMaxDocs.Value.ToString());
            this.ViewModel.ConfigModel.Width = int.Parse(this.NupdWidthThemesPanel.Value.ToString());

            // Tag holds the boxed enum value added in Init, and the cast to int unboxes its
            // numeric value; with no selection the state is stored as 0.
            if (this.ComboboxDockstate.SelectedItem is ComboBoxItem comboBoxState)
            {
                this.ViewModel.ConfigModel.DockState = (int)comboBoxState.Tag;
            }
            else
            {
                this.ViewModel.ConfigModel.DockState = 0;
            }

            if (this.ComboboxDockside.SelectedItem is ComboBoxItem comboBoxDockSide)
            {
                this.ViewModel.ConfigModel.DockSide = (int)comboBoxDockSide.Tag;
            }
            else
            {
                // Without a selection the side falls back to DockSide.None, a value Init never
                // offers in the list.
                this.ViewModel.ConfigModel.DockSide = (int)Syncfusion.Windows.Tools.Controls.DockSide.None;
            }

            this.ViewModel.ConfigModel.SlicerHeight = int.Parse(this.NupdSlicerHeight.Value.ToString());

            return this.ViewModel.ConfigModel;
        }

        /// <summary>
        /// Sets the configuration for this window.
        /// </summary>
        /// <param name="lcAdhocConfig">Adhoc Config.</param>
        public void SetAdhocConfigModel(AdhocConfigModel lcAdhocConfig)
        {
            // Only the reference changes; the controls keep their old values until Init reads the
            // model again.
            this.ViewModel.ConfigModel = lcAdhocConfig;
        }

        public void Init()
        {
            AdhocConfigModel adhocConfig = this.ViewModel.ConfigModel;

            // The log row limit comes from the connector's static maximum. A larger stored value
            // is capped and a stored 0 becomes 100: with a maximum of 5000, a stored 7000 shows
            // 5000 and a stored 0 shows 100.
            this.ViewModel.TbxMaxRowsInfoLogMaximum = (uint)PrinoVia.WcfConnector.MaxRowsInfoLogMaximum;
            int currentMaxRowsInfoLog = adhocConfig.MaxRowsInfoLog;
            if (currentMaxRowsInfoLog > this.ViewModel.TbxMaxRowsInfoLogMaximum)
            {
                this.ViewModel.TbxMaxRowsInfoLogValue = this.ViewModel.TbxMaxRowsInfoLogMaximum;
            }
            else
            {
                this.ViewModel.TbxMaxRowsInfoLogValue = (uint)(currentMaxRowsInfoLog == 0 ? 100 : currentMaxRowsInfoLog);
            }

            this.NupdSlicerHeight.Value = this.ViewModel.ConfigModel.SlicerHeight;

            int maxDocs = adhocConfig.MaxDocs;
            // Clamps the stored count into the up-down's range; for example, with Minimum 1 and
            // Maximum 20 a stored 50 shows 20 and a stored 0 shows 1.
            if (maxDocs < this.NupdMaxDocs.Minimum)
            {
                this.NupdMaxDocs.Value = this.NupdMaxDocs.Minimum;
            }
            else if (maxDocs > this.NupdMaxDocs.Maximum)
            {
                this.NupdMaxDocs.Value = this.NupdMaxDocs.Maximum;
            }
            else
            {
                this.NupdMaxDocs.Value = maxDocs;
            }

            if (adhocConfig.ReOpenDocs)
            {
                this.CbReOpenDocs.IsChecked = true;
            }
            else
            {
                this.CbReOpenDocs.IsChecked = false;
            }

            if (adhocConfig.DoOpenToolbox)
            {
                this.CbOpenToolBoxAtStart.IsChecked = true;
            }
            else
            {
                this.CbOpenToolBoxAtStart.IsChecked = false;
            }

            this.NupdWidthThemesPanel.Value = adhocConfig.Width;

            // The index counts only the items actually added, so it matches combo box positions
            // even after enum values are skipped; when no value matches it stays 0 and the first
            // entry is selected.
            int selDockStateIndex = 0;
            int loopCount = 0;

            // Enum.GetValues lists values in ascending numeric order; because Hidden is skipped, a
            // stored Hidden state selects the first entry.
            foreach (var x in Enum.GetValues(typeof(Syncfusion.Windows.Tools.Controls.DockState)))
            {
                if (x.ToString().Equals("Hidden"))
                    continue;

                // Content is the localized enum name, and Tag is the boxed enum value that
                // GetAdhocConfig reads back.
                this.ComboboxDockstate.Items.Add(new ComboBoxItem()
                {
                    Content = x.ToString().GetLocalized(),
                    Tag = x
                });

                if ((int)x == adhocConfig.DockState)
                {
                    selDockStateIndex = loopCount;
                }

                loopCount++;
            }

            this.ComboboxDockstate.SelectedIndex = selDockStateIndex;

            // The same counters are reset and reused for the dock side list.
            loopCount = 0;
            selDockStateIndex = 0;

            foreach (var x in Enum.GetValues(typeof(Syncfusion.Windows.Tools.Controls.DockSide)))
            {
                // None and Tabbed are not offered, so a stored None or Tabbed selects the first
                // listed side.
                if ((Syncfusion.Windows.Tools.Controls.DockSide)x != Syncfusion.Windows.Tools.Controls.DockSide.None
                    && (Syncfusion.Windows.Tools.Controls.DockSide)x != Syncfusion.Windows.Tools.Controls.DockSide.Tabbed)
                {
                    this.ComboboxDockside.Items.Add(new ComboBoxItem()
                    {
                        Content = x.ToString().GetLocalized(),
                        Tag = x
                    });

                    if ((int)x == adhocConfig.DockSide)
                    {
                        selDockStateIndex = loopCount;
                    }

                    loopCount++;
                }
            }

            this.ComboboxDockside.SelectedIndex = selDockStateIndex;
        }

        private void Localize()
        {
        }

        /// <summary>
        /// Called when navigated to.
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void OnNavigatedTo(object param)
        {
            this.ViewModel.OnNavigatedTo(param);
        }

        /// <summary>
        /// Called when [navigate from].
        /// </summary>
        /// <param name="param">The optional param.</param>
        public void OnNavigatedFrom(object param)
        {
            this.ViewModel.OnNavigatedFrom(param);
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MessageBox.Show("Not yet implemented.");
        }
    }
}
