/*
 * ExternalConnectionListEntry is a plain holder for one connection: name, database type, server,
 * user name, password and a system-authentication flag. The view model loads the string list in
 * StarGenSettings.ExternalConnectionList through ExternalConnectionHelper.Parse into an observable
 * collection. The user can then add, replace or remove entries, with yes/no dialogs guarding
 * overwrite and removal. UpdateData writes the collection back through
 * ExternalConnectionHelper.ToString. The expected order is SetStarGenSettings, then
 * FillConfigurator, then edits, then UpdateData. Both the settings object and the collection are
 * dereferenced without null checks in several places.
 */
using Microsoft.Win32.SafeHandles;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Localization;
using BelveRio.MVVM;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Unity;

namespace BelveRio.Config.ViewModels
{
    public class ExternalConnectionListEntry
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string dbType;

        public string DbType
        {
            get { return dbType; }
            set { dbType = value; }
        }

        private string server;
        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        private string username;

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        private string password;

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private bool sysauth;

        public bool Sysauth
        {
            get { return sysauth; }
            set { sysauth = value; }
        }


        /// <summary>
        /// This leaves every string null and Sysauth false. Entries stored in the list need a
        /// non-null Name, because AddConnectionServerListEntry calls Name.Equals on each stored
        /// entry.
        /// </summary>
        public ExternalConnectionListEntry()
        {
            Name = null;
            Server = null;
            Username = null;
            Password = null;
            Sysauth = false;
            DbType = null;
        }

        public ExternalConnectionListEntry(string nameIn, string dbTypeIn, string serverIn, string usernameIn, string passwordIn, bool sysauthIn)
        {
            Name = nameIn;
            DbType = dbTypeIn;
            Server = serverIn;
            Username = usernameIn;
            Password = passwordIn;
            Sysauth = sysauthIn;
        }

    }


    public class ConfiguratorExternalConnectionsViewModel : ViewModelBase, IDisposable
    {
        #region Construction

        /// <summary>
        /// The dialog service is resolved once here and used for the overwrite and remove
        /// confirmations.
        /// </summary>
        public ConfiguratorExternalConnectionsViewModel(IUnityContainer container)
        {
            _dialogService = container.Resolve<IDialogService>();
        }
        #endregion Construction

        public ObservableCollection<ExternalConnectionListEntry> ExternalConnectionList
        {
            get { return _externalConnectionList; }
            set
            {
                Set(ref _externalConnectionList, value, "ExternalConnectionList");
            }
        }
        private ObservableCollection<ExternalConnectionListEntry> _externalConnectionList;

        public ExternalConnectionListEntry SelectedExternalConnection
        {
            get { return selectedExternalConnection; }
            set { Set(ref selectedExternalConnection, value, "SelectedExternalConnection");
                // AllowConnectionListEntriesRemove depends on the selection, so its binding is
                // notified here too.
                OnPropertyChanged("AllowConnectionListEntriesRemove");
            }
        }

        private ExternalConnectionListEntry selectedExternalConnection;

        public bool? AllowConnectionListEntriesRemove
        {
            get
            {
                // With no list, the lifted comparison null > 0 yields false. The result is
                // therefore true or false and never null.
                return _externalConnectionList?.Count > 0 && selectedExternalConnection != null;
            }
        }

        #region Gen Settings

        public StarGenSettings StarGenSettings
        {
            get { return rtStarGenSettings; }
            private set { Set(ref rtStarGenSettings, value, "StarGenSettings"); }
        }
        private StarGenSettings rtStarGenSettings;

        #endregion Gen Settings

        public void FillConfigurator()
        {
            ExternalConnectionList = CreateExternalConnectionList();
            // For an empty list the previous selection is not cleared, and
            // SelectedExternalConnection keeps its old value.
            if (ExternalConnectionList?.Count > 0)
            {
                SelectedExternalConnection = ExternalConnectionList[0];
            }
        }

        public void SetStarGenSettings(StarGenSettings pmStarGenSettings)
        {
            // Call this before FillConfigurator and UpdateData, which both read the stored
            // settings.
            StarGenSettings = pmStarGenSettings;
        }

        public void UpdateData()
        {
            UpdateExternalConnectionList();
        }

        /// <summary>
        /// This returns an empty collection when the settings or their list are null or empty. The
        /// outer catch logs failures outside the per-entry parsing and still returns whatever was
        /// parsed so far.
        /// </summary>
        private ObservableCollection<ExternalConnectionListEntry> CreateExternalConnectionList()
        {
            var retVal = new ObservableCollection<ExternalConnectionListEntry>();

            try
            {
                List<string> connnectionListStringArray = rtStarGenSettings?.ExternalConnectionList;

                if (connnectionListStringArray?.Count > 0)
                {
                    foreach (var connection in connnectionListStringArray)
                    {
                        // A parse failure is logged and skips only that entry, so the other
                        // entries are still parsed and kept.
                        try
                        {
                            retVal.Add(ExternalConnectionHelper.Parse(connection));
                        }
                        catch (Exception parseEx)
                        {
                            Logger.Log(parseEx);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Entries are serialized in the collection's current order into a new list, which replaces
        /// the settings list as a whole. This needs FillConfigurator to have created the collection
        /// and SetStarGenSettings to have set the settings.
        /// </summary>
        public void UpdateExternalConnectionList()
        {
            var connectionListStringArray = new List<string>();

            foreach (var entry in _externalConnectionList)
            {
                connectionListStringArray.Add(ExternalConnectionHelper.ToString(entry));
            }

            rtStarGenSettings.ExternalConnectionList = connectionListStringArray;
        }

        /// <summary>
        /// Entweder einen neuen Eintrag hinzufügen oder einen vorhandenen ersetzen wenn checkExists er angegeben ist.
        /// </summary>
        /// <param name="entryIn">Einzufügender Eintrag</param>
        /// <param name="checkExistsIn">Wenn dieser Flag gesetzt ist, wird ein vorhandener Eintrag durch den neuen ersetzt.</param>
        public void AddConnectionServerListEntry(ExternalConnectionListEntry entryIn, bool checkExistsIn)
        {
            // Names are compared ignoring case, so "Prod" and "PROD" count as the same entry. A
            // null entryIn.Name matches nothing, so the entry is simply appended.
            var foundEntry = ExternalConnectionList.FirstOrDefault(listEntry => listEntry.Name.Equals(entryIn.Name, StringComparison.OrdinalIgnoreCase));
            if (foundEntry != null)
            {
                // With checkExistsIn false, an existing entry with that name is replaced without
                // asking.
                if (checkExistsIn == true)
                {
                    //Hier muss nachgefragt werden, ob der Eintrag überschrieben werden soll.
                    var messageBoxResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        DialogType = DialogType.YesNo,
                        DialogIcon = DialogIcon.Question,
                        Content = string.Format("OverrideConnectionListServer".GetLocalized()
                            , foundEntry.Name),
                        CanMaximize = false,
                        CanResize = false,
                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                    // Any answer other than Ok cancels, and the list is left unchanged.
                    if (messageBoxResult != DialogResult.Ok)
                    {
                        return;
                    }
                }
                // The old entry is removed and the new one appended, so a replaced entry moves to
                // the end of the list.
                ExternalConnectionList.Remove(foundEntry);
            }
            ExternalConnectionList.Add(entryIn);
            UpdateButtons();
        }

        public void RemoveSelectedConnectionServerListEntry()
        {
            // Nothing happens without a selection or a dialog service.
            if (SelectedExternalConnection != null && _dialogService != null)
            {
                //Hier muss nachgefragt werden, ob der Eintrag entfernt werden soll.
                var messageBoxResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    DialogType = DialogType.YesNo,
                    DialogIcon = DialogIcon.Question,
                    Content = string.Format("RemoveConnectionListServer".GetLocalized()
                        , SelectedExternalConnection.Name),
                    CanMaximize = false,
                    CanResize = false,
                }).ConfigureAwait(true).GetAwaiter().GetResult();

                if (messageBoxResult == DialogResult.Ok)
                {
                    //Index ermitteln um später auf neuen Eintrag zu setzen
                    int listIndex = ExternalConnectionList.IndexOf(SelectedExternalConnection);

                    ExternalConnectionList.Remove(SelectedExternalConnection);

                    if (ExternalConnectionList.Count > 0)
                    {
                        //Auswahl auf Eintrag setzen
                        SelectedExternalConnection = listIndex > 1 ? ExternalConnectionList[listIndex - 1] : ExternalConnectionList[0];
                    }
                    UpdateButtons();
                }
            }
        }

        /// <summary>
        /// This notifies bindings for the remove button's enabled state and for the list property
        /// itself.
        /// </summary>
        public void UpdateButtons()
        {
            OnPropertyChanged("AllowConnectionListEntriesRemove");
            OnPropertyChanged("ExternalConnectionList");
        }

        #region DisposableSupport

        /// <summary>
        /// Dispose(true) releases this handle once. rtDisposed turns any later call into a no-op.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Dispose all member
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose member
        /// </summary>
        /// <param name="pmDisposing">dispose all members</param>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            this.rtDisposed = true;
        }

        #endregion DisposableSupport
    }
}
