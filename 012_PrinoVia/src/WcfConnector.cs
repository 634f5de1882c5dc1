/*
 * Connects the client to a WCF service over HTTP or HTTPS, logs a user in, runs a few service
 * calls and closes the session again. Login only stores URL, project, credentials and options in
 * fields. InitializeAsync then builds the service client, probes the server with pings to choose a
 * credential type, opens a WCF session and turns the logger's error text into a short message.
 * OpenSession afterwards sends encrypted login data over that session. Later calls share
 * rtTalveTroWcfServiceClient and rtSessionInfos, so they work only between a successful
 * InitializeAsync and CloseSessionAsync, and errors are mostly logged and returned as strings,
 * null or NaN rather than thrown.
 */
using GalmeVo.WPF.Localization;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia.Models;
using PrinoVia.TalveTroWcf;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

namespace PrinoVia
{
    public partial class WcfConnector : VelnoNia.IWcfConnector
    {
        #region members
        /// <summary>
        /// Password and salt handed to Encryption2 in OpenSession and to Encryption.EncryptString
        /// in CallSetPAsync to encrypt login names and passwords before they are serialized.
        /// </summary>
        private const string Encsalt = "<encryption-salt>";
        private const string Encpw = "<encryption-password>";
        private const int PollCycleSecs = 15;
        
        /// <summary>
        /// Shared service client, where null means not initialized. CreateTalveTroWcfServiceClient
        /// builds it only while it is null, and CloseSessionAsync closes its channel factory and
        /// sets it back to null.
        /// </summary>
        private TalveTroWcf.TalveTroWCFServiceClient rtTalveTroWcfServiceClient;
        /// <summary>
        /// Deserialized from the OpenWcfSession2 reply. rtSessionInfos is built from it and is
        /// passed with every later service call, so both must be set before OpenSession or any data
        /// call.
        /// </summary>
        private WcfInfos rtWcfInfos;
        private SessionInfos rtSessionInfos;

        private string rtUrl;
        private string rtProject;
        private string rtName;
        private string rtPwd;
        private string rtUid;
        /// <summary>
        /// SSO user name parsed from the ping reply. User and Domain fall back to it when no
        /// explicit rtName was given.
        /// </summary>
        private string rtSsoName;
        private string rtAuthInfos;
        /// <summary>
        /// When true, a ping reply without the SSO marker is treated as an error, and OpenSession
        /// leaves NoSso unset even for a named user.
        /// </summary>
        private bool rtCheckSsoLogin;
        /// <summary>
        /// StringResult3 of the session reply, exposed unchanged through HiddenLoginData.
        /// </summary>
        private string rtHiddenLoginData;
        /// <summary>
        /// Key is the database, value[0] the user name and value[1] the password; OpenSession reads
        /// both indexes of each entry.
        /// </summary>
        private Dictionary<string, string[]> rtSecondaryLogins;
        /// <summary>
        /// Used as the binding SendTimeout, so a single call may run for up to 30 minutes before
        /// failing.
        /// </summary>
        private readonly TimeSpan rtRemotingTimeout = TimeSpan.FromMinutes(30);
        /// <summary>
        /// GetLastError returns this text and empties it, so each error is reported once.
        /// </summary>
        private string rtLastErrorString = string.Empty;

        private readonly List<LanravanMessage> rtLanravanMessages = new List<LanravanMessage>();
        public string ErrorStringAsyncDetails = "";
        private object deserlocker = new object();
        private readonly Dictionary<DimId, StarDim> rtStarDimsCache = new Dictionary<DimId, StarDim>();
        public List<StarElement> ExclusionElementListByTreeSpec = new List<StarElement>();
        private string guid;
        private IDataSetFromAllPower _dataSetFromAllPower;
        /// <summary>
        /// Set while CloseSessionAsync runs and after it succeeds; the synchronous CreateHttpClient
        /// clears it when a new client is built.
        /// </summary>
        private bool inClosing = false;

        public AllPowerResult LastAllPowerResult ;

        private string _userAsFilename;
        
        #region performance measurements
        /// <summary>
        /// Login zeroes the two total times but not the call counts.
        /// </summary>
        private int rtGetDataCalls;
        private TimeSpan rtGetDataTotalTime;
        private int rtGetElementsCalls;
        private TimeSpan rtGetElementsTotalTime;
        #endregion
        /// <summary>
        /// Initial count 1 and maximum 1, so at most one holder at a time.
        /// </summary>
        private SemaphoreSlim mySemaphoreSlim;
        private List<PresProject> rtPresProjects = new List<PresProject>();
        private ExtendedUserInfos rtExtendedUserInfos;
        private StarHelper rtStarHelper;
        private bool logData;
        private PresProject actualProject;

        /// <summary>
        /// CloseSessionAsync sets this to false before logging out.
        /// </summary>
        public bool PollMessages;
        
        #region Constructors
        /// <summary>
        /// ShowErrors and FetchKeys are set to true, and the one-slot semaphore is created here,
        /// which the other constructor also gets by chaining to this one.
        /// </summary>
        public WcfConnector()
        {
            ShowErrors = true;
            FetchKeys = true;
            mySemaphoreSlim = new SemaphoreSlim(1, 1);
        }


        /// <summary>
        /// Chains to the default constructor and additionally resolves IDataSetFromAllPower from
        /// the container; only this constructor fills DataSetFromAllPower, so with the default one
        /// that property returns null.
        /// </summary>
        public WcfConnector(bool fetchKeys)
            : this()
        {
            ShowErrors = true;
            _dataSetFromAllPower = WcfStaticInstances.Container.Resolve<IDataSetFromAllPower>();
        }
        #endregion Constructors

        #endregion members
        //--------------------------------------------------------------------------------------------------------------
        #region interface implementations
        //--------------------------------------------------------------------------------------------------------------
        #region Public methods 
        #region public properties

        public IDataSetFromAllPower DataSetFromAllPower
        {
            get { return _dataSetFromAllPower; }
        }

        public bool NoError
        {
            get
            {
                // Counts Logger errors, which CreateTalveTroWcfServiceClient and OpenSession clear
                // at their start, so this reflects errors since the last of those calls.
                return Logger.ErrorCount == 0;
            }
        }

        public string Guid
        {
            get
            {
                // Created on the first read and then kept, so the value is fixed for the lifetime
                // of this instance.
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }

        public IStarSettings StarSettings { get; set; }
        #endregion public properties
        //--------------------------------------------------------------------------------------------------------------
        
        #region events
        public event System.EventHandler<IInfoLogItem> LogTrafficEventHandler;

        #endregion events

        //--------------------------------------------------------------------------------------------------------------
        #endregion Public methods

        //--------------------------------------------------------------------------------------------------------------
        #region private functions
        private void LogTraffic(string pmMessage, bool pmAppendEmpty = false)
        {
            // Writes the message to Logger first and then raises LogTrafficEventHandler, so the
            // log entry exists even when no handler is attached.
            try
            {
                Logger.Log(pmMessage);

                if (LogTrafficEventHandler != null)
                {
                    LogTrafficEventHandler(this, new Models.InfoLogItem(pmMessage));

                    // An extra empty item lets listeners show a blank separator line after the
                    // message.
                    if (pmAppendEmpty)
                    {
                        LogTrafficEventHandler(this, new Models.InfoLogItem(""));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by handlers are logged here, so tracing never fails the
                // caller.
                Logger.Log(ex);
            }
        }
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Connection handling
        /// <summary>
        ///   get the randomized key to allow server access
        /// </summary>
        /// <param name="pmCaller"></param>
        /// <param name="pmID1"></param>
        /// <returns></returns>
        private int GetNum(string pmCaller, int pmID1)
        {
            // Only the one caller string runs the arithmetic transform; any other caller gets a
            // random non-negative int. The fifth-index digit of the intermediate value picks a
            // multiplier, and a digit with no case ('9') keeps the default of 3.
            int lcNumber = 0;
            try
            {
                if (pmCaller == "iruerz884338rfjg73")
                {
                    lcNumber = pmID1 - 7445;
                    // Integer division truncates, so pmID1 values that differ by less than 27 can
                    // give the same result.
                    lcNumber = (lcNumber / 27) * 39;
                    int lcDust = lcNumber % 109990;
                    lcNumber += lcDust;
                    int lcFact = 3;
                    // Index 5 needs a decimal string of at least six characters, counting a
                    // leading '-'; shorter values throw IndexOutOfRangeException and go to the
                    // catch below.
                    switch (lcNumber.ToString()[5])
                    {
                        case '0':
                            lcFact = 34;
                            break; 
                        case '1':
                            lcFact = 12;
                            break;
                        case '2':
                            lcFact = 7;
                            break;
                        case '3':
                            lcFact = 5;
                            break;
                        case '4':
                            lcFact = 19;
                            break;
                        case '5':
                            lcFact = 12;
                            break;
                        case '6':
                            lcFact = 14;
                            break;
                        case '7':
                            lcFact = 2;
                            break;
                        case '8':
                            lcFact = 11;
                            break;
                    }
                    lcNumber = lcNumber* lcFact - 874293;
                }
                else
                {
                    lcNumber = System.Convert.ToInt32(new Random().Next());
                }
            }
            catch (Exception)
            {
                // Uses whatever value was reached before the throw. Example: pmID1 7472 gives 27,
                // then 27/27*39 = 39, plus 39 % 109990 = 78; "78" has no index 5, so the result is
                // (78-81273)*2 = -162390.
                lcNumber = (lcNumber-81273)*2;
            }

            return lcNumber;
        }
        
        /// <summary>
        /// Returns an empty string on success and the error text otherwise, which CreateHttpClient
        /// uses to decide whether to retry with other credentials. As a side effect it fills
        /// rtSsoName from the reply.
        /// </summary>
        private async Task<string> PingStarlightServer()
        {
            try
            {
                // Reset first so a name from an earlier connection does not survive a reply
                // without the SSO marker.
                rtSsoName = "";
                string lcRes = await rtTalveTroWcfServiceClient.PingAsync("CallPingNew1");
                // A second ping with another argument is made only when the first returns null; if
                // both return null, the method falls through to the final empty string, which
                // counts as success.
                if (lcRes == null)
                {
                    lcRes = await rtTalveTroWcfServiceClient.PingAsync("CallPingNew2");
                }
                if (lcRes != null)
                {
                    if (lcRes.Contains("[SSOUserName="))
                    {
                        // The SSO name is taken from the reply only when no explicit user name was
                        // given.
                        if (string.IsNullOrEmpty(rtName))
                        {
                            // Example: for the reply "OK [SSOUserName=DOM\jdoe]" the substring
                            // starts at the marker, the backslash is found, and the text between
                            // it and "]" yields "jdoe".
                            string lcSubstr = lcRes.Substring(lcRes.IndexOf("[SSOUserName=", StringComparison.Ordinal));
                            int lcp2 = lcSubstr.IndexOf(@"\", StringComparison.Ordinal);
                            if (lcp2 > 0)
                            {
                                rtSsoName = lcSubstr.Substring(lcp2 + 1,
                                    lcSubstr.IndexOf("]", StringComparison.Ordinal) - lcp2 - 1);

                            }
                            else
                            {
                                // 13 is the length of "[SSOUserName=", so "[SSOUserName=jdoe]"
                                // yields "jdoe" when there is no backslash.
                                rtSsoName = lcSubstr.Substring(13, lcSubstr.IndexOf("]", StringComparison.Ordinal) - 13);
                            }

                        }
                    }
                    else if (!lcRes.ToLower().StartsWith("ok") || rtCheckSsoLogin)
                    {
                        // A reply not starting with "ok" in any case, or any reply without the SSO
                        // marker while rtCheckSsoLogin is set, becomes the returned error text
                        // through the catch.
                        throw new Exception(lcRes);
                    }
                    return "";
                }

            }
            catch (Exception lcEx)
            {
                return lcEx.Message;
            }
            return "";
        }

        /// <summary>
        /// Builds the client only when none exists, opens a WCF session and fills rtWcfInfos,
        /// rtSessionInfos and rtHiddenLoginData. Failures are not thrown but recorded in Logger,
        /// where InitializeAsync reads them afterwards. Returns the server-reported duration, or
        /// zero when no reply was received.
        /// </summary>
        private async Task<TimeSpan> CreateTalveTroWcfServiceClient()
        {
            ServerData lcDetailedConnectionResult = null;

            if ((rtTalveTroWcfServiceClient == null))
            {
                // Clearing first means InitializeAsync sees only errors and messages from this
                // attempt.
                Logger.ClearErrorLog();
                Logger.WcfMessage = "";

                try
                {
                    var lcMyEndpointAddress = new System.ServiceModel.EndpointAddress(rtUrl);
                    if (rtUrl.ToLower().StartsWith("https:"))
                    {
                        if (await CreateHttpsClient(lcMyEndpointAddress, false))
                        {
                            try
                            {
                                // A test ping with the user name; if its exception mentions NTLM,
                                // the HTTPS client is rebuilt with the true flag, while other ping
                                // failures are left to surface in the session call below.
                                await rtTalveTroWcfServiceClient.PingAsync(rtName);
                            }
                            catch (Exception ex)
                            {
                                if (ex.Message.ToUpper().Contains("NTLM"))
                                {
                                    await CreateHttpsClient(lcMyEndpointAddress, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        await CreateHttpClient(lcMyEndpointAddress);
                    }

                    // The session is opened for the PrinoVia client type with the stored project
                    // and user name.
                    lcDetailedConnectionResult =
                        await
                            rtTalveTroWcfServiceClient.OpenWcfSession2Async(ETalveTroClient.PrinoVia, 0, rtProject,
                                rtName, null);

                    // NoUserLogin17 is handled like Success, so session data is read for both
                    // results.
                    if (lcDetailedConnectionResult.ServerResult == EServerResult.Success ||
                        lcDetailedConnectionResult.ServerResult == EServerResult.NoUserLogin17)
                    {
                        int lcDecompLength;
                        rtWcfInfos =
                                CompressAndSerializer.Deserialize<WcfInfos>(lcDetailedConnectionResult.Data, out lcDecompLength, CompressAndSerializer.ESerializerType.DataContract) as WcfInfos;

                        if (rtWcfInfos != null)
                        {
                            // Id2 is not stored as received but passed through GetNum first.
                            rtSessionInfos = new SessionInfos { SessionID = rtWcfInfos.SessionID, Id2 = GetNum("iruerz884338rfjg73", rtWcfInfos.Id2), UserName = rtName};
                        }
                        rtHiddenLoginData = lcDetailedConnectionResult.StringResult3;
                     }
                    else if (lcDetailedConnectionResult.ServerResult == EServerResult.ConnectionReject)
                    {
                        // A rejection goes to the error log, so InitializeAsync reports it as an
                        // error; any other result goes to WcfMessage instead.
                        Logger.LogError(lcDetailedConnectionResult.StringResult);
                    }
                    else
                    {
                        Logger.WcfMessage = lcDetailedConnectionResult.StringResult;
                    }

                }
                catch (Exception lcEx)
                {
                    var lcError = lcEx;

                    if (lcError.InnerException != null)
                    {
                        // The inner exception text is compared with three localized variants of
                        // the server failure message; on a match the generic localized message is
                        // logged and any existing client is closed through CloseSessionAsync.
                        var lcConnError = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerDE"); 
                        var lcConnErrorEn = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerEN");
                        var lcConnErrorFr = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerFR");
                        if (lcError.InnerException.Message.Contains(lcConnError) ||
                            lcError.InnerException.Message.Contains(lcConnErrorFr) ||
                            lcError.InnerException.Message.Contains(lcConnErrorEn))
                        {
                            Logger.LogError(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServer"));
                            await CloseSessionAsync();
                        }
                        else
                        {
                            Logger.Log(lcError);
                        }
                    }
                    else
                    {
                        Logger.Log(lcError);
                    }
                }


            }

            // A null reply, after a failure, is handled by ServerDuration and gives TimeSpan.Zero.
            return ServerDuration(lcDetailedConnectionResult);
        }


        /// <summary>
        /// Tries the client with basic authentication first and, if the ping reports an error,
        /// rebuilds it with Windows credentials, or NTLM when the error text mentions NTLM, and
        /// pings again. Returns true only when one of the two pings succeeds; the last error is
        /// logged otherwise.
        /// </summary>
        private async Task<bool> CreateHttpClient(System.ServiceModel.EndpointAddress pmMyEndpointAddress)
        {
            CreateHttpClient(pmMyEndpointAddress, true, false);
            string res;
            try
            {
                res = await PingStarlightServer();
            }
            catch (Exception lcEx)
            { 
                res = lcEx.Message;
            }
           
            if (!string.IsNullOrEmpty(res))
            {
                var lcNtlm = res.ToUpper().Contains("NTLM");
                // Reset so a failure of the rebuild is not mistaken for the earlier error.
                res = null;
                CreateHttpClient(pmMyEndpointAddress, false, lcNtlm);
                try
                {
                    res = await PingStarlightServer();
                }
                catch (Exception lcEx)
                {
                    res = lcEx.Message;
                }
                
            }
            if (!string.IsNullOrEmpty(res))
            {
                Logger.Log(res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces rtTalveTroWcfServiceClient with a new client on a BasicHttpBinding: 10-second
        /// open and close timeouts, the 30-minute send timeout and message and buffer limits of
        /// Int32.MaxValue.
        /// </summary>
        private void CreateHttpClient(System.ServiceModel.EndpointAddress pmMyEndpointAddress, bool withBasicAuthIn, bool useNtlmIn)
        {
            try
            {
                var lcBinding = new System.ServiceModel.BasicHttpBinding
                {
                    OpenTimeout = new TimeSpan(0, 0, 10),
                    CloseTimeout = new TimeSpan(0, 0, 10),
                    SendTimeout = rtRemotingTimeout,
                    MaxBufferSize = Int32.MaxValue,
                    MaxReceivedMessageSize = Int32.MaxValue
                };
                // && binds tighter than ||, so integrated Windows or NTLM security is used when
                // both name and password are empty or when basic authentication is not requested;
                // otherwise the transport credential type is set to Basic.
                if (string.IsNullOrEmpty(rtName) && string.IsNullOrEmpty(rtPwd) || !withBasicAuthIn)
                {
                    lcBinding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                    lcBinding.Security.Transport.ClientCredentialType = useNtlmIn
                        ? HttpClientCredentialType.Ntlm
                        : HttpClientCredentialType.Windows; 
                }
                else
                {
                    lcBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                }
                rtTalveTroWcfServiceClient =
                    new TalveTroWcf.TalveTroWCFServiceClient(lcBinding, pmMyEndpointAddress);

                // A freshly built client can be closed again, so the closing flag from an earlier
                // CloseSessionAsync is cleared.
                inClosing = false;
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
            }
        }

        public bool IgnoreCertificateErrorHandler(object pmSender, X509Certificate pmCertificate, X509Chain pmChain,
            SslPolicyErrors pmSslPolicyErrors)
        {
            // Accepts a certificate only when the SSL policy reports no errors at all.
            return pmSslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Example: a Data2 that deserializes to "10000000" gives 10,000,000 ticks, which is one
        /// second. A null reply, null Data2 or null string gives zero, and a parse or
        /// deserialization failure is logged and also gives zero.
        /// </summary>
        private TimeSpan ServerDuration(ServerData pmServerdata)
        {
            try
            {
                long lcServerDurationTicks = 0;
                if (pmServerdata?.Data2 != null)
                {
                    int lcDecompLength;
                    var lcDurationString = CompressAndSerializer.Deserialize<string>(pmServerdata.Data2, out lcDecompLength, CompressAndSerializer.ESerializerType.DataContract) as string;
                    if (lcDurationString != null)
                    {
                        lcServerDurationTicks = long.Parse(lcDurationString);
                    }
                }

                return (new TimeSpan(lcServerDurationTicks));
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
                return (new TimeSpan(0L));
            }
        }


        #endregion Connection handling

        //--------------------------------------------------------------------------------------------------------------

        #region public async calls

        #region instance functions
        public void Login(string pmInUrl, string pmInProject, string pmInName, string pmInPwd, string pmInUId, bool checkSsoLogin, string authInfosIn = null, Dictionary<string, string[]> otherLoginsIn = null)
        {
            // Only stores the connection and login parameters; no server is contacted until
            // InitializeAsync, which reads rtUrl, and OpenSession, which reads the credentials.
            try
            {
                // An empty project and "adhoc" in any letter case both mean no project, stored as
                // an empty string.
                if (String.IsNullOrEmpty(pmInProject) || string.Equals(pmInProject, "adhoc", StringComparison.OrdinalIgnoreCase))
                {
                    pmInProject = "";
                }
                rtUrl = pmInUrl;
                rtProject = pmInProject;
                rtName = pmInName;
                rtPwd = pmInPwd;
                rtUid = pmInUId;
                rtCheckSsoLogin = checkSsoLogin;
                rtAuthInfos = authInfosIn;
                rtSecondaryLogins = otherLoginsIn;
                
                rtGetElementsTotalTime = TimeSpan.Zero;
                rtGetDataTotalTime = TimeSpan.Zero;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Builds the connection and returns an empty or null string when the logger holds no error
        /// and no WcfMessage, otherwise a short human-readable message. It returns null only when
        /// an exception escapes.
        /// </summary>
        public async Task<string> InitializeAsync()
        {
            try
            {
                await CreateTalveTroWcfServiceClient();
                string lcError = Logger.Error;
                if (!string.IsNullOrEmpty(lcError))
                {
                    // Any error starting with "Starting" is reduced to that single word.
                    if (lcError.StartsWith("Starting"))
                    {
                        lcError = "Starting";
                    }
                    else
                    {
                        // Example: "Timeout at Foo.Bar()" is cut at " at " to "Timeout", which
                        // drops stack-trace text.
                        var lcIdx = lcError.IndexOf(" at ", StringComparison.Ordinal);
                        if (lcIdx > -1)
                        {
                            lcError = lcError.Substring(0, lcIdx);
                        }

                        var lcErrors = lcError.Split('\n');

                        for (var ind = 0; ind < lcErrors.Length; ind++)
                        {
                            var lcElement = lcErrors[ind].Trim();
                            if (!string.IsNullOrEmpty(lcElement))
                            {
                                if (lcElement.Contains("TalveTroWCFService"))
                                {
                                    // The first line naming the service is returned up to and
                                    // including its first sentence period, so "TalveTroWCFService
                                    // not reachable. Retry later" becomes "TalveTroWCFService not
                                    // reachable.".
                                    var lcIdx2 = lcElement.IndexOf(". ");
                                    if (lcIdx2 >= 0)
                                    {
                                        return lcElement.Substring(0, lcIdx2+1);
                                    }

                                    return lcElement;

                                }
                            }
                        }

                        // Without such a line, the last non-empty line is used as the message.
                        for (int lcInd = lcErrors.Length-1; lcInd > -1 ; lcInd--)
                        {
                            var lcElement = lcErrors[lcInd].Trim();
                            if (!string.IsNullOrEmpty(lcElement))
                            {
                                lcError = lcElement;
                                break;
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(Logger.WcfMessage))
                {
                    // A non-error server message from the session call is returned only when the
                    // error log is empty.
                    return Logger.WcfMessage;
                }
                return lcError;
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
            }
            return null;
        }

        /// <summary>
        /// Sends the login over the session opened by InitializeAsync. Returns the server result on
        /// success, which is null, empty or "OK"; otherwise the exception or server text; and an
        /// empty string only when the outer catch is reached.
        /// </summary>
        public async Task<string> OpenSession()
        {
            try
            {
                Logger.ClearErrorLog();
                string result;
                try
                {
                    LoginInfos lcLoginInfos;
                    // The encryption object is disposed right after name, password and auth info
                    // are encrypted to base64.
                    using (
                        var crypt = new Encryption2(Encpw,
                            Encsalt))
                    {
                        lcLoginInfos = new LoginInfos(crypt.EncryptString64(rtName),
                            crypt.EncryptString64(rtPwd), false);
                        lcLoginInfos.AuthInfo = crypt.EncryptString64(rtAuthInfos);
                    }

                    lcLoginInfos.AllowLoadOnDemand = true; // In case of the client, he may load his data async
                    lcLoginInfos.SessionID = -1; //this indicates the first login. The session may contain errors from previous logins
                    if (!string.IsNullOrEmpty(rtName) && !rtCheckSsoLogin) // named static server user will bypass SSO
                    {
                        lcLoginInfos.NoSso = true;
                    }
                    lcLoginInfos.TalveTroClient = ETalveTroClient.PrinoVia;
                    lcLoginInfos.SyreVoUid = rtUid;

                    // StarSettings is resolved anew here, replacing any instance set earlier.
                    StarSettings = WcfStaticInstances.Container.Resolve<IStarSettings>();
                    // Example: ApplicationVersion "A" and ProductVersion "P" give "A;P".
                    lcLoginInfos.ClientVersion = StarSettings.ApplicationVersion + ";" + StarSettings.ProductVersion;

                    if (rtSecondaryLogins != null && rtSecondaryLogins.Count > 0)
                    {
                        lcLoginInfos.SecondaryLogins = new List<SecondaryLoginInfos>();
                        // Each entry's value needs at least two elements; a shorter array throws,
                        // and its message is returned as the login result.
                        foreach (var lcLogin in rtSecondaryLogins)
                        {
                            lcLoginInfos.SecondaryLogins.Add(new SecondaryLoginInfos()
                            {
                                Database = lcLogin.Key,
                                Name = lcLogin.Value[0],
                                Password = lcLogin.Value[1]
                            });
                        }
                    }
                    var lcSerializedLoginInfos = CompressAndSerializer.Serialize<LoginInfos>(lcLoginInfos, CompressAndSerializer.ESerializerType.DataContract);
                    result = await rtTalveTroWcfServiceClient.SyreVoLogin2Async(rtSessionInfos, lcSerializedLoginInfos);
                    if (!LoginSuccess(result))
                    {
                        // A result that LoginSuccess rejects is thrown, so the catch logs it and
                        // returns it as the result.
                        throw new Exception(result);                        
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    result = ex.Message;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return "";
            }
        }
        
        public bool LoginSuccess(string pmLoginResult)
        {
            try
            {
                // Null, empty or "OK" in any letter case counts as success; any other text, such
                // as "OK." or an error message, does not.
                if (string.IsNullOrEmpty(pmLoginResult) || pmLoginResult.ToUpper().Equals("OK"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        public bool IsInitialized
        {
            get { return rtTalveTroWcfServiceClient != null; }
        }

        public bool InClosing
        {
            // True from the start of CloseSessionAsync until a new HTTP client is built, or until
            // a close attempt fails.
            get { return inClosing; }
        }
       
        /// <summary>
        /// Returns true only when an existing client was closed. Concurrent or repeated calls while
        /// closing return false immediately.
        /// </summary>
        public async Task<Boolean> CloseSessionAsync()
        {
            if (InClosing)
            {
                return false;
            }
            try
            {
                if (rtTalveTroWcfServiceClient != null)
                {
                    // Set before BeforeClosingSession runs, so calls made from that callback see
                    // the session as closing and do not re-enter.
                    inClosing = true;
                    BeforeClosingSession?.Invoke();
                    PollMessages = false;

                    AbortCurrentCalculation(null);

                    try
                    {
                        // A failing logout is only logged, so the channel is still closed and the
                        // fields still cleared.
                        await rtTalveTroWcfServiceClient.SyreVoLogoutAsync(rtSessionInfos);
                    }
                    catch (Exception lcLogoutEx)
                    {
                        Logger.Log(lcLogoutEx);
                    }

                    rtTalveTroWcfServiceClient.ChannelFactory.Close();

                    // Clearing the client and session makes IsInitialized and IsValidSession false
                    // and lets the next InitializeAsync build a new client.
                    rtTalveTroWcfServiceClient = null;
                    rtSessionInfos = null;
                    rtWcfInfos = null;

                    return true;
                }
                else
                {
                    // inClosing is not touched here, so a later call can still try again.
                    Logger.LogWarning("Cannot close the connection, because rtTalveTroWcfServiceClient is null");
                }

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                // Reset on failure so a later call is not blocked by the closing guard.
                inClosing = false;
            }
            return false;
        }

        
        public bool IsValidSession()
        {
            // Both the client and the session data from OpenWcfSession2 are required.
            return (rtTalveTroWcfServiceClient != null && rtSessionInfos != null);
        }

        public string User
        {
            get
            {
                // The explicit login name wins; the SSO name from the ping reply is used only when
                // none was given.
                if (!string.IsNullOrEmpty(rtName))
                {
                    return rtName;
                }
                return rtSsoName;
            }
        }

        public string Domain
        {
            get
            {
                // With SSO, the domain is the part before a backslash, so "DOM\jdoe" gives "DOM"
                // and a name without a backslash gives null. With an explicit login name, the
                // local process's user domain is returned.
                if (string.IsNullOrEmpty(rtName))
                {
                    var lcSplit = rtSsoName?.Split('\\');
                    if (lcSplit == null || lcSplit.Length <= 1)
                    {
                        return null;
                    }
                    return lcSplit[0];
                }
                return Environment.UserDomainName;
            }
        }

        /// <summary>
        /// Computed once and cached, so later changes to User are not reflected. Example: on
        /// Windows, "DOM\jdoe" is split at the invalid '\' and joined to "DOM_jdoe".
        /// </summary>
        public string UserAsFilename => _userAsFilename ?? (_userAsFilename = string.Join("_", User.Split(Path.GetInvalidFileNameChars())));

        #endregion instance functions


        #region static functions
        /// <summary>
        /// Blocks until CallSetPAsync has set the event and then returns its result, or "error"
        /// when that method threw.
        /// </summary>
        public string CallSetP(string caller, string name, string pw, string uid, bool mikbisruntime)
        {
            var result = "error";
            var setEvent = new ManagedAutoResetEvent(false);
            try
            {
                result = CallSetPAsync(setEvent, caller, name, pw, uid, mikbisruntime);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                // CallSetPAsync sets the event in its finally block; this catch sets it when that
                // method throws before reaching its try, so the WaitOne in the finally does not
                // wait forever.
                setEvent.Set();
            }
            finally
            {
                setEvent.WaitOne();
            }
            return result;
        }

        public string CallSetPAsync(ManagedAutoResetEvent ar, string caller, string name, string pw, string uid, bool mikbisruntimeIn)
        {
            // Sets new credentials in StarSettings, sends them encrypted through SetPAsync and
            // runs that call synchronously through AsyncHelpers.RunSync. Returns the server text,
            // or null when the call fails.
            LogStarFunktion(nameof(CallSetPAsync), true);
						var result = "error";
						// StarSettings is resolved from the container only when it was not set
						// earlier.
						StarSettings = StarSettings ?? WcfStaticInstances.Container.Resolve<IStarSettings>();
						// The old password is kept so it can be restored when the change fails;
						// the name is overwritten without a restore.
						var lcOldpw = StarSettings.Password;
						StarSettings.Name = name;
						StarSettings.Password = pw;

						var lcLoginInfos = new LoginInfos(name, pw, mikbisruntimeIn);
            lcLoginInfos.Name = Encryption.EncryptString(lcLoginInfos.Name, WcfConnector.Encpw, WcfConnector.Encsalt);
            lcLoginInfos.Password = Encryption.EncryptString(lcLoginInfos.Password, WcfConnector.Encpw, WcfConnector.Encsalt);
            lcLoginInfos.NoSso = StarSettings.NoSSO;
            // The client type is sent as 0 here, unlike OpenSession, which sends PrinoVia.
            lcLoginInfos.TalveTroClient = 0;
            lcLoginInfos.SyreVoUid = uid;

            byte[] parameters = CompressAndSerializer.Serialize<LoginInfos>(lcLoginInfos, CompressAndSerializer.ESerializerType.DataContract);

            string resultinner = null;
            try
            {
                resultinner = AsyncHelpers.RunSync(() => CallSetP(parameters));
                LogPastAsyncWoError(nameof(CallSetPAsync));
            }
            catch (Exception ex)
            {
                LogAndSetErrorString(nameof(CallSetPAsync), ex);
            }
            finally
            {
                result = resultinner;
                // A null or unsuccessful result puts the old password back into StarSettings.
                if (resultinner == null || !LoginSuccess(resultinner))
                {
                    StarSettings.Password = lcOldpw;
                }
                EndedServerFunc(EWcfFunction.EditClientDataEvent);
                // Releases a thread waiting in the synchronous CallSetP.
                ar.Set();
            }
            return result;
        }

        public async Task<string> CallSetP(byte[] parameters)
        {
            try
            {
                // A null return signals failure to CallSetPAsync, whose error has already been
                // logged by LogAndSetErrorString.
                return await rtTalveTroWcfServiceClient.SetPAsync(rtSessionInfos, parameters);
            }
            catch (Exception ex)
            {
                LogAndSetErrorString("SetPAsync", ex);
                return null;
            }
        }

        /// <summary>
        /// Null before a session is opened or after it is closed.
        /// </summary>
        public string DatabaseName => rtWcfInfos?.DatabaseID;

        public string[] DatabaseNames
        {
            get
            {
                // Uses the database captions from the extended user metadata when it exists;
                // otherwise returns a one-element array with DatabaseName, which may be null.
                List<string> lcRes = new List<string>();
                if (rtExtendedUserInfos?.MetaData != null)
                {
                    lcRes.AddRange(rtExtendedUserInfos.MetaData.Databases.Select(lcDb => lcDb.Caption));
                }
                else
                {
                    lcRes.Add(DatabaseName);
                }

                return lcRes.ToArray();
            }
        }

	    public string HiddenLoginData => rtHiddenLoginData;

        #endregion static functions

        #endregion public async calls


        #region public functions

        public string GetLastError()
        {
            // Returns the stored error once and empties it, so a second call without a new error
            // gives an empty string.
            var lastErrorString = rtLastErrorString;
            rtLastErrorString = string.Empty;
            return lastErrorString;
        }

        #endregion public functions

        #region Olap stuff
        public async Task<ServerData> WriteCommentAsync(string pmComment, int pmColIndex, int pmRowIndex, string pmObjectUid)
        {
            // Passed straight through with the current session; the service call takes the comment
            // as its last argument, unlike this method's signature.
            return await rtTalveTroWcfServiceClient.WriteCommentAsync(rtSessionInfos, pmColIndex, pmRowIndex, pmObjectUid, pmComment);
        }

        /// <summary>
        /// Invoked by CloseSessionAsync after the closing flag is set and before polling is stopped
        /// and the logout is sent.
        /// </summary>
        public Action BeforeClosingSession
        {
            get;
            set;
        }

        public async Task<ServerData> WriteOlapDataAsync(int pmColindex, int pmRowindex, string pmObjectuid, double pmVal, double pmOldval, string pmValtext, byte[] pmSerCompElementIn)
        {
            // Passed straight through with the current session; exceptions from the service call
            // reach the caller.
            return await rtTalveTroWcfServiceClient.WriteDataAsync(rtSessionInfos, pmColindex, pmRowindex, pmObjectuid, pmVal, pmOldval, pmValtext, pmSerCompElementIn);
        }

        private AllPowerInfos CreateAllPowerInfos(LanravanThemeItem pmLanravanThemeItem, bool pmIgnorePublicThemes = false)
        {
            try
            {
                // Culture and GUI language are fixed to "de", and the pmIgnorePublicThemes
                // argument feeds IgnorePrivateThemes. Returns null when building fails, for
                // example on a null theme item.
                var lcAllPowerInfos = new AllPowerInfos
                {
                    CultureNumberFormat = "de",
                    GroupID = pmLanravanThemeItem.GroupId,
                    LanguageGui = "de",
                    NoCalc = false,
                    PageObjIndex = 0,
                    PresResourceType = PresResourceType(pmLanravanThemeItem),
                    ResourceCaption = pmLanravanThemeItem.Caption,
                    ResourceID = pmLanravanThemeItem.ResourceID,
                    IgnorePrivateThemes = pmIgnorePublicThemes
                };
                return lcAllPowerInfos;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
            return null;
        }
        #endregion olap stuff

        #region Lanravan

        //--------------------------------------------------------------------------------------------------------------

        public async Task<double> GetLanravanDataAsync(StarDataCell pmStarDataCell)
        {
            {
                // Resolves each element of the data cell to a caption, asks the service for the
                // single cube value and returns it. Returns NaN when no data comes back or
                // anything throws.
                try
                {
                    var lcWarning = false;

                    LogTraffic("Awaiting GetLanravanDataAsync", false);
                    var start = DateTime.Now;

                    StarCube lcCube = AllStarCubes.GetCubeByID(pmStarDataCell.CubeId.ID);
                    var lcElementsCaptions = new List<string>();
                    foreach (var lcElementId in pmStarDataCell.ElementIds)
                    {
                        StarElement lcElement = GetStarElement(lcElementId.ID, lcElementId.DimId.ViewId, pmStarDataCell.CubeId.DatabaseCaption);

                        StarDim lcDim = lcCube.Dims.GetDimByDimId(lcElementId.DimId);

                        // When the dimension has no active view, or the cube's view matches the
                        // element's view, the caption carries its master and view ids; otherwise
                        // the plain caption is sent.
                        if (lcDim?.ActualViewID == null || lcDim.ActualViewID.Equals(lcElementId.DimId.ViewId)) // if no star view dimension, differences are ok.
                        {
                            if (lcElement != null)
                            {
                                lcElementsCaptions.Add(lcElement.Caption + "\u0001" + "#" + lcElementId.DimId.MasterId + "." + lcElementId.DimId.ViewId);
                            }
                            else
                            {
                                // A missing element is skipped but flagged, so the request still
                                // goes out with fewer captions.
                                lcWarning = true;
                            }
                        }
                        else
                        {
                            lcElementsCaptions.Add(lcElement.Caption);
                        }

                    }

                    if (lcWarning)
                    {
                        Logger.LogError("DataField definition needs to be corrected due to missing view nodes for cube " + lcCube);
                    }

                    var lcPeriodOption = (int)pmStarDataCell.PeriodOption;
                    // The year offset is sent only when enabled, otherwise 0.
                    var lcYearOffset = pmStarDataCell.EnableYearOffset ? pmStarDataCell.YearOffset : 0;
                    var lcResultData = await rtTalveTroWcfServiceClient.LanravanDataAsync(rtSessionInfos, pmStarDataCell.CubeId.DatabaseCaption, lcCube.Caption, lcPeriodOption, lcYearOffset, lcElementsCaptions);

                    TimeSpan lcDuration = DateTime.Now - start;
                    // The "F" format gives two decimals, so 1.234 seconds is logged as "1.23".
                    var lcDurationStringValue = lcDuration.TotalSeconds.ToString("F");
                    LogTraffic("GetLanravanDataAsync finished after " + lcDurationStringValue + " sec", false);

                    // Data wins over ServerResult: any returned data is deserialized to a double
                    // even if the result is not Success.
                    if (lcResultData.Data != null)
                    {

                        int lcResultDecompLength;
                        return (double)CompressAndSerializer.Deserialize<double>(lcResultData.Data, out lcResultDecompLength, CompressAndSerializer.ESerializerType.DataContract);
                    }
                    else if (lcResultData.ServerResult != EServerResult.Success)
                    {
                        var lcError = $"GetLanravanDataAsync ServerResult = '{lcResultData.ServerResult}'";
                        if (lcResultData.ErrorList?.Length > 0)
                        {
                            var lcTxt = "Cube not available";
                            // Example: the first error "x Cube not available: Sales [12]" appends
                            // " Error = Cube not available: Sales " to the message; the text is
                            // added only when the marker and a "[" after it are both found.
                            var lcPos = lcResultData.ErrorList[0].IndexOf(lcTxt, StringComparison.Ordinal);
                            if (lcPos > -1)
                            {
                                var lcMsg = lcResultData.ErrorList[0].Substring(lcPos);
                                var lcBracketPos = lcMsg.IndexOf("[", StringComparison.Ordinal);
                                if (lcBracketPos > -1)
                                {
                                    var lcErr = " Error = " + lcMsg.Substring(0, lcBracketPos);
                                    lcError += lcErr;
                                }
                            }
                        }

                        Logger.WcfMessage = lcError;
                    }
                    // NaN is also returned for a Success result without data, and in that case no
                    // WcfMessage is set.
                    return double.NaN;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    return double.NaN;
                }
            }
        }
        #endregion lanravan
    }
}
#endregion
