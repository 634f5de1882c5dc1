/*
 * Edits a list of BaseValue entries in a grid. SetData copies the caller's list into the dialog's
 * own list, and cell edits or deletions mark the dialog as modified. GetData and Liste hand back
 * that same list, and CanExecute reports the modified flag. Entries can be exported to a CSV file,
 * and double-tapping a cell closes the dialog with Ok through InvokeCloseControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalvoVia.Server;
using Syncfusion.UI.Xaml.Grid;
using Unity;
using static GalmeVo.WPF.Localization.ResourceExtensions;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using Unity.Lifetime;


namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    ///     Interaktionslogik für BaseValuesDialog.xaml
    /// </summary>
    public partial class BaseValuesDialog : IClosableControl
    {
        #region Delegates

        /// <summary>
        /// Set in the constructor to return isModified, so it turns true after the first cell edit
        /// or deletion.
        /// </summary>
        public Func<bool> CanExecute;
        #endregion

        #region Fields
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Nothing in this class resets this flag, so once set it stays true for the dialog's
        /// lifetime.
        /// </summary>
        private bool isModified = false;
        private List<BaseValue> baseValues;



        #endregion
        #region Methods
        /// <summary>
        /// Returns the same list instance as GetData. The setter replaces the field without
        /// rebinding the grid, so the grid keeps showing the list it was given.
        /// </summary>
        public List<BaseValue> Liste { get { return baseValues; } set { baseValues = value; } }

        public BaseValuesDialog()
        {
            InitializeComponent();
            CanExecute = () => { return isModified; };

            tbTitle.Text = "Edit".GetLocalized() + " 'BaseValues'";
            // Used both to show save errors and to ask for delete confirmation.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }


        public void SetData(List<BaseValue> _list)
        {
            // A new list is filled, so removals in this dialog change only this copy and not the
            // caller's list.
            baseValues = new List<BaseValue>();
            baseValues.AddRange(_list);

            CtlDataGrid.ItemsSource = baseValues;

            // With an empty list, nothing is selected, and the export button and selection handler
            // are left as they are.
            if (baseValues.Count > 0)
            {
                CtlDataGrid.SelectedIndex = 0;
                BtnSaveToCsv.IsEnabled = true;
                CtlDataGrid.SelectionChanged += CtlDataGrid_SelectionChanged;
            }
        }

        public List<BaseValue> GetData()
        {
            return baseValues;
        }

        private void CtlDataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Delete is enabled while at least one row is selected.
            btnDelete.IsEnabled = CtlDataGrid.SelectedItems.Count > 0;
        }

        private void CtlDataGrid_CellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            // The host reads the edited entries through GetData after this result.
            InvokeCloseControl?.Invoke(this, DialogResult.Ok);
        }

        private void CtlDataGrid_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            isModified = true;
        }

        private void BtnSaveToCsv_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = ".csv Files (*.csv)|*.csv";
            // ShowDialog returns a nullable bool, and only true means the user confirmed a file
            // name.
            if (dialog.ShowDialog() == true)
            {
                StringBuilder sb = new StringBuilder();

                // Writes one "key,value" line per entry, quoted when needed. Comment and the dates
                // are left out.
                foreach (var item in baseValues)
                {
                    string key = item.Key;
                    string value = item.Value;
                    var newLine = string.Format("{0},{1}", HistoryDialog.CsvField(key), HistoryDialog.CsvField(value));
                    sb.AppendLine(newLine);
                }
                try
                {
                    // Overwrites any existing file at the chosen path.
                    System.IO.File.WriteAllText(dialog.FileName, sb.ToString());
                }
                catch (Exception ex)
                {
                    var par = new DialogPar
                    {
                        Content = ex.Message,
                        DialogType = DialogType.Ok,
                        DialogIcon = DialogIcon.Error,
                        CanMaximize = false,
                        CanResize = false,
                    };
                    // The task is not awaited, so the handler returns while the message is still
                    // open.
                    _dialogService.ShowDialogWithResultAsync(par);                  
                }
            }
        }

        private void BtnDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With two or more rows, the count fills the format text, so three selected rows
            // produce RemoveMultipleObjects with 3 inserted.
            var question = (CtlDataGrid.SelectedItems.Count > 1)
                ? string.Format("RemoveMultipleObjects".GetLocalized(), CtlDataGrid.SelectedItems.Count)
                : "RemoveSingleObject".GetLocalized();

            var par = new DialogPar
            {
                Content = question,
                Width = 500,
                DialogType = DialogType.Query,
                DialogIcon = DialogIcon.Question,
                CanResize = false
            };
            // Blocks the UI handler until the user answers the query dialog.
            var answer = _dialogService.ShowDialogWithResultAsync(par).ConfigureAwait(true).GetAwaiter().GetResult();

            // Any answer other than Ok cancels the removal and just returns focus to the grid.
            if (answer != DialogResult.Ok)
            {
                CtlDataGrid.Focus();
                return;
            }

            foreach (BaseValue item in CtlDataGrid.SelectedItems)
            {
                baseValues.Remove(item);
                isModified = true;
            }
            // A plain List raises no change notifications, so the source is cleared and set again
            // to make the grid show the removals.
            CtlDataGrid.ItemsSource = null;
            CtlDataGrid.ItemsSource = baseValues;
            CtlDataGrid.Focus();
        }
        #endregion

        #region Events

        public event EventHandler<DialogResult> InvokeCloseControl;

        #endregion
    }
}
