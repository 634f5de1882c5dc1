using BelveRio.Commanding;
using BelveRio.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Input;

namespace BelveRio.ViewModels
{
    public class UriHelperViewModel : ViewModelBase
    {
        /// <summary>
        /// Init adds these to the protocol list in this order, and the ResolvedUrl setter relies on
        /// it by mapping Https to index 1 and anything else to index 0.
        /// </summary>
        private const string Http = "HTTP";
        private const string Https = "HTTPS";
        private const string DefaultServer = "localhost";
        private const int DefaultPort = 8888;
        private const string DefaultServicePostfix = "TalveTroWCF/TalveTroWCFService";

        private string _selectedUrl;
        private int _cbProtCollectionSelectedIndex;
        private string _txServerText;
        private uint _tbxPortValue;
        private bool? _cbPortIsChecked;
        /// <summary>
        /// Starts true; the port commands and the ResolvedUrl setter switch it.
        /// </summary>
        private bool _tbxPortIsEnabled = true;
        private string _txPostFixText;
        private string _cbProtCollectionSelectedItem;
        private bool _isCbUrlsCollectionVisible = true;
        #region ctor 

        public UriHelperViewModel()
        {
            CbUrlsCollection = new ObservableCollection<string>();
            CbProtCollection = new ObservableCollection<string>();

            CbPortCheckedCommand = new RelayCommand(CbPortCheckedCommandExecute);
            CbPortUncheckedCommand = new RelayCommand (CbPortUncheckedCommandExecute);
            SelectedUrlChangedCommand = new RelayCommand<object>(SelectedUrlChangedCommandExecute);
            ClearCommand = new RelayCommand(() => { }); // dummy command just for enabling the textbox
        }

        #endregion 
        #region public Properties

        public ICommand CbPortCheckedCommand { get; private set; }
        public ICommand CbPortUncheckedCommand { get; private set; }
        public ICommand SelectedUrlChangedCommand { get; private set; }
        public ICommand ClearCommand { get; private set; }

        public ObservableCollection<string> CbUrlsCollection { get; private set; }
        public ObservableCollection<string> CbProtCollection { get; private set; }

        public bool TbxPortIsEnabled { 
            get => _tbxPortIsEnabled;
            set => Set(ref _tbxPortIsEnabled, value);
        }

        public bool IsCbUrlsCollectionVisible {
            get => _isCbUrlsCollectionVisible;
            set => Set(ref _isCbUrlsCollectionVisible, value);
        }

        public string SelectedUrl {
            get => _selectedUrl;
            set => Set(ref _selectedUrl, value);
        }
        public int CbProtCollectionSelectedIndex
        {
            get => _cbProtCollectionSelectedIndex;
            set => Set(ref _cbProtCollectionSelectedIndex, value);
        }

        public string TxServerText
        {
            get => _txServerText;
            set => Set(ref _txServerText, value);
        }
        public uint TbxPortValue
        {
            get => _tbxPortValue;
            set => Set(ref _tbxPortValue, value);
        }
        public bool? CbPortIsChecked
        {
            get => _cbPortIsChecked;
            set => Set(ref _cbPortIsChecked, value);
        }

        public string TxPostFixText
        {
            get => _txPostFixText;
            set => Set(ref _txPostFixText, value);
        }

        public string CbProtCollectionSelectedItem
        {
            get => _cbProtCollectionSelectedItem;
            set => Set(ref _cbProtCollectionSelectedItem, value);
        }

        /// <summary>
        /// compose or resolve uri string
        /// </summary> 
        public string ResolvedUrl
        {
            get
            {
                // With no protocol selected, including before Init fills the list, the result is
                // an empty string.
                if (!string.IsNullOrEmpty(CbProtCollectionSelectedItem))
                {
                    StringBuilder sb = new(CbProtCollectionSelectedItem);

                    sb.Append(@"://");

                    // TxServerText must be non-null here, which Init ensures; a blank server falls
                    // back to LOCALHOST, not the lower-case DefaultServer.
                    string server = TxServerText.Trim();
                    if (string.IsNullOrEmpty(server)) { server = "LOCALHOST"; }

                    sb.Append(server);

                    if (CbPortIsChecked.HasValue)
                    {
                        if (CbPortIsChecked.Value)
                        {
                            sb.Append(":" + TbxPortValue.ToString());
                        }
                    }

                    if (!string.IsNullOrEmpty(TxPostFixText))
                    {
                        sb.Append($"/{TxPostFixText}");
                    }
                    return sb.ToString();
                }
                return "";
            }

            set
            {
                string[] parts = value.Split(':');
                int n = parts.Length;

                if (n > 1)
                {
                    if (parts[0].ToUpper().Equals(Https))
                    {
                        CbProtCollectionSelectedIndex = 1;
                    }
                    else
                    {
                        CbProtCollectionSelectedIndex = 0;
                    }

                    // A port part that does not parse as uint leaves TbxPortValue and
                    // CbPortIsChecked unchanged, and this branch never touches TbxPortIsEnabled;
                    // only the first three parts are read.
                    if (n > 2)
                    {
                        TxServerText = parts[1].TrimStart('/');

                        // With no '/' after the port, the postfix is empty.
                        var roh = parts[2].Contains('/') ? parts[2] : parts[2] + "/";

                        // roh always contains '/' after the previous step, so pos is never -1.
                        var pos = roh.IndexOf('/');

                        if (pos > -1)
                        {
                            if (uint.TryParse(roh.Substring(0, pos), out uint val))
                            {
                                TbxPortValue = val;
                                CbPortIsChecked = true;
                            }

                            TxPostFixText = roh.Substring(pos + 1);
                        }
                    }
                    else
                    {
                        CbPortIsChecked = false;
                        TbxPortIsEnabled = false;

                        // Splits at the first '/' only: //host/a/b gives server host and postfix
                        // a/b, and //host gives an empty postfix.
                        var serverAndPostfix = parts[1].TrimStart('/').Split(new[] { '/' }, 2);
                        TxServerText = serverAndPostfix[0];

                        if (serverAndPostfix.Length > 1)
                        {
                            TxPostFixText = serverAndPostfix[1];
                        }
                        else
                        {
                            TxPostFixText = "";
                        }
                    }
                }
            }
        }

        #endregion

        #region methods

        #region public 

        /// <summary>
        /// Fill cb's for uris, protocols and ports
        /// </summary>
        /// <param name="pmUrlList">list of uris aready used</param> 
        public void Init(List<string> pmUrlList)
        {
            // A null or empty list hides the URL combo box.
            if (pmUrlList != null && pmUrlList.Count > 0)
            {
                IsCbUrlsCollectionVisible = true;
                foreach (var item in pmUrlList)
                {
                    CbUrlsCollection.Add(item);
                }

                // Preselects the last entry only when there are at least two; this sets
                // SelectedUrl alone and does not parse it into the fields.
                if (pmUrlList.Count > 1)
                {
                    SelectedUrl = pmUrlList[pmUrlList.Count - 1];
                }
            }
            else
            {
                IsCbUrlsCollectionVisible = false;
            }

            // Neither collection is cleared, so a second Init call appends duplicate protocol and
            // URL entries.
            var protitems = new List<string>() { Http, Https };

            protitems.ForEach(x => { CbProtCollection.Add(x); });

            // These defaults are set after any preselection above, so the fields show the defaults
            // rather than the preselected URL.
            CbProtCollectionSelectedIndex = 0;
            TxServerText = DefaultServer;
            TbxPortValue = DefaultPort;
            CbPortIsChecked = true;

            TxPostFixText = DefaultServicePostfix;
        }

        #endregion 

        #region private

        private void CbPortCheckedCommandExecute()
        {
            TbxPortIsEnabled = true;
        }

        private void CbPortUncheckedCommandExecute()
        {
            TbxPortIsEnabled = false;
            
            // ClearCommand wraps an empty action, so this call changes no state.
            ClearCommand.Execute(null);
        }

        /// <summary>
        /// excuted when uri is selected in combobox 
        /// </summary>
        /// <param name="pmObj"></param>
        private void SelectedUrlChangedCommandExecute(object pmObj)
        {
            // Only a string parameter reaches ResolvedUrl; null and other types are ignored.
            if (pmObj != null)
            {
                if (pmObj is string cbs)
                {
                    ResolvedUrl = cbs;
                }
            }
        }
        #endregion

        #endregion

    }
}
