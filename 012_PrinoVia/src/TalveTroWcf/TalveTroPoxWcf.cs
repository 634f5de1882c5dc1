namespace PrinoVia.TalveTroWcf {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// Summary for SyreVo.Licensing.ActivationService2.EActivateResult
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EActivateResult", Namespace="http://schemas.datacontract.org/2004/07/SyreVo.Licensing.ActivationService2" +
        "")]
    public enum EActivateResult : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OK = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bad = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Blocked = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonBlocked = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoRights = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Restricted = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlreadyActivated = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TooMuchActivations = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotYetActivated = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EmptyFile = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoLicenseForThisModule = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongModuleActivated = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyOneDomainPerLicenceAllowed = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoMaintenance = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KeyNotFound = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongProduct = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongCompany = 18,
    }
    
    /// <summary>
    /// Summary for TalveTroWCF.EAdminSessionFunction
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EAdminSessionFunction", Namespace="http://schemas.datacontract.org/2004/07/TalveTroWCF")]
    public enum EAdminSessionFunction : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsInitialRepositoryPath = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsValidDirectory = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Restore = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetHistoryList = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SavePersistanceInfo = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAvailableDBCs = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetExtendedResourceSpec = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetReferences = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsersGroupMembershipsOfUser = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAllSyreVoGroups = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSyreVoGroupsofRepository = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSyreVoGroupsOfUser = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSyreVoGroupByID = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteUser = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteGroup = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangeGroup = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetUser = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangeUser = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetUsers = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAllUsers = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSessionInfos = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetServerSessionExeName = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetServerSessionExeVersion = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetServerSessionExeDate = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAssemblyName = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAssemblyVersionByName = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAssemblyVersionByType = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAssemblyDateByName = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAssemblyDateByType = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClearExclusiveRepositoryAccess = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KillUserSession = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StartAgent = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestartAgentHost = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAgentNames = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAgentDefinitions = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetOffsiteRepositoryZip = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetServerInfos = 36,
    }
    
    /// <summary>
    /// Summary for TalveTroWCF.EAdminSessionProperty
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EAdminSessionProperty", Namespace="http://schemas.datacontract.org/2004/07/TalveTroWCF")]
    public enum EAdminSessionProperty : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        State = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineName = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoLanguages = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ODBOallowed = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TraceFileFullPath = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CacheDirSettings = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicKeyInfo = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonitorSessions = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserSessions = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceTraceLevel = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsedRepositoryPath = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsedRepositoryServerAndPath = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AgentsTraceFileFullPath = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PID = 13,
    }
    
    /// <summary>
    /// Summary for SyreVo.ECloseNetmikSessionOption
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ECloseNetmikSessionOption", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public enum ECloseNetmikSessionOption : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoveAndRollbackChanges = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoveAndCommitChanges = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Keep = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AbortClose = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KeepAndCloseApplication = 4,
    }
    
    /// <summary>
    /// Summary for SyreVo.EDataBaseType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EDataBaseType", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public enum EDataBaseType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lanravan = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        netLanravan = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ODBO = 8,
    }
    
    /// <summary>
    /// Summary for TalveTroWCF.EDbcFunction
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EDbcFunction", Namespace="http://schemas.datacontract.org/2004/07/TalveTroWCF")]
    public enum EDbcFunction : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetCubeSpecByDimSpec = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDimSpecsByCubeSpec = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetViewSpecsByDimSpec = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDataVersion = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDataVersionString = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDatabaseConnectionUserID = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetState = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetLanravanOlapServerFeature = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetLanravanOlapAdminMessage = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetVarMemUnit = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAllCubeSpecs = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetElementKeysArray = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetElementAttributes = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSettings = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDbLanguageIndex = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetFunctionStatistics = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetLoginResult = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetElementKeysArrayList = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetNetLanravanConnectionUri = 18,
    }
    
    /// <summary>
    /// Summary for TalveTroWCF.EFunctionTypeInfos
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EFunctionTypeInfos", Namespace="http://schemas.datacontract.org/2004/07/TalveTroWCF")]
    public enum EFunctionTypeInfos : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Starlight = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoClient = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoServer = 2,
    }
    
    /// <summary>
    /// Summary for SyreVo.ELanravanCubeType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ELanravanCubeType", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public enum ELanravanCubeType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Regular = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attribute = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Currency = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Text = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ObjectCube = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ObjectRefCube = 5,
    }
    
    /// <summary>
    /// Summary for SyreVo.ELanravanQueryOption
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ELanravanQueryOption", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public enum ELanravanQueryOption : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoOption = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Kumulation = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Durchschnitt = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GJKumulation = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KumulationAlleJahre = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RKumulation = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RDurchschnitt = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Decumulation = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonthKumulation = 7,
    }
    
    /// <summary>
    /// Summary for SyreVo.EResourceType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EResourceType", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public enum EResourceType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Theme = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DatabaseConnection = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Graphic = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Report = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Presentation = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PresentationPage = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PresProject = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XlsSheet = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XlrSheet = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XlrTable = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        File = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dataset = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Subset = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InputFile = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SlideShow = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Html = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Word = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ppt = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Image = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rtf = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Url = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Table = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pdf = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Map = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SingleField = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tacho = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MultiDoc = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Comment = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pcc = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pfc = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pdv = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SqlView = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SqlQuery = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccessDB = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AgentWatchedItem = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CompositeTable = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attributes = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XmlDoc = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XlrSheetLocal = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AgentDef = 39,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoMessage = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReplicationDefinition = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Object = 42,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoPlaningModule = 43,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Diagram = 44,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Planning = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XylonaTable = 46,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XylonaSheet = 47,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XylonaSheetLocal = 48,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PdfNoTheme = 49,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StarUltimateColsOrRowsDefinition = 50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TimeLine = 51,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gantt = 52,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sparkline = 53,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BulletGraph = 54,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StarMultiDoc = 55,
    }
    
    /// <summary>
    /// Summary for SyreVo.EResoureReferenceSpec
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EResoureReferenceSpec", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public enum EResoureReferenceSpec : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Referenced = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unreferenced = 2,
    }
    
    /// <summary>
    /// Summary for TalveTroWCF.ESessionFunction
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ESessionFunction", Namespace="http://schemas.datacontract.org/2004/07/TalveTroWCF")]
    public enum ESessionFunction : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetAssemblyVersion = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetUserNameByID = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetGroupNameByID = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSyreVoUsersOfGroup = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetGroupIDByName = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetUserIDByName = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetGroupByID = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetUserByID = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetGuidID = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileExists = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AppendProjectForStarlight = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetLanravanEtlJobs = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CallLanravanEtlJob = 12,
    }
    
    /// <summary>
    /// Summary for TalveTroWCF.ESessionProperty
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ESessionProperty", Namespace="http://schemas.datacontract.org/2004/07/TalveTroWCF")]
    public enum ESessionProperty : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerVersion = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RepositoryName = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsedRepository = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsedRepositoryPath = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Session = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoUserID = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsSyreVoAdmin = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicKeyInfo = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoMessages = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActiveDatabaseConnectionsSpecs = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupMemberships = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetLanravanOlapGroupMemberships = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupMembershipsByDB = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllGroups = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetPublicThemes = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetPrivateThemes = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GuiLanguage = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoLanguages = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyreVoUserLanguageIndex = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActiveUsers = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        State = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllUserNames = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RepositoryLocation = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DBTypes = 23,
    }
    
    /// <summary>
    /// Summary for TalveTroWCF.EStarlightFunction
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EStarlightFunction", Namespace="http://schemas.datacontract.org/2004/07/TalveTroWCF")]
    public enum EStarlightFunction : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetLanravanEtlJobs = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CallLanravanEtlJob = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetOlapImportDefs = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CallOlapImport = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetRoots = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSubDirs = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetFiles = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetSubDirsAndFiles = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetLanravanQueryOptions = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetOleDbProviders = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetMsSqlServers = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetMsSqlDatabases = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetTableNames = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetViewNames = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetColumnNames = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TestConnection = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetOdbcDsnNames = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SetConnectionList = 17,
        // other names the presentation uses for these functions; no EnumMember, so the service still gets the names above
        ReadLanravanEtlJobs = GetLanravanEtlJobs,
        StartLanravanEtlJob = CallLanravanEtlJob,
        ReadOlapImportDefs = GetOlapImportDefs,
        ReadOlapImport = CallOlapImport
    }
    
    /// <summary>
    /// Summary for SyreVo.Repository.EUserFilter
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EUserFilter", Namespace="http://schemas.datacontract.org/2004/07/SyreVo.Repository")]
    public enum EUserFilter : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WithMailaddress = 1,
    }
}
