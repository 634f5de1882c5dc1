/*
 * Holds the settings of one server connection: HTTP and TCP URLs, repository paths, presentation
 * names, database and port values, admin and user credentials, languages and cultures. It also
 * holds many flags that switch login, SSO, offsite and display options. Members with a
 * ProtoBuf.ProtoMember number form its protobuf-net message. OlapDataBaseNameAndPort,
 * OptimizeRefreshLimit and the three flags at the end have none, so they keep their in-process
 * values and never travel. The class only stores values and checks none of them.
 */
using System;
using CalvoVia.Project;
using System.Runtime.InteropServices;

namespace CalvoVia.Server
{
    /// <summary>
    /// The attributes are written with the ProtoBuf namespace because the file has no using for it.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ServerStatus
    {
        /// <summary>
        /// protobuf-net does not write an int left at 0, and the other side reads it back as 0, so
        /// a 0 cannot be told apart from a value that was never set.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public int TimeOut { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public string LoadOnDemand { get; set; }

        [ProtoBuf.ProtoMember(3)]
        public string Name { get; set; }

        [ProtoBuf.ProtoMember(4)]
        public string StarLightServerUrlHttp { get; set; }

        [ProtoBuf.ProtoMember(5)]
        public string StarLightServerUrlTcp { get; set; }

        [ProtoBuf.ProtoMember(6)]
        public string SyreVoRepositoryPath { get; set; }

        [ProtoBuf.ProtoMember(7)]
        public string TalveTroRepositoryPath2 { get; set; }

        /// <summary>
        /// Every bool with a ProtoMember number here defaults to false. Because protobuf-net omits
        /// false values, a flag left false adds nothing to the message and reads back as false.
        /// </summary>
        [ProtoBuf.ProtoMember(8)]
        public bool ShowWarnings { get; set; }

        /// <summary>
        /// The five presentation names sit in five separate string fields rather than a list, so
        /// each keeps its own field number.
        /// </summary>
        [ProtoBuf.ProtoMember(9)]
        public string SyreVoPresentationName { get; set; }

        [ProtoBuf.ProtoMember(10)]
        public string SyreVoPresentationName2 { get; set; }

        [ProtoBuf.ProtoMember(11)]
        public string SyreVoPresentationName3 { get; set; }

        [ProtoBuf.ProtoMember(12)]
        public string SyreVoPresentationName4 { get; set; }

        [ProtoBuf.ProtoMember(13)]
        public string SyreVoPresentationName5 { get; set; }

        [ProtoBuf.ProtoMember(14)]
        public string RepositoryPath { get; set; }

        [ProtoBuf.ProtoMember(15)]
        public string LanravanSilverRepositoryPath { get; set; }

        [ProtoBuf.ProtoMember(16)]
        public string OlapDataBaseID { get; set; }

        /// <summary>
        /// Left out of the message, so a deserialized status has null here until local code fills
        /// it.
        /// </summary>
        public string OlapDataBaseNameAndPort { get; set; }

        [ProtoBuf.ProtoMember(17)]
        public string SyreVoServerName { get; set; }

        [ProtoBuf.ProtoMember(18)]
        public string DataBaseType { get; set; }

        [ProtoBuf.ProtoMember(19)]
        public string SyreVoUid { get; set; }

        [ProtoBuf.ProtoMember(20)]
        public int SyreVoPort { get; set; }

        [ProtoBuf.ProtoMember(21)]
        public bool Local { get; set; }

        [ProtoBuf.ProtoMember(22)]
        public string AdminUsername { get; set; }

        /// <summary>
        /// AdminPassword, AdminPasswordUtf and AdminPasswordDES are separate fields, as are the
        /// three user passwords. This class converts none of them into another, and EncryptAdmin
        /// and UseUnicode are plain flags beside them.
        /// </summary>
        [ProtoBuf.ProtoMember(23)]
        public string AdminPassword { get; set; }

        [ProtoBuf.ProtoMember(24)]
        public bool EncryptAdmin { get; set; }

        [ProtoBuf.ProtoMember(25)]
        public bool ExtendedProtocol { get; set; }

        [ProtoBuf.ProtoMember(26)]
        public bool CheckScriptFunctionsNotImplemented { get; set; }

        [ProtoBuf.ProtoMember(27)]
        public bool ShowScriptErrors { get; set; }

        [ProtoBuf.ProtoMember(28)]
        public bool OptimizeLanravanDocuments { get; set; }

        [ProtoBuf.ProtoMember(29)]
        public string UserName { get; set; }

        [ProtoBuf.ProtoMember(30)]
        public string UserPassword { get; set; }

        [ProtoBuf.ProtoMember(31)]
        public string WebServerUrl { get; set; }

        [ProtoBuf.ProtoMember(32)]
        public int LanguageIndex { get; set; }

        /// <summary>
        /// LanguageIndex and Language1 to Language3 are stored independently, and nothing in this
        /// class checks that the index matches a filled language.
        /// </summary>
        [ProtoBuf.ProtoMember(33)]
        public string Language1 { get; set; }

        [ProtoBuf.ProtoMember(34)]
        public string Language2 { get; set; }

        [ProtoBuf.ProtoMember(35)]
        public string Language3 { get; set; }

        [ProtoBuf.ProtoMember(36)]
        public string ExtraWebParameter { get; set; }

        [ProtoBuf.ProtoMember(37)]
        public bool Admin { get; set; }

        [ProtoBuf.ProtoMember(38)]
        public bool AdHoc { get; set; }

        [ProtoBuf.ProtoMember(39)]
        public bool Developer { get; set; }

        [ProtoBuf.ProtoMember(40)]
        public bool WindowsAuth { get; set; }

        [ProtoBuf.ProtoMember(41)]
        public bool NoDataCache { get; set; }

        [ProtoBuf.ProtoMember(42)]
        public bool NoFastDataTransfer { get; set; }

        [ProtoBuf.ProtoMember(43)]
        public bool Https { get; set; }

        [ProtoBuf.ProtoMember(44)]
        public bool Sso { get; set; }

        [ProtoBuf.ProtoMember(45)]
        public bool AspNet { get; set; }

        [ProtoBuf.ProtoMember(46)]
        public bool GroupOptimization { get; set; }

        [ProtoBuf.ProtoMember(47)]
        public bool DisableDocumentCache { get; set; }

        [ProtoBuf.ProtoMember(48)]
        public bool ShowAdHocButton { get; set; }

        [ProtoBuf.ProtoMember(49)]
        public bool HideLoginButton { get; set; }

        [ProtoBuf.ProtoMember(50)]
        public bool HideLanguages { get; set; }

        [ProtoBuf.ProtoMember(51)]
        public bool HideMoreOptions { get; set; }

        [ProtoBuf.ProtoMember(52)]
        public bool AutoLogin { get; set; }

        [ProtoBuf.ProtoMember(53)]
        public bool ForceWhiteBackground { get; set; }

        [ProtoBuf.ProtoMember(54)]
        public bool HideLoginLogo { get; set; }

        /// <summary>
        /// The culture names are kept as plain strings, and nothing here checks them against known
        /// cultures.
        /// </summary>
        [ProtoBuf.ProtoMember(55)]
        public string CultureGuiM { get; set; }

        [ProtoBuf.ProtoMember(56)]
        public string CultureFormatM { get; set; }

        [ProtoBuf.ProtoMember(57)]
        public int TimeoutSendReceive { get; set; }

        [ProtoBuf.ProtoMember(58)]
        public bool HideTopMenuBar { get; set; }

        [ProtoBuf.ProtoMember(59)]
        public bool NoSso { get; set; }

        [ProtoBuf.ProtoMember(60)]
        public bool DoElevateCheck { get; set; }

        [ProtoBuf.ProtoMember(61)]
        public bool ShowErrors { get; set; }

        [ProtoBuf.ProtoMember(62)]
        public bool SsoAdhoc { get; set; }

        [ProtoBuf.ProtoMember(63)]
        public bool IsOffsiteServer { get; set; }

        [ProtoBuf.ProtoMember(64)]
        public string OffsiteUserList { get; set; }

        [ProtoBuf.ProtoMember(65)]
        public string OffsiteMasterServer { get; set; }

        [ProtoBuf.ProtoMember(66)]
        public bool RemoveCachesOnServiceStart { get; set; }

        [ProtoBuf.ProtoMember(67)]
        public bool UseEventLog { get; set; }

        [ProtoBuf.ProtoMember(68)]
        public bool IsDevServer { get; set; }

        [ProtoBuf.ProtoMember(69)]
        public string AdminPasswordUtf { get; set; }

        [ProtoBuf.ProtoMember(70)]
        public string UserPasswordUtf { get; set; }

        [ProtoBuf.ProtoMember(71)]
        public bool UseUnicode { get; set; }

        [ProtoBuf.ProtoMember(72)]
        public string AdminPasswordDES { get; set; }

        [ProtoBuf.ProtoMember(73)]
        public string UserPasswordDES { get; set; }

        [ProtoBuf.ProtoMember(74)]
        public bool IsFavorite { get; set; }

        [ProtoBuf.ProtoMember(75)]
        public bool IsIisConnection { get; set; }

        [ProtoBuf.ProtoMember(76)]
        public string IisServerDirectory { get; set; }

        [ProtoBuf.ProtoMember(77)]
        public bool IsActive { get; set; }

        /// <summary>
        /// Guid.Empty when never assigned, which is also what a receiver gets when the sender left
        /// it empty.
        /// </summary>
        [ProtoBuf.ProtoMember(78)]
        public Guid Uid { get; set; }

        /// <summary>
        /// This backing field starts at true, and the property has no ProtoMember. So every
        /// instance, including one just deserialized, reports true until local code sets it to
        /// false. SubmitServerAdress and UseLastActivesSession below follow the same pattern.
        /// </summary>
        private bool allowoptimizeopenallpower = true;
        public bool AllowOptimizeOpenAllPower { get { return allowoptimizeopenallpower; } set { allowoptimizeopenallpower = value; } }


        /// <summary>
        /// Not serialized, so it is 0 unless set in the current process.
        /// </summary>
        public int OptimizeRefreshLimit { get; set; }

        private bool submitserveradress = true;
        public bool SubmitServerAdress { get { return submitserveradress; } set { submitserveradress = value; } }

        private bool uselastactivesession = true;
        public bool UseLastActivesSession { get { return uselastactivesession; } set { uselastactivesession = value; } }
    }
}
