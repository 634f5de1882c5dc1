namespace CalvoVia.Project
{
    using System.Collections.Generic;

    using ProtoBuf;

    /// <summary>
    /// The user infos.
    /// </summary>
    [ProtoContract]
    public class UserInfos
    {
        #region Public Properties

        /// <summary>
        ///   Gets or sets a value indicating whether IsAllDbsOlap.
        /// </summary>
        [ProtoMember(37)]
        public bool IsAllDbsOlap { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsFirstDbOlap.
        /// </summary>
        [ProtoMember(36)]
        public bool IsFirstDbOlap { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether AllowClientImport.
        /// </summary>
        [ProtoMember(48)]
        public bool AllowClientImport { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether AllowConfigRDB.
        /// </summary>
        [ProtoMember(39)]
        public bool AllowConfigRDB { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether AllowMailSystem.
        /// </summary>
        [ProtoMember(49)]
        public bool AllowMailSystem { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether AllowChangePublicDocs.
        /// </summary>
        [ProtoMember(21)]
        public bool AllowChangePublicDocs { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether AllowChangePublicThemes.
        /// </summary>
        [ProtoMember(20)]
        public bool AllowChangePublicThemes { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether AllowPrivatePassword.
        /// </summary>
        [ProtoMember(40)]
        public bool AllowPrivatePassword { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether BlockExcel.
        /// </summary>
        [ProtoMember(14)]
        public bool BlockExcel { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether BlockInput.
        /// </summary>
        [ProtoMember(13)]
        public bool BlockInput { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether BlockPrivateThemes.
        /// </summary>
        [ProtoMember(19)]
        public bool BlockPrivateThemes { get; set; }

        /// <summary>
        ///   Gets or sets Cryptpw.
        /// </summary>
        [ProtoMember(32)]
        public string Cryptpw { get; set; }

        /// <summary>
        ///   Gets or sets Favorites.
        /// </summary>
        [ProtoMember(10)]
        public List<string> Favorites { get; set; }

        /// <summary>
        ///   Gets or sets EmailAdress.
        /// </summary>
        [ProtoMember(54)]
        public string EmailAdress { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether Extended.
        /// </summary>
        [ProtoMember(6)]
        public bool Extended { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoGraphics.
        /// </summary>
        [ProtoMember(22)]
        public bool HasSyreVoGraphics { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoIntegration.
        /// </summary>
        [ProtoMember(30)]
        public bool HasSyreVoIntegration { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoMaps.
        /// </summary>
        [ProtoMember(23)]
        public bool HasSyreVoMaps { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoPlannerDesigner.
        /// </summary>
        [ProtoMember(28)]
        public bool HasSyreVoPlannerDesigner { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoPlannerEntryUser.
        /// </summary>
        [ProtoMember(29)]
        public bool HasSyreVoPlannerEntryUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoPlannerPowerUser.
        /// </summary>
        [ProtoMember(27)]
        public bool HasSyreVoPlannerPowerUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoPresentation.
        /// </summary>
        [ProtoMember(3)]
        public bool HasSyreVoPresentation { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoPresentationDesigner.
        /// </summary>
        [ProtoMember(4)]
        public bool HasSyreVoPresentationDesigner { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoAdmin.
        /// </summary>
        [ProtoMember(5)]
        public bool HasSyreVoAdmin { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoTable.
        /// </summary>
        [ProtoMember(24)]
        public bool HasSyreVoTable { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasSyreVoTacho.
        /// </summary>
        [ProtoMember(25)]
        public bool HasSyreVoTacho { get; set; }

        /// <summary>
        ///   Gets or sets HasSyreVoValidation.
        /// </summary>
        [ProtoMember(26)]
        public bool HasSyreVoValidation { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether if LanravanMobile should be enabled.
        /// </summary>
        [ProtoMember(1)]
        public bool HasLanravanMobile { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasTalveTro.
        /// </summary>
        [ProtoMember(2)]
        public bool HasTalveTro { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasArjunaBuilder.
        /// </summary>
        [ProtoMember(50)]
        public bool HasArjunaBuilder { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasUmaAdmin.
        /// </summary>
        [ProtoMember(51)]
        public bool HasUmaAdmin { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasXlreport.
        /// </summary>
        [ProtoMember(35)]
        public bool HasXlreport { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether HasXylona.
        /// </summary>
        [ProtoMember(31)]
        public bool HasXylona { get; set; }

        /// <summary>
        ///   Gets or sets Olappw.
        /// </summary>
        [ProtoMember(38)]
        public string Olappw { get; set; }

        /// <summary>
        ///   Gets or sets Server.
        /// </summary>
        [ProtoMember(33)]
        public string Server { get; set; }

        /// <summary>
        ///   Gets or sets ServerUrl.
        /// </summary>
        [ProtoMember(34)]
        public string ServerUrl { get; set; }

        /// <summary>
        ///   Gets or sets ServerUrlIis.
        /// </summary>
        [ProtoMember(52)]
        public string ServerUrlIis { get; set; }

        /// <summary>
        ///   Gets or sets ServerYyqVersion.
        /// </summary>
        [ProtoMember(53)]
        public string ServerYyqVersion { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsDeveloper.
        /// </summary>
        [ProtoMember(11)]
        public bool IsDeveloper { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsTalveTroAnalysisUser.
        /// </summary>
        [ProtoMember(47)]
        public bool IsTalveTroAnalysisUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsTalveTroFormUser.
        /// </summary>
        [ProtoMember(42)]
        public bool IsTalveTroFormUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsTalveTroFullClientUser.
        /// </summary>
        [ProtoMember(43)]
        public bool IsTalveTroFullClientUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsTalveTroPowerUser.
        /// </summary>
        [ProtoMember(44)]
        public bool IsTalveTroPowerUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsTalveTroViewerUser.
        /// </summary>
        [ProtoMember(41)]
        public bool IsTalveTroViewerUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsPrivatePasswordIgnored.
        /// </summary>
        [ProtoMember(46)]
        public int IsPrivatePasswordIgnored { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether IsServiceUser.
        /// </summary>
        [ProtoMember(12)]
        public bool IsServiceUser { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether UserGroups.
        /// </summary>
        [ProtoMember(7)]
        public List<string> UserGroups { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether UserLanguageIndex.
        /// </summary>
        [ProtoMember(45)]
        public int UserLanguageIndex { get; set; }

        /// <summary>
        ///   Gets or sets UserData.
        /// </summary>
        [ProtoMember(8)]
        public Dictionary<string, string> UserData { get; set; }

        /// <summary>
        ///   Gets or sets AdminData.
        /// </summary>
        [ProtoMember(9)]
        public Dictionary<string, string> AdminData { get; set; }

        #endregion
    }
}
