/*
 * Describes a whole presentation project as a protobuf-net contract: display, mobile, scaling,
 * script and collaboration settings, the page contents, appearances, base value tables and the
 * VBAssemblyDll and VBAssemblyPdb byte arrays are all written and read by their tag numbers. Only
 * Changed, the ProjectChanged callback and the computed members stay out of serialization. The
 * page helpers walk PageContents, which the constructor leaves unset, so it has to be assigned or
 * deserialized before PageNames or PageContentFromPageName is used. BaseValues and
 * BaseValueTables, by contrast, start as empty dictionaries.
 */
using System;
using System.Collections.Generic;
using CalvoVia.Appearance;
using System.Xml.Serialization;
using CalvoVia.AllPower;
using ProtoBuf;
using System.Reflection;
using SAO = CalvoVia.AllPower.StarAnalysisOptions;

namespace CalvoVia.Project
{
    /// <summary>
    /// Some tag numbers are unused; a new member needs a number not already taken in this class,
    /// since protobuf-net matches stored fields to members by tag.
    /// </summary>
    [ProtoContract]
    public class PresProject
    {
        /// <summary>
        /// Only the two dictionaries are created here; every list, array and string member,
        /// including PageContents, stays null until assigned.
        /// </summary>
        public PresProject()
        {
            BaseValues = new Dictionary<string, string>();
            BaseValueTables = new Dictionary<string, BaseValueTableItems>();
        }

        /// <summary>
        /// Untagged, so a loaded project starts with Changed false no matter what it was when
        /// saved.
        /// </summary>
        private bool changed;
        /// <summary>
        /// Project Version for validations.
        /// </summary>
        [ProtoMember(1)]
        public int ProjectVersion { get; set; }

        [ProtoMember(2)]
        public bool HideActualElements { get; set; }
        /// <summary>
        /// Source for PageNames and PageContentFromPageName; entries marked for delete stay in this
        /// list, and only PageNames filters them out.
        /// </summary>
        [ProtoMember(3)]
        public List<PageContent> PageContents { get; set; }

        [ProtoMember(4)]
        public bool MobileGeneralNoShadow { get; set; }
        [ProtoMember(5)]
        public bool MobileNoPageAnimation { get; set; }
        [ProtoMember(6)]
        public bool MobileNoTableDrilldown { get; set; }
        [ProtoMember(7)]
        public bool MobileNoGraphDrilldown { get; set; }
        [ProtoMember(8)]
        public bool MobileNoRightMouse { get; set; }
        [ProtoMember(9)]
        public int StarLightCacheVersion { get; set; }
        [ProtoMember(10)]
        public bool AllowPdf { get; set; }
        [ProtoMember(11)]
        public int NrLanguages { get; set; }
        [ProtoMember(12)]
        public string[] Languages { get; set; }
        [ProtoMember(13)]
        public int UserLanguage { get; set; }
        [ProtoMember(14)]
        public string ProjectStamp { get; set; }
        [ProtoMember(15)]
        public string ProjectUid { get; set; }
        [ProtoMember(16)]
        public string ProjectName { get; set; }
        [ProtoMember(17)]
        public string Key1Dims { get; set; }
        [ProtoMember(18)]
        public bool AllowActionsDuringBuild { get; set; }

        [ProtoMember(19)]
        public string LayoutPage { get; set; }
        [ProtoMember(20)]
        public string StartPage { get; set; }
        [ProtoMember(21)]
        public int SharedPageIndex { get; set; }

        [ProtoMember(22)]
        public bool MobileUseLanravanBrush { get; set; }
        [ProtoMember(23)]
        public bool MobileLanravanObjectsTransparent { get; set; }
        [ProtoMember(24)]
        public bool MobileDontUseVB { get; set; }

        [ProtoMember(25)]
        public bool MobileOptimizeInvisibleObjects { get; set; }

        [ProtoMember(27)]
        public bool DeferredPageActivatedScriptHandledByScript { get; set; }

        [ProtoMember(28)]
        public double StarLightFontFactor { get; set; }

        [ProtoMember(29)]
        public bool MobileLanravanObjectsNoBorder { get; set; }
        [ProtoMember(30)]
        public bool MobileLanravanObjectsShadow { get; set; }
        [ProtoMember(31)]
        public bool AllowAutoScaling { get; set; }
        [ProtoMember(32)]
        public int AutoScaleBasisX { get; set; }
        [ProtoMember(33)]
        public int AutoScaleBasisY { get; set; }
        /// <summary>
        /// Standard=false
        /// </summary>
        [ProtoMember(34)]
        public bool ShowPageChangeBusyIndicator { get; set; }
        [ProtoMember(35)]
        public bool ShowOtherBusyIndicator { get; set; }
        [ProtoMember(36)]
        public List<Animation> Animations { get; set; }
        [ProtoMember(37)]
        public List<PresElementSetting> ElementSettings { get; set; }
        [ProtoMember(38)]
        public PresAppearance LoginPageAppearance { get; set; }
        [ProtoMember(39)]
        public byte[] LoginImage1 { get; set; }
        [ProtoMember(40)]
        public int LoginImageWidth1 { get; set; }
        [ProtoMember(41)]
        public int LoginImageHeight1 { get; set; }
        [ProtoMember(42)]
        public byte[] LoginImage2 { get; set; }
        [ProtoMember(43)]
        public int LoginImageWidth2 { get; set; }
        [ProtoMember(44)]
        public int LoginImageHeight2 { get; set; }
        [ProtoMember(45)]
        public PresAppearance Appearance { get; set; }
        [ProtoMember(46)]
        public int MaxWidth { get; set; }
        [ProtoMember(47)]
        public int MaxHeight { get; set; }
        [ProtoMember(48)]
        public int MinPageWidth { get; set; }
        [ProtoMember(49)]
        public int MinPageHeight { get; set; }
        /// <summary>
        /// Created empty by the constructor, so a newly constructed project can take entries
        /// without a null check.
        /// </summary>
        [ProtoMember(50)]
        public Dictionary<String, String> BaseValues { get; set; }
        [ProtoMember(52)]
        public List<PresAppearance> PresAppearances { get; set; }
        [ProtoMember(53)]
        public int GridX { get; set; }
        [ProtoMember(54)]
        public int GridY { get; set; }
        [ProtoMember(55)]
        public bool ShowGrid { get; set; }

        /// <summary>
        /// Both arrays are stored inside the project itself, so they travel with every serialized
        /// project and add their full size to it.
        /// </summary>
        [ProtoMember(56)]
        public byte[] VBAssemblyDll { get; set; }
        [ProtoMember(57)]
        public byte[] VBAssemblyPdb { get; set; }

        [ProtoMember(58)]
        public ESyreVoStyle SyreVoStyle { get; set; }

        [ProtoMember(59)]
        public string GroupID { get; set; }
        [ProtoMember(60)]
        public bool PresentationGroupAdjustement { get; set; }

        [ProtoMember(61)]
        public bool UseGlobalPeriodOption { get; set; }
        [ProtoMember(62)]
        public SAO.EPLanravanPeriodOption GlobalPeriodOption { get; set; }

        /// <summary>
        /// Also created empty by the constructor, keyed by string like BaseValues.
        /// </summary>
        [ProtoMember(63)]
        public Dictionary<String, BaseValueTableItems> BaseValueTables { get; set; }
        [ProtoMember(64)]
        public bool ObjectScriptsNeedFilledStarDatasetsOnPageInit { get; set; }

        [ProtoMember(65)]
        public bool PageActivatedNeedsFilledStarDatasets { get; set; }

        [ProtoMember(66)]
        public bool ForceScaling { get; set; }

        [ProtoMember(67)]
        public string VBAssemblyStamp { get; set; }

        [ProtoMember(68)]
        public bool ShowScriptErrors { get; set; }


        [ProtoMember(70)]
        public List<DeveloperHistory> DeveloperHistories { get; set; }
        [ProtoMember(71)]
        public string Comment { get; set; }
        [ProtoMember(72)]
        public string DeveloperComment { get; set; }
        [ProtoMember(73)]
        public string GlobalScript { get; set; }
        [ProtoMember(74)]
        public EStarLightTheme StarLightTheme { get; set; }

        [ProtoMember(75)]
        public string PreloadDims { get; set; }

        [ProtoMember(76)]
        public bool ShowResolutionGrid { get; set; }

        [ProtoMember(77)]
        public bool ReducedContextMenu { get; set; }

        [ProtoMember(78)]
        public bool UseLayoutPageFormat { get; set; }

        [ProtoMember(79)]
        public bool AllowDemoUserMode { get; set; }

        [ProtoMember(80)]
        public bool LanravanDomain { get; set; }
        [ProtoMember(81)]
        public bool DontExecuteInitOnCheckboxes { get; set; }

        [ProtoMember(82)]
        public EColorStyle ColorStyle { get; set; }

        [ProtoMember(83)]
        public bool ElementSyncOnDrillUpDown { get; set; }

        [ProtoMember(86)]
        public bool ExecuteAfterActivatedEarly { get; set; }

        [ProtoMember(87)]
        public bool TempBlockBuildLanravanObjects { get; set; }
        [ProtoMember(88)]
        public bool TempBlockActions { get; set; }
        [ProtoMember(89)]
        public bool NoGraphAnimation { get; set; }
        [ProtoMember(90)]
        public bool SnapToGrid { get; set; }
        [ProtoMember(91)]
        public bool ActionAnimation { get; set; }

        [ProtoMember(92)]
        public string CommentPlainText { get; set; }
        [ProtoMember(93)]
        public bool LayoutObjsInFront { get; set; }

        [ProtoMember(94)]
        public bool CompileScriptForStarlightPlus { get; set; }

        [ProtoMember(95)]
        public bool DoNotAllowCompileScriptForStarlightPlus { get; set; }

        /// <summary>
        /// Global Script only for StarLight+
        /// </summary>
        [ProtoMember(96)]
        public string GlobalScriptPlus { get; set; }

        /// <summary>
        /// Computed and not stored: true only when CompileScriptForStarlightPlus is set and
        /// DoNotAllowCompileScriptForStarlightPlus is not, so the second flag overrides the first;
        /// true and true give false, true and false give true.
        /// </summary>
        public bool AllowCompileScriptForStarlightPlus => CompileScriptForStarlightPlus && !DoNotAllowCompileScriptForStarlightPlus;

        [ProtoMember(97)]
        public DateTime LastSaved { get; set; }
        [ProtoMember(98)]
        public bool AllowSyreVoBaseAccess { get; set; }

        [ProtoMember(99)]
        public bool AllowProjectCollaboration { get; set; }
        [ProtoMember(100)]
        public string ProjectCollaborationUserId { get; set; }

        [ProtoMember(101)]
        public bool AllowSetSlicerChangeView { get; set; }

        [ProtoMember(102)]
        public bool HandlePageControlsCompatibleToStarlight { get; set; }
        [ProtoMember(103)]
        public bool MobileNoMapDrilldown { get; set; }

        /// <summary>
        /// Public untagged callback invoked from the Changed setter on every assignment, with the
        /// value just stored.
        /// </summary>
        public Action<bool> ProjectChanged;

        /// <summary>
        /// Stores the value before calling ProjectChanged, so handlers see the new state; assigning
        /// the same value again still raises the callback.
        /// </summary>
        public bool Changed
        {
            get
            {
                return changed;
            }
            set
            {
                changed = value;
                if (ProjectChanged != null)
                {
                    ProjectChanged.Invoke(changed);
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read, walking PageContents in order and skipping entries whose
        /// MarkedForDelete is set, with duplicate names kept; pages Start, Old (marked for delete)
        /// and Sales give Start and Sales. A null PageContents makes the foreach throw a
        /// NullReferenceException.
        /// </summary>
        public List<string> PageNames
        {
            get
            {
                List<string> vPageNames = new List<string>();
                foreach (PageContent vPageContent in PageContents)
                {
                    if (!vPageContent.MarkedForDelete)
                        vPageNames.Add(vPageContent.PageName);
                }
                return vPageNames;
            }
        }
        /// <summary>
        /// Returns the first entry whose name matches after both sides are upper-cased, so sales
        /// finds Sales, or null when nothing matches; unlike PageNames it does not skip pages
        /// marked for delete. Both names are upper-cased inside the loop, so a null pagename or a
        /// null entry name throws once the list has entries.
        /// </summary>
        public PageContent PageContentFromPageName(String pagename)
        {
            foreach (PageContent pc in PageContents)
            {
                if (pc.PageName.ToUpper() == pagename.ToUpper())
                {
                    return pc;
                }
            }
            return null;
        }

        /// <summary>
        /// Assembly.GetExecutingAssembly reports the assembly holding this method, so the result is
        /// the assembly that contains PresProject whoever the caller is.
        /// </summary>
        public Assembly GetAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }
    }


}
