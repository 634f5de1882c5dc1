/*
 * Edits the query text for an ad hoc relational data source and keeps a list of the queries used
 * in this session. Init seeds the list and combo box from TableDef, so TableDef must be set before
 * Init. The open button also needs StarHelper and DbcSpecs, which it hands to a
 * MetadataRelationalPanel shown in a dialog; the panel's accepted SQLCommand replaces the text.
 * RelDataSourceSpec then returns the stored specs with the current text appended as the query.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.TreeView;
using Syncfusion.UI.Xaml.TreeView.Engine;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using GalmeVo.WPF.Localization;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Controls.Input;
using Unity;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational
{
    /// <summary>
    ///     Interaction logic for OptionsControlQueryEditor.xaml
    /// </summary>
    public partial class OptionsControlQueryEditor : UserControl, IDisposable
    {
        private AllPowerResult rtAllPowerResult;
        private IStarHelper rtStarHelper;
        private string[] rtWorkSpecs;
        private string rtRelDataSourceQuery;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Queries seen in this session. Init replaces the list, and the button and combo handlers
        /// add to it without duplicates.
        /// </summary>
        private List<string> rtSaveQueryList;
        private IDispatcherHelper _dispatcher;
        private CancellationTokenSource _cts;
        private bool rtDisposed;
        private PresTableDef rtTableDef;
        //--------------------------------------Constructors

        public OptionsControlQueryEditor()
        {
            this.InitializeComponent();
            // Services come from the shared container, which must be able to resolve both when the
            // control is constructed.
            _dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
            _dispatcher    = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();

            Localize();
        }

        //--------------------------------------Properties

        public List<string> SaveQueryList { set => rtSaveQueryList = value; }

        public bool IsBusy
        {
            get
            {
                return this.DocumentBusyIndicator.IsBusy;
            }
            // The busy indicator is changed through the dispatcher helper, while the getter reads
            // it directly.
            set
            {
                _dispatcher.Run(() =>
                {
                    this.DocumentBusyIndicator.IsBusy = value;
                });

                if (value)
                {
                    // A new token source is created each time the control becomes busy.
                    _cts = new CancellationTokenSource();
                }
            }
        }

        public AllPowerResult AllPowerResult
        {
            get => rtAllPowerResult;
            set => rtAllPowerResult = value;
        }


        public PresTableDef TableDef
        {
            get => rtTableDef;
            // Stores the result of ProtobufHelper.Clone rather than the passed object.
            set => rtTableDef = ProtobufHelper.Clone(value);
        }


        public IStarHelper StarHelper
        {
            set => rtStarHelper = value;
        }

        public string[] DbcSpecs
        {
            set => this.rtWorkSpecs = value;
        }

        public string[] RelDataSourceSpec
        {
            get
            {
                // Null until DbcSpecs is set.
                if (rtWorkSpecs == null)
                {
                    return null;
                }

                // Reading this property also overwrites the stored query with the text box
                // content.
                rtRelDataSourceQuery = this.tbxQuery.Text;

                // Element 0 of the specs is left out and the query becomes element 5, so the specs
                // need at least six elements. For example, {e0,e1,e2,e3,e4,e5} with text "SELECT
                // 1" give {e1,e2,e3,e4,e5,"SELECT 1"}.
                return new[] { rtWorkSpecs[1],
                               rtWorkSpecs[2],
                               rtWorkSpecs[3],
                               rtWorkSpecs[4],
                               rtWorkSpecs[5],
                               rtRelDataSourceQuery };
            }
        }

        public string Query
        {
            // Sets only the field and leaves the text box unchanged; RelDataSourceSpec replaces
            // the field from the text box when it is read.
            set => rtRelDataSourceQuery = value;
        }

        //--------------------------------------Methods
        public void Init()
        {
            // Failures, including a TableDef that is not yet set, are logged rather than thrown.
            try
            {
                // Each call starts a new list and empties the combo box.
                rtSaveQueryList = new List<string>();
                this.cmbAvailableQuerys.Items.Clear();

                // Index 5 is the same query position that RelDataSourceSpec fills, so a saved
                // MsSqlAdHoc query is restored as the only entry and selected.
                if ((rtTableDef.RelDatasourceType == PresTableDef.ERelDatasourceType.MsSqlAdHoc) &&
                    (rtTableDef.RelDatasourceSpecs != null) &&
                    (!string.IsNullOrEmpty(rtTableDef.RelDatasourceSpecs[5])))
                {
                    rtSaveQueryList.Add(rtTableDef.RelDatasourceSpecs[5]);
                    this.cmbAvailableQuerys.Items.Add(rtTableDef.RelDatasourceSpecs[5]);
                    this.cmbAvailableQuerys.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        private void Localize()
        {
			
        }

        private void OptionsControlRelDatasourceMsSql_OnLoaded(object sender, RoutedEventArgs e)
        {
            Localize();
        }
        
        /// <summary>
        /// Saves the current text, then loads the metadata panel behind the busy indicator and
        /// shows it in an 800 by 600 dialog. On Ok, the panel's query replaces the text.
        /// </summary>
        private async void btnOpenQuery_ClickAsync(object sender, RoutedEventArgs e)
        {
	        // The current text is saved before the dialog can replace it; it goes into the list
	        // but not into the combo box.
	        if (!string.IsNullOrEmpty(this.tbxQuery.Text) && !this.rtSaveQueryList.Contains(this.tbxQuery.Text))
	        {
		        this.rtSaveQueryList.Add(this.tbxQuery.Text);
	        }
			this.IsBusy = true;
	        var lcContentControl = new MetadataRelationalPanel();
	        try
	        {
		        await lcContentControl.Init(rtStarHelper, this.rtWorkSpecs);
	        }
	        catch (Exception ex)
	        {
		        Logger.Log(ex);
		        // A failed load is logged and no dialog is shown; the finally block still clears
		        // the busy state.
		        return;
	        }
	        finally
	        {
		        this.IsBusy = false;
	        }

			var lcAcceptChangesText = ResourceExtensions.GetLocalized("AcceptChanges");
			var lcCancelText = ResourceExtensions.GetLocalized("cancel");

			var result = await this._dialogService.ShowDialogWithResultAsync(lcContentControl,
																			  lcAcceptChangesText,
																			  lcCancelText,
																			  800,
																			  600);
			if (result == DialogResult.Ok)
			{
				this.tbxQuery.Text = lcContentControl.SQLCommand;
				this.rtRelDataSourceQuery = this.tbxQuery.Text;
				// Only a new query is added to both the list and the combo box; an existing one
				// leaves the combo selection unchanged.
				if (!this.rtSaveQueryList.Contains(this.tbxQuery.Text))
				{
					this.rtSaveQueryList.Add(this.tbxQuery.Text);
					this.cmbAvailableQuerys.Items.Add(this.tbxQuery.Text);
					// The handler is detached while selecting, so selecting the new entry does not
					// run it and copy the selection back into the text box.
					this.cmbAvailableQuerys.SelectionChanged -= this.cmbAvailableQuerys_SelectionChanged;
					this.cmbAvailableQuerys.SelectedItem = this.tbxQuery.Text;
					this.cmbAvailableQuerys.SelectionChanged += this.cmbAvailableQuerys_SelectionChanged;
				}
			}
		}

        /// <summary>
        /// Saves the outgoing text in the list before replacing it with the chosen entry.
        /// </summary>
        private void cmbAvailableQuerys_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!this.rtSaveQueryList.Contains(this.tbxQuery.Text))
			{
				this.rtSaveQueryList.Add(this.tbxQuery.Text);
			}
			this.tbxQuery.Text = (string)this.cmbAvailableQuerys.SelectedValue;
		}

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated calls do nothing.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            // Free managed objects.
            {
                this.rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
