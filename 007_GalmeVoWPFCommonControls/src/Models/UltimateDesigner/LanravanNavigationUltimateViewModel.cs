/*
 * View model for a navigation panel that switches the designer between row and column editing. Its
 * properties raise change notifications for binding. Two commands set ColumsSelected and
 * RowsSelected to opposite values and then raise ColRowSwitched with true for columns and false
 * for rows. ActivateRows and ActivateCols set the same flags without raising the event. Dispose
 * releases the SafeHandle the object owns.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using GalmeVo.WPF.Localization;
using BelveRio.Commanding;
using BelveRio.MVVM;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.CommonControls.Models.UltimateDesigner
{
    public class LanravanNavigationUltimateViewModel : ViewModelBase, IDisposable
    {
        private bool useUltimateRows;
        private bool useUltimateCols;
        private bool canExport;
        private bool canImport;
        private bool canInfo;
        private bool columsSelected;
        private bool rowsSelected;

        /// <summary>
        /// The handle is created as owned (ownsHandle true) and released only through
        /// Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        /// <summary>
        /// Like every property setter here, it raises OnPropertyChanged only when the value
        /// actually changes, so assigning the same value sends no notification.
        /// </summary>
        public bool UseUltimateRows
        {
            get { return this.useUltimateRows; }
            set
            {
                if (useUltimateRows != value)
                {
                    this.useUltimateRows = value; OnPropertyChanged(nameof(this.UseUltimateRows));
                }
            }
        }

        public bool UseUltimateCols
        {
            get { return this.useUltimateCols; }
            set
            {
                if (useUltimateCols != value)
                {
                    this.useUltimateCols = value; OnPropertyChanged(nameof(this.UseUltimateCols));
                }
            }
        }

        /// <summary>
        /// The commands call the private Activate…Selection methods, so switching through the UI
        /// always raises ColRowSwitched.
        /// </summary>
        public LanravanNavigationUltimateViewModel()
        {
            CommandActivateColumns = new RelayCommand(ActivateColumnsSelection);
            CommandActivateRows = new RelayCommand(ActivateRowsSelection);
        }

        public bool CanExport
        {
            get { return canExport; }
            set
            {
                if (canExport != value)
                {
                    canExport = value;
                    OnPropertyChanged(nameof(CanExport));
                }
            }
        }

        public bool CanImport
        {
            get { return canImport; }
            set
            {
                if (canImport != value)
                {
                    canImport = value;
                    OnPropertyChanged(nameof(CanImport));
                }
            }
        }

        public bool CanInfo
        {
            get { return canInfo; }
            set
            {
                if (canInfo != value)
                {
                    canInfo = value;
                    OnPropertyChanged(nameof(CanInfo));
                }
            }
        }
        /// <summary>
        /// Updates only the flags, for syncing the view from code without calling ColRowSwitched
        /// listeners.
        /// </summary>
        public void ActivateRows()
        {
            // RowsSelected is set before ColumsSelected is cleared, so a listener to the first
            // PropertyChanged can briefly see both flags true.
            RowsSelected = true;
            ColumsSelected = false;
        }

        public void ActivateCols()
        {
            ColumsSelected = true;
            RowsSelected = false;
        }

        private void ActivateRowsSelection()
        {
            RowsSelected = true;
            ColumsSelected = false;
            OnColRowSwitched();
        }

        private void ActivateColumnsSelection()
        {
            ColumsSelected = true;
            RowsSelected = false;
            OnColRowSwitched();
        }

        /// <summary>
        /// The argument is ColumsSelected: true means columns are now active, false means rows.
        /// </summary>
        public event Action<bool> ColRowSwitched;
        public void OnColRowSwitched()
        {
            ColRowSwitched?.Invoke(ColumsSelected);
        }

        public bool ColumsSelected
        {
            get { return columsSelected; }
            set
            {
                if (columsSelected != value)
                {
                    columsSelected = value;
                    OnPropertyChanged(nameof(ColumsSelected));
                }
            }
        }

        public bool RowsSelected
        {
            get { return rowsSelected; }
            set
            {
                if (rowsSelected != value)
                {
                    rowsSelected = value;
                    OnPropertyChanged(nameof(RowsSelected));
                }
            }
        }

        public ICommand CommandActivateColumns { get; set; }
        public ICommand CommandActivateRows { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// rtDisposed makes repeated Dispose calls do nothing; the handle is released only when
        /// pmDisposing is true.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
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
    }
}
