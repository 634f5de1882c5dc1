/*
 * Provides localized captions for a tab menu that switches between column and row settings. The
 * constructor loads the column captions, which matches the default of IsColumnsSelected. Each
 * assignment to IsColumnsSelected reloads all three captions for columns or rows and then raises
 * Switched. Dispose releases an internal handle once.
 */
using GalmeVo.WPF.Localization;

using BelveRio.MVVM;
using System;

namespace GalmeVo.WPF.CommonControls.Models.UltimateToolbar
{
    public class UltimateDesignerTabMenuViewModel : ViewModelBase, IDisposable
    {
        #region Class-Members

        /// <summary>
        /// Starts as true, so the column captions loaded in the constructor agree with it.
        /// </summary>
        private bool _isColumnSelected = true;
        private string _colRowHeaderFormat;
        private string _colRowDefHeader;
        private string _colRowFormatHeader;

        #endregion

        #region Life Cycle
        public UltimateDesignerTabMenuViewModel()
        {
            ColRowDefHeader = ResourceExtensions.GetLocalized("ColDef");
            ColRowHeaderFormat = ResourceExtensions.GetLocalized("ColHeaderFormat");
            ColRowFormatHeader = ResourceExtensions.GetLocalized("ColFormat");
        }
        #endregion

        #region Public Properties
        public bool IsColumnsSelected
        {
            get { return _isColumnSelected; }
            set
            {
                Set(ref _isColumnSelected , value, nameof(IsColumnsSelected));
                // OnSwitched runs on every assignment, including when the value does not change,
                // so Switched can fire without an actual switch.
                OnSwitched(_isColumnSelected);
            }
        }
        public string ColRowHeaderFormat
        {
            get { return _colRowHeaderFormat; }
            set { Set(ref _colRowHeaderFormat , value, nameof(ColRowHeaderFormat)); }
        }

        public string ColRowDefHeader
        {
            get { return _colRowDefHeader; }
            set { Set(ref _colRowDefHeader , value, nameof(ColRowDefHeader)); }
        }

        public string ColRowFormatHeader
        {
            get { return _colRowFormatHeader; }
            set { Set(ref _colRowFormatHeader , value, nameof(ColRowFormatHeader)); }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Each caption is set through its property, so bindings get three PropertyChanged
        /// notifications before Switched is raised.
        /// </summary>
        private void OnSwitched(bool isCol)
        {
            if (isCol)
            {
                ColRowDefHeader = ResourceExtensions.GetLocalized("ColDef");
                ColRowHeaderFormat = ResourceExtensions.GetLocalized("ColHeaderFormat");
                ColRowFormatHeader = ResourceExtensions.GetLocalized("ColFormat");
            }
            else
            {
                ColRowDefHeader = ResourceExtensions.GetLocalized("RowDef");
                ColRowHeaderFormat = ResourceExtensions.GetLocalized("RowHeaderFormat");
                ColRowFormatHeader = ResourceExtensions.GetLocalized("RowFormat");
            }

            // Handlers receive null as event args and must read IsColumnsSelected from the sender.
            Switched?.Invoke(this, null);
        }
        public void SetVisibilityOfTabMenuItems()
        {

        }
        #endregion



        #region Dispose
        public event EventHandler Switched;

        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Zusätzlicher Parameter zur Unterscheidung, ob die Objekte innerhalb von Disposed verwaltet werden dürfen.
        private void Dispose(bool pmDisposing)
        {
            // Prüfung, ob Dispose bereits aufgerufen wurde
            if (rtDisposed)
            {
                // Repeated Dispose calls return here, so the handle is released only once.
                return;
            }

            if (pmDisposing)
            {
                // Diese Handles können aufgeräumt werden...
                rtHandle.Dispose();
            }

            // The flag is set after the handle is released, and it is also set when pmDisposing is
            // false.
            rtDisposed = true;
        }

        #endregion

    }
}
