/*
 * Lets the user choose a relational data source for a table definition and shows a matching
 * sub-view for text files or SQL. FillOptions fills a combo with localized source-type names. The
 * combo's selection handler resolves a sub-view from the container and passes it the star helper
 * and the table definition. Alternatively, a caller fixes the type through RelDatasourceType after
 * calling SetForCreateOrEditRelDataAsync and SetDataAsync, which hides the combo. GetOptionsAsync
 * and GetData then read the sub-view's specs back into the definition.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Controls.Table;
using VelnoNia;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational
{
	public partial class OptionsControlRelDatasource : IDisposable
	{
		#region Properties
		/// <summary>
		/// Must be set before FillOptions or the RelDatasourceType setter. The text sub-view stores
		/// a clone of it, so its choice reaches this object only through GetOptions.
		/// </summary>
		public PresTableDef TableDef
		{
			get { return rtTableDef; }
			set { rtTableDef = value; }
		}
		public IStarHelper StarHelper
		{
			set { rtStarHelper = value; }
		}
		#endregion

		#region Private
		PresTableDef rtTableDef;
		IStarHelper rtStarHelper;
		readonly IDialogService _dialogService;
		/// <summary>
		/// Holds the sub-view shown in CtlOptionsRelDatasourceSelectionType, or null for no source.
		/// GetData and GetOptionsRelDatasource cast it to read its specs.
		/// </summary>
		object rtCurrentView;

		#endregion
		#region Constructor
		public OptionsControlRelDatasource()
		{
			InitializeComponent();
			_dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
			Localize();
		}
		public OptionsControlRelDatasource(bool forTheme)
		{
			InitializeComponent();
			_dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>(); tbTitle.Visibility = Visibility.Visible;
			Localize();
		}
		#endregion
		#region Methods
		public void FillOptions(bool pmWithOlap)
		{
			try
			{
				// Enum names come in order of their values, so combo entry i stands for type value
				// i. Without OLAP, the first name is dropped and offset shifts each index down by
				// one. For example, a stored type with value 3 selects entry 2. This mapping
				// relies on both enums sharing the same value order.
				int offset = 0;
				List<string> names = new List<string>(Enum.GetNames(typeof(PresTableDef.ERelDatasourceTypeStarlightPlus)));
				if (!pmWithOlap)
				{
					offset = 1;
					names.RemoveAt(0);
				}
				for (int i = 0; i < names.Count; i++)
				{
					names[i] = names[i].GetLocalized();
				}
				cmbRelDatasourceType.ItemsSource = names;
				// The handler is attached before SelectedIndex is set below, so that assignment
				// raises it and the sub-view for the stored type is built at once.
				cmbRelDatasourceType.SelectionChanged += CmbRelDatasourceType_SelectionChangedAsync;
				if (rtTableDef != null)
				{
					if (rtTableDef.RelDatasourceType == PresTableDef.ERelDatasourceType.noDatasource)
					{
						cmbRelDatasourceType.SelectedIndex = 0;
					}
					else
					{
						cmbRelDatasourceType.SelectedIndex = (int)rtTableDef.RelDatasourceType - offset;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}
		}
		private async void CmbRelDatasourceType_SelectionChangedAsync(object sender, SelectionChangedEventArgs e)
		{
			if (cmbRelDatasourceType.SelectedValue != null)
			{
				// The selected item is a localized string, so each branch compares it with a
				// localized enum name. The MsSql branch uses EnumUtils.FirstName of that type's
				// value.
				if ((string)cmbRelDatasourceType.SelectedValue == PresTableDef.ERelDatasourceTypeStarlightPlus.noDatasource.ToString().GetLocalized())
				{
					rtCurrentView = null;
				}
				else if ((string)cmbRelDatasourceType.SelectedValue == PresTableDef.ERelDatasourceTypeStarlightPlus.Text.ToString().GetLocalized())
				{
					// A fresh text view is resolved on each selection and filled asynchronously.
					// The SQL view below is only handed its data.
					rtCurrentView = CommonControlsStaticInstances.Container.Resolve<OptionsControlRelDatasourceCsv>();
					((OptionsControlRelDatasourceCsv)rtCurrentView).StarHelper = rtStarHelper;
					((OptionsControlRelDatasourceCsv)rtCurrentView).TableDef = rtTableDef;
					await ((OptionsControlRelDatasourceCsv)rtCurrentView).FillOptionsAsync();
				}
				else if ((string)cmbRelDatasourceType.SelectedValue == CalvoVia.Functions.EnumUtils.FirstName(PresTableDef.ERelDatasourceType.MsSql).GetLocalized())
				{
					rtCurrentView = CommonControlsStaticInstances.Container.Resolve<OptionsControlRelDatasourceMsSql>();
					((OptionsControlRelDatasourceMsSql)rtCurrentView).StarHelper = rtStarHelper;
					((OptionsControlRelDatasourceMsSql)rtCurrentView).TableDef = rtTableDef;
				}
				else
				{
					// For any other type, a message dialog is shown without being awaited, and the
					// previous rtCurrentView is shown again below.
					_dialogService.ShowDialogWithResultAsync(new DialogPar { Content = "Not yet implemented, available in a later version!", DialogType = DialogType.Message, CanMaximize = false, CanResize = false });
				}
				CtlOptionsRelDatasourceSelectionType.Content = rtCurrentView;
			}
		}

		/// <summary>
		/// Has no awaits and completes once GetOptionsRelDatasource returns.
		/// </summary>
		public async Task GetOptionsAsync()
		{
			GetOptionsRelDatasource();
		}

		private void GetOptionsRelDatasource()
		{
			try
			{
				// Writes the chosen type and the sub-view's specs into rtTableDef. A selection
				// matching no branch leaves the definition unchanged. Exceptions, such as one from
				// a null rtTableDef, are logged.
				if ((string)cmbRelDatasourceType.SelectedValue == PresTableDef.ERelDatasourceTypeStarlightPlus.noDatasource.ToString().GetLocalized())
				{
					rtTableDef.RelDatasourceType = PresTableDef.ERelDatasourceType.noDatasource;
				}
				else if ((string)cmbRelDatasourceType.SelectedValue == PresTableDef.ERelDatasourceTypeStarlightPlus.Text.ToString().GetLocalized())
				{
					rtTableDef.RelDatasourceType = PresTableDef.ERelDatasourceType.Text;
					rtTableDef.RelDatasourceSpecs = ((OptionsControlRelDatasourceCsv)rtCurrentView).GetOptions();
					// The text view returns a one-element array that is empty when no file was
					// picked. The user is told, but the empty spec is kept.
					if (String.IsNullOrEmpty(rtTableDef.RelDatasourceSpecs[0]))
					{
						var message = "DataSourceEmpty".GetLocalized();
						_dialogService.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.Message, DialogIcon = DialogIcon.Information, CanMaximize = false, CanResize = false });
					}
				}
				else if ((string)cmbRelDatasourceType.SelectedValue == CalvoVia.Functions.EnumUtils.FirstName(PresTableDef.ERelDatasourceType.MsSql).GetLocalized())
				{
					rtTableDef.RelDatasourceType = PresTableDef.ERelDatasourceType.MsSql;
					rtTableDef.RelDatasourceSpecs = ((OptionsControlRelDatasourceMsSql)rtCurrentView).GetOptions();
				}
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}
		}

		#endregion
		#region Create or edit in a dialog
		/// <summary>
		/// Source type fixed by the caller; setting it hides the type combo and shows the matching
		/// sub-view (Csv the file view, any other type the SQL view).
		/// </summary>
		public PresTableDef.ERelDatasourceType RelDatasourceType
		{
			get { return rtTableDef.RelDatasourceType; }
			// rtTableDef, rtStarHelper and rtDoUseSys must be set beforehand, because the sub-view
			// receives them here.
			set
			{
				rtTableDef.RelDatasourceType = value;
				spRelDatasourceType.Visibility = Visibility.Collapsed;
				if (value == PresTableDef.ERelDatasourceType.Csv)
				{
					var csvView = CommonControlsStaticInstances.Container.Resolve<OptionsControlRelDatasourceCsv>();
					csvView.StarHelper = rtStarHelper;
					csvView.TableDef = rtTableDef;
					// With doUseSys the file tree of the server's file system is loaded at once.
					if (rtDoUseSys)
					{
						// Not awaited. FillOptionsAsync logs its own exceptions and clears its
						// busy indicator.
						_ = csvView.FillOptionsAsync();
					}
					rtCurrentView = csvView;
				}
				else
				{
					var sqlView = CommonControlsStaticInstances.Container.Resolve<OptionsControlRelDatasourceMsSql>();
					sqlView.StarHelper = rtStarHelper;
					sqlView.TableDef = rtTableDef;
					sqlView.FillOptions();
					rtCurrentView = sqlView;
				}
				CtlOptionsRelDatasourceSelectionType.Content = rtCurrentView;
			}
		}
		bool rtDoUseSys;

		/// <summary>
		/// Takes the star helper of the connector for the sub-views; the owner window is the one
		/// the hosting dialog opens over.
		/// </summary>
		public Task SetDataAsync(IWcfConnector wcfConnector, Window owner, bool doUseSys = false)
		{
			rtStarHelper = wcfConnector.StarHelper;
			rtDoUseSys = doUseSys;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Edits the given definition, or a new one when it is null.
		/// </summary>
		public Task SetForCreateOrEditRelDataAsync(PresTableDef tableDef)
		{
			// A null argument yields a new definition, so later steps can write to rtTableDef.
			rtTableDef = tableDef ?? new PresTableDef();
			return Task.CompletedTask;
		}

		public void SetOkButton()
		{
			btnOk.Visibility = Visibility.Visible;
		}

		public void SetHeaderLineVisible(Visibility visibility)
		{
			HeaderLine.Visibility = visibility;
		}

		public void SetTitle(string title)
		{
			tbTitle.Text = title;
			tbTitle.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Reads the options of the shown sub-view into the definition and returns it.
		/// </summary>
		public PresTableDef GetData()
		{
			// With no sub-view shown, the definition is returned with its specs unchanged.
			if (rtCurrentView is OptionsControlRelDatasourceCsv csvView)
			{
				rtTableDef.RelDatasourceSpecs = csvView.GetOptions();
			}
			else if (rtCurrentView is OptionsControlRelDatasourceMsSql sqlView)
			{
				rtTableDef.RelDatasourceSpecs = sqlView.GetOptions();
			}
			return rtTableDef;
		}

		/// <summary>
		/// Applies the chosen source to the definition without closing the dialog.
		/// </summary>
		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			GetData();
		}
		#endregion

		private void Localize()
		{
			tbRelDatasourceType.Text = "RelDatasourceType".GetLocalized();
		}
		private void OptionsControlRelDatasource_OnLoaded(object sender, RoutedEventArgs e)
		{
			Localize();
		}

		#region IDisposable
		readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
		bool rtDisposed;
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		void Dispose(bool pmDisposing)
		{
			// Repeated calls return here, so the handle is disposed once.
			if (rtDisposed)
			{
				return;
			}
			if (pmDisposing)
			{
				rtHandle.Dispose();
			}
			rtDisposed = true;
		}
		#endregion

	}
}
