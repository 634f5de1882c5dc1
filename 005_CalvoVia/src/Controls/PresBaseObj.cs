using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalvoVia.Controls.Annotations;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia;
using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;
using CalvoVia.Controls.Tacho;
using CalvoVia.Controls.TimeLine;
using CalvoVia.MetaInfos;

using ProtoBuf;
using System.Linq;
namespace CalvoVia.Controls
{
    /// <summary>
    /// Grundklasse für die Darstellung Aller Objekte dem Betrachter
    /// </summary>
    [ProtoContract]
    [ProtoInclude(506, typeof(TextBoxBaseObj))]
    [ProtoInclude(507, typeof(RichTextBoxBaseObj))]
    [ProtoInclude(508, typeof(WebBrowserBaseObj))]
    [ProtoInclude(510, typeof(MenuBaseObj))]
    [ProtoInclude(511, typeof(LabelBaseObj))]
    [ProtoInclude(512, typeof(ImageBaseObj))]
    [ProtoInclude(514, typeof(ExplorerBaseObj))]
    [ProtoInclude(517, typeof(ButtonBaseObj))]
    [ProtoInclude(527, typeof(ItemsBasisObj))]
    [ProtoInclude(518, typeof(CheckBoxBaseObj))]
    [ProtoInclude(524, typeof(DiagramBaseObj))]
    [ProtoInclude(526, typeof(LanravanObjBaseObj))]
    [ProtoInclude(530, typeof(ThermometerBaseObj))]
    [ProtoInclude(531, typeof(TreeMapBaseObj))]
    [ProtoInclude(532, typeof(AnnotationBaseObj))]
    [ProtoInclude(537, typeof(ShapeBaseObj))]
    [ProtoInclude(538, typeof(ToggleBaseObj))]
    [ProtoInclude(539, typeof(DataFieldBaseObj))]
    [ProtoInclude(540, typeof(GroupBoxBaseObj))]
    public class PresBaseObj : INotifyPropertyChanged
    {
        #region INIT
        /// <summary>
        /// The parameterless constructor is what protobuf-net and the subclasses use; it starts
        /// Actions empty and both scrollbars on Auto.
        /// </summary>
        public PresBaseObj()
        {
            Actions = new List<ServerAction>();
            HorizontalScrollBarVisibility = EScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = EScrollBarVisibility.Auto;
        }

        /// <summary>
        /// This constructor skips the parameterless one's defaults, so the scrollbars start at
        /// Disabled (the enum's zero value) unless set later; Construct still creates Actions.
        /// </summary>
        public PresBaseObj(string nameIn, string Uidin, string textIn, int xIn, int yIn, int widthIn, int heightIn, EObjectType objectTypeIn)
        {
            Construct(nameIn, Uidin, textIn, xIn, yIn, widthIn, heightIn, objectTypeIn);
        }
        #endregion

        #region DEFINITIONS
        /// <summary>
        /// anzeigemodus
        /// </summary>
        public enum EDockStyle
        {
            None,
            Top,
            Bottom,
            Left,
            Right,
            Full
        }
        /// <summary>
        /// Objekt typ(nÃ¤here beschreibung der uid
        /// </summary>
        public enum EObjectType
        {
            None,
            Other,
            LanravanBaseObj,
            LanravanTable,
            LanravanGraph,
            LanravanTacho,
            LanravanMap,
            LanravanSinglefield,
            Label,
            PictureBox,
            Combo,
            InfragCombo,
            ComboTree,
            Tree,
            Listbox,
            TextBox,
            TextEditor,
            RichTextBox,
            CheckedListbox,
            CheckEditor,
            RadioButton,
            CalendarCombo,
            Button,
            Groupbox,
            LanravanObject,
            WebBrowser,
            ExplorerBar,
            LanravanTrackBar,
            Table,
            Map,
            Tacho,
            Graphic,
            ExcelBook,
            OfficeDSO,
            Menu,
            Diagram,
            Thermometer,
            Slider,
            RangeSlider,
            TreeMap,
            AnnotationArrow,
            AnnotationBubble,
            TimeLine,
            Gantt,
            BulletGraph,
            SparkLine,
            StarMultiDoc,
            File,
            Image,
            FileLocal,
            Shape,
            Toggle,
            DataField,
            AGGGraphObj = 53,
            AGGMapView = 54,
            AGGTableObj = 55,
            AGGTachoObj = 56,
            ALLPOWER = 57,
            ArcDiagram = 58,
            Area = 59,
            BUBBLE = 60,
            BULLETGRAPH = BulletGraph,
            BatteryView = 61,
            BoundDropDownList = 62,
            Buttons = 63,
            CUBE = 64,
            CalendarViewer = CalendarCombo,
            Chart = Graphic,
            CheckBox = 67,
            CheckedListBox = CheckedListbox,
            Clock = 68,
            ComboBox = 69,
            ComboBoxMul = ComboTree,
            Connector = 71,
            CubeNavigator = 72,
            D2PortalButton = 73,
            DatabaseLookupBox = 74,
            Datamining = 75,
            DateButton = 76,
            DependencyWheel = 77,
            Descriptive = 78,
            EditableLabel = 79,
            ExceedGraphic = 80,
            ExceedMap = 81,
            ExceedTable = 82,
            ExceedTacho = 83,
            Excel = 84,
            FILE = File,
            FormArea = 85,
            GANTTCHART = 86,
            GenericHotSpot = 87,
            GenericPortalLink = 88,
            GpsInfo = 89,
            Gradient = 90,
            Graph = Graphic,
            GraphObj = Graphic,
            GraphWorks = 93,
            Group = 94,
            GroupBox = Groupbox,
            HistView = 95,
            IMAGE = Image,
            ImageBox = PictureBox,
            InfraredReceiver = 97,
            LablesWithComboBox = 98,
            LanravanReportObj = 99,
            Layout = 100,
            ListBox = Listbox,
            ListComboBox = ComboTree,
            LogWindow = 102,
            MAP = Map,
            MAPCHART = 103,
            MULTIDOCOBJECT = 104,
            MagicWidgetArea = 105,
            MapView = Map,
            MatrixGrid = 107,
            MediaPlayer = 108,
            MenuAdapter = 109,
            MonthCalendar = CalendarCombo,
            NavigationLabel = 111,
            NotBoundDropDownList = 112,
            ObjCut = 113,
            ObjDBList = 114,
            ObjDBText = 115,
            ObjEllipse = 116,
            ObjForm = 117,
            ObjFrame = 118,
            ObjGWDraw = 119,
            ObjInputField = 120,
            ObjLabel = 121,
            ObjLine = 122,
            ObjObject = 123,
            ObjPList = 124,
            ObjPagingGrid = 125,
            ObjPath = 126,
            ObjPipe = 127,
            ObjPolyline = 128,
            ObjRect = 129,
            ObjRectangle = 130,
            ObjSelect = 131,
            ObjSlider = 132,
            ObjSpline = 133,
            ObjSymbol = 134,
            ObjTable = 135,
            ObjText = 136,
            ObjToggleButton = 137,
            ObjUnknown = 138,
            Olap = 139,
            OlapTable = 140,
            OpenSheet = 141,
            PIVOT = 142,
            Pivot = PIVOT,
            PublicGraphDoc = Graphic,
            PublicLanravanTachoDoc = Tacho,
            PublicMapDoc = Map,
            PublicTableDoc = Table,
            RadioButtonList = 147,
            RangeSlicer = 148,
            RecordAnalysis = 149,
            Report = 150,
            ReportTableObject = 151,
            SPARKLINE = SparkLine,
            STARDOCOBJECT = 152,
            STARMULTI = 153,
            Scorecard = 154,
            ShapeBaseObjEnum = Shape,
            ShapeObject = 156,
            SlicerHierarchy = 157,
            SliderResourceList = 158,
            StarButtonObject = 159,
            SunburstChart = 160,
            SyncFusionSample = 161,
            TABLE = Table,
            TACHO = Tacho,
            TIMELINE = TimeLine,
            TableFormulas = 162,
            TableObj = Table,
            TableWorks = 164,
            TachoObject = Tacho,
            TextList = 166,
            TextionAIButton = 167,
            TextionButton = 168,
            TextionContentControlExportButton = 169,
            TextionDatabaseButton = 170,
            TextionEditButton = 171,
            TextionExportButton = 172,
            TextionGrammarCheckButton = 173,
            TextionHyperlink = 174,
            TextionImportButton = 175,
            TextionLaTeXButton = 176,
            TextionMailButton = 177,
            TextionMenu = Menu,
            TextionPDFButton = 179,
            TextionPrintButton = 180,
            TextionWebBrowser = WebBrowser,
            TheGraphic = Graphic,
            TheMap = Map,
            TheTable = Table,
            TheTacho = Tacho,
            ThemeRiver = 186,
            Timer = 187,
            Title = 188,
            ToggleBaseObjEnum = Toggle,
            ToggleButton = 190,
            TreeView = Tree,
            UnBoundChart = 192,
            WebPage = 193,
            Webcam = 194,
            XLREPORT = 195,
            EGraph = 196,
            EMap = 197,
            ESlideshow = 198,
            ETable = 199,
            GraphAdHoc = 200,
            MapAdHoc = 201,
            Maps = 202,
            StarLightMulti = 203,
            StarTable = 204,
            TableAdHoc = 205,
            TachoAdHoc = 206,
            XlReport = XLREPORT,
            eColRowDefDesig = 207,
            eFilter = 208,
            eSelAssDesig = 209,
            Dim = 210,
            GraphArea = Graphic,
            TableArea = Table,
            MapArea = Map,
            TachoArea = Tacho,
            StarMenu = Menu,
            MenuButton = 225,
            PresValueList = 226,
            StarDataCell = 227,
            GraphDesigner = 228,
            MapDesigner = 229,
            Textbox = TextBox,
            RichTextbox = RichTextBox,
            Field = 300,
            RadiButton = 301,
            Calendar = 302,
            Browser = 303,
            LanravanToggle = 304,
            Grid = 305,
            WPFImage = 306,
            Local = 307,
            PDF = 308,
            LanravanPullerButton = 309,
            All = 310,
            SingleValue = 311,
            ListMiltipleValues = 312,
            MultipleValues = 313,
            LanravanMixedWrapper = 314,
            CodeEditor = 315,
            TreeCombo = 316,
            TMetButton = 317,
            TMetCalendar = 318,
            TMetCheckBox = 319,
            TMetCheckedListBox = 320,
            TMetComboBox = 321,
            TMetComboTree = 322,
            TMetDataField = 323,
            TMetLabel = 324,
            TMetListbox = 325,
            TMetMenu = 326,
            TMetPictureBox = 327,
            TMetRadioButton = 328,
            TMetRichTextBox = 329,
            TMetShape = 330,
            TMetTextBox = 331,
            TMetToggleButton = 332,
            TMetTree = 333,
            TMetWebBrowser = 334
        }
        /// <summary>
        /// Describes the scrollbarmode
        /// </summary>
        public enum EScrollBarVisibility
        {
            Disabled,
            Auto,
            Hidden,
            Visible
        }
        #endregion

        #region EXTERN ATTRIBUTES

        #region XML/JSON
        /// <summary>
        /// The five *base fields carry the protobuf tags; the Left, Top, Width, Height, Visible and
        /// Enabled wrappers have none, so only these fields go over the wire.
        /// </summary>
        [ProtoMember(1)] //bool
        public bool disabledbase;

        /// <summary>
        /// Stored inverted so that the default false means visible; Visible returns its negation.
        /// </summary>
        [ProtoMember(2)]//bool
        public bool hiddenbase;

        [ProtoMember(21)]//int
        public int heightbase;

        [ProtoMember(18)]//int
        public int leftbase;

        [ProtoMember(12)]//string
        public string textbase;

        [ProtoMember(19)]//int
        public int topbase;

        [ProtoMember(20)]//int 
        public int widthbase;

        /// <summary>
        /// Name des Objekts im Axis-Netz
        /// </summary>
        [ProtoMember(11)] //string
        public string Name { get; set; }

        /// <summary>
        /// Setting Text also runs the LanguageText setter, so the caption for the current language
        /// is kept in step with the plain text.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return textbase;
            }
            set
            {
                // An equal value is ignored, so Captions and change notification stay untouched.
                if (textbase != value)
                {
                    textbase = value;
                    LanguageText = value;
                    // Raises "LanguageText" rather than "Text", so bindings on Text get no
                    // notification from this setter.
                    OnPropertyChanged("LanguageText");
                }
            }
        }

        /// <summary>
        /// Anzeigemodus
        /// </summary>
        [ProtoMember(9)]
        public bool FlatMode { get; set; }

        /// <summary>
        /// Tooltip
        /// </summary>
        [ProtoMember(17)]
        public string ToolTip { get; set; }

        /// <summary>
        /// Left coordinate of the object
        /// </summary>
        public int Left
        {
            get { return leftbase; }
            set
            {
                leftbase = value;
                OnPropertyChanged("Left");
            }
        }

        public int Top
        {
            get { return topbase; }
            set
            {
                topbase = value;
                OnPropertyChanged("Top");
            }
        }

        public int Width
        {
            get
            {
                return widthbase;
            }
            set
            {
                widthbase = value;
                OnPropertyChanged("Width");
            }
        }

        public int Height
        {
            get { return heightbase; }
            set
            {
                heightbase = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Z Index of the object
        /// </summary>
        [ProtoMember(24)]
        public int ZIndex { get; set; }

        /// <summary>
        /// Default appearance of this presentation object
        /// This is the place where it gets its default appearance from
        /// If no appearance is specified it gets the 'stdappearance' from the specified 
        /// appkeys['stdappkey']
        /// </summary>
        [ProtoMember(26)]
        public PresAppearance PresAppearance { get; set; }

        /// <summary>
        /// Name des appearanceobjects
        /// </summary>
        [ProtoMember(28)]
        public string PresAppearanceKey { get; set; }

        /// <summary>
        /// Name of the appearancoe
        /// </summary>
        [ProtoMember(29)]
        public string HottrackAppearanceAppKey { get; set; }

        /// <summary>
        /// Name of the current layout
        /// </summary>
        [ProtoMember(30)]
        public string LayoutUid { get; set; }

        /// <summary>
        /// Determines whether this object belongs to the layout or is a normal object
        /// </summary>
        [ProtoMember(43)]
        public bool isLayoutObject { get; set; }

        /// <summary>
        /// Name of the object(internal reference)
        /// </summary>
        [ProtoMember(3)]
        public string Uid { get; set; }

        /// <summary>
        /// Displaymode of the object
        /// </summary>
        [ProtoMember(8)]
        public EDockStyle DockStyle { get; set; }

        /// <summary>
        /// Action that is launching after a control event from this object
        /// </summary>
        public ServerAction ActServerAction { get; set; }

        /// <summary>
        /// avoids building presentation, when updated from data obj
        /// </summary>
        [ProtoMember(6)]
        public bool BlockBuild { get; set; }

        /// <summary>
        /// Art des Objekts
        /// </summary>
        [ProtoMember(10)]
        public EObjectType ObjectType { get; set; }

        /// <summary>
        /// Languagetext
        /// Should be used for all texts in a custom report
        /// </summary>
        public string LanguageText
        {
            // Falls back to Text and overwrites textbase with the chosen caption, so reading this
            // property can change Text.
            get
            {
                string text = Text;
                int languageIndex = ProjectGloableSettings.LanguageIndex;

                // With MaxLanguageIndex 0, language 0 always uses Text; language n uses
                // Captions[n+1], e.g. language 1 reads Captions[2].
                if (ProjectGloableSettings.MaxLanguageIndex == 0)
                {
                    if (languageIndex > 0)
                    {
                        if (Captions != null)
                        {
                            // Needs languageIndex + 1 < Captions.Length; a shorter array or an
                            // empty entry falls back to Text.
                            if (languageIndex + 1 < Captions.Length)
                            {
                                int captionIndex = languageIndex + 1;
                                if (!string.IsNullOrEmpty(Captions[captionIndex]))
                                {
                                    text = Captions[captionIndex];
                                    textbase = text;
                                }
                            }
                        }
                    }


                }
                else
                {
                    if (languageIndex >= 0 && languageIndex <= ProjectGloableSettings.MaxLanguageIndex)
                    {
                        if (Captions != null)
                        {
                            if (languageIndex + 1 < Captions.Length)
                            {
                                // Language 0 maps to slot 0 and language n to slot n+1, so slot 1
                                // is never read; e.g. language 2 reads Captions[3].
                                int captionIndex = languageIndex > 0 ? languageIndex + 1 : 0;
                                if (!string.IsNullOrEmpty(Captions[captionIndex]))
                                {
                                    text = Captions[captionIndex];
                                    textbase = text;
                                }
                            }
                        }
                    }
                }
                return text;
            }
            set
            {
                // Text is always updated, but Captions only change when MaxLanguageIndex is above
                // 0 and the index is in range.
                textbase = value;
                int languageIndex = ProjectGloableSettings.LanguageIndex;
                if (ProjectGloableSettings.MaxLanguageIndex > 0)
                {
                    if (languageIndex >= 0 && languageIndex <= ProjectGloableSettings.MaxLanguageIndex)
                    {

                        int captionIndex = languageIndex > 0 ? languageIndex + 1 : 0;
                        // Grows Captions to MaxLanguageIndex + 2 slots, e.g. 4 for a maximum of 2,
                        // enough for the highest slot n+1; existing entries are copied and gaps
                        // become "".
                        if (Captions == null || captionIndex >= Captions.Length)
                        {
                            string[] textArray = new string[ProjectGloableSettings.MaxLanguageIndex + 2];
                            if (Captions != null)
                            {
                                Captions.CopyTo(textArray, 0);
                            }
                            for (int i = 0; i < textArray.Length; i++)
                            {
                                if (textArray[i] == null)
                                {
                                    textArray[i] = "";
                                }
                            }
                            Captions = textArray;
                        }
                        Captions[captionIndex] = value;
                    }
                }
            }
        }

        /// <summary>
        /// LanguageText ohne CRLF
        /// Zeilenvorschube erfolgen über LF
        /// </summary>
        public string LanguageTextSingleLinefeed
        {
            get
            {
                // Turns CRLF pairs into single LF; a lone CR is kept.
                return LanguageText.Replace("\r\n", "\n");
            }
        }

        /// <summary>
        /// Language Captions
        /// </summary>
        [ProtoMember(13)]
        public string[] Captions { get; set; }
        /// <summary>
        /// Page - Can be used for stacked charts
        /// </summary>
        [ProtoMember(14)]
        public string PageName { get; set; }

        /// <summary>
        /// Printability - determine if this object should be printed
        /// </summary>
        [ProtoMember(15)]
        public bool Printable
        {
            get { return printable; }
            set
            {
                printable = value;
                OnPropertyChanged("Printable");
            }
        }

        [ProtoMember(16)]
        public bool AnimateAfterActivation { get; set; }


        /// <summary>
        /// Visibility of the object
        /// </summary>
        public virtual bool Visible
        {
            // Setting Visible raises the notification and then calls the delegate from
            // SetVisibleDelegate, if one is set.
            get { return !hiddenbase; }
            set
            {
                hiddenbase = !value;
                OnPropertyChanged("Visible");
                if (visibledelegate != null)
                {
                    visibledelegate(value);
                }
            }
        }

        /// <summary>
        /// Determines whether the object is enabled or disabled for useractions
        /// </summary>
        public virtual bool Enabled
        {
            // Stored inverted in disabledbase, so the default false means enabled.
            get { return !disabledbase; }
            set
            {
                disabledbase = !value;
                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Determines whether the object is visible when the link status is ready
        /// </summary>
        [ProtoMember(22)]
        public bool VisibleOnReadyStatus { get; set; }

        /// <summary>
        /// Determines whether the object is visible when the link status is busy
        /// </summary>
        [ProtoMember(23)]
        public bool VisibleOnBusyStatus { get; set; }

        /// <summary>
        /// Eventhandlers
        /// </summary>
        [ProtoMember(25)]
        public List<ServerAction> Actions { get; set; }

        /// <summary>
        /// Pagevisibilities
        /// </summary>
        [ProtoMember(27)]
        public List<ObjectPageVisibility> ObjectPageVisibilitys { get; set; }

        [ProtoMember(35)]
        public bool HideOnIPhone { get; set; }
        [ProtoMember(36)]
        public bool HideOnIPad { get; set; }
        [ProtoMember(37)]
        public bool HideOnWp7 { get; set; }

        /// <summary>
        /// Determines whether the objectevents should be executed on the initial selection
        /// </summary>
        [ProtoMember(58)]
        public bool EventsOnInitialSelection { get; set; }

        /// <summary>
        /// Psuedobjektet for GridMenus
        /// </summary>
        [ProtoMember(31)]
        public string MenuChild { get; set; }

        /// <summary>
        /// Scrollbormode for this object
        /// </summary>
        [ProtoMember(32)]
        public EScrollBarVisibility HorizontalScrollBarVisibility { get; set; }

        [ProtoMember(33)]
        public EScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        /// <summary>
        /// this definition makes this object linkable to other.
        /// should be a local object
        /// </summary>
        [ProtoMember(34)]
        public string SyncBaseValue { get; set; }


        /// <summary>
        /// Changes the width when selecting this object
        /// </summary>
        [ProtoMember(38)]
        public int WidthChange { get; set; }


        /// <summary>
        /// Changes the height when selecting this object
        /// </summary>
        [ProtoMember(39)]
        public int HeightChange { get; set; }


        /// <summary>
        /// Changes the top position when selecting this object
        /// </summary>
        [ProtoMember(40)]
        public int TopChange { get; set; }

        [ProtoMember(41)]
        public bool HideOnSilverLight { get; set; }


        /// <summary>
        /// Changes the left position when selecting this object
        /// </summary>
        [ProtoMember(42)]
        public int LeftChange { get; set; }

        /// <summary>
        /// Determines if this mikobj is part of a group of multiple mikobjs
        /// </summary>
        [ProtoMember(59)]
        public int MultipleLanravanObjIndex { get; set; }

        #region StarWeb Internals
        /// <summary>
        /// Tag 60 sits on this property; BackColor is the notifying wrapper over the same value.
        /// </summary>
        [ProtoMember(60)]
        public ArgbColor backcolorbase { get; set; }
        /// <summary>
        /// public property for backcolore
        /// </summary>
        public ArgbColor BackColor
        {
            get { return backcolorbase; }
            set
            {
                backcolorbase = value;
                OnPropertyChanged("BackColor");
            }
        }

        [ProtoMember(61)]
        public ArgbColor ForeColor { get; set; }


        /// <summary>
        /// Determines whether the server actions should be executed when the object is activated
        /// </summary>
        [ProtoMember(62)]
        public bool BlockExecuteEventsOnActivate { get; set; }
        /// <summary>
        /// Inverse view of BlockExecuteEventsOnActivate, so the default false means events run on
        /// activation.
        /// </summary>
        public bool ExecuteEventsOnActivate { get { return !BlockExecuteEventsOnActivate; } set { BlockExecuteEventsOnActivate = !value; } }


        /// <summary>
        /// Commentary
        /// </summary>
        [ProtoMember(63)]
        public string Comment { get; set; }

        /// <summary>
        /// Developer specific commentary
        /// </summary>
        [ProtoMember(64)]
        public string DeveloperComment { get; set; }

        /// <summary>
        /// Determines if a object should be visible or not
        /// </summary>
        [ProtoMember(65)]
        public bool HasPositiveObjectVisibilityPermissions { get; set; }

        /// <summary>
        /// Determines if this object should be enabled or not
        /// </summary>
        [ProtoMember(66)]
        public bool HasPositiveObjectEnabledPermissions { get; set; }


        /// <summary>
        /// List of usergroups for the visibility assignment
        /// </summary>
        [ProtoMember(67)]
        public List<string> VisibilityUserGroups { get; set; }

        /// <summary>
        /// List of usergroups for the disability assignment
        /// </summary>
        [ProtoMember(68)]
        public List<string> EnabledUserGroups { get; set; }

        /// <summary>
        /// PreSelection Text for drop downs for example
        /// </summary>
        [ProtoMember(69)]
        public string PreSelectionText { get; set; }


        /// <summary>
        /// GlobalAction that will be executed directly on the client
        /// </summary>
        [ProtoMember(70)]
        public string ClientActionId { get; set; }
        /// <summary>
        /// Determines in which RadioButtonGroup this object should be
        /// </summary>
        [ProtoMember(71)]
        public string RadioButtonGroupId { get; set; }

        [ProtoMember(72)]
        public bool Checked { get; set; }


        /// <summary>
        /// Determines if the visibility for certain pages are restricted
        /// </summary>
        [ProtoMember(73)]
        public bool HasNegativePageVisibilityPermissions { get; set; }


        /// <summary>
        /// Determines if the disability for certain groups are restricted
        /// </summary>
        [ProtoMember(74)]
        public bool HasNegativeGroupDisablingPermissions { get; set; }

        /// <summary>
        /// Determines if the disability for certain pages are restricted
        /// </summary>
        [ProtoMember(75)]
        public bool HasNegativePageDisablingPermissions { get; set; }


        /// <summary>
        /// Determines if the object should be printable if visibility=false
        ///</summary>
        [ProtoMember(76)]
        public bool PrintableIfHidden { get; set; }

        /// <summary>
        /// Gridinfo for GridObjects
        /// </summary>
        [ProtoMember(77)]
        public StarObjGridInfo GridInfo { get; set; }

        /// <summary>
        /// Drehwinkel
        /// </summary>
        [ProtoMember(78)]
        public int RotationAngle { get; set; }

        /// <summary>
        /// This can be used to export data of an observer
        /// </summary>
        [ProtoMember(79)]
        public bool WithData { get; set; }

        [ProtoMember(80)]
        public StarDataCell StarDataCell { get; set; }

        #endregion
        #endregion

        #region INTERN ATTRIBUTES
        /// <summary>
        /// The properties below have no ProtoMember, so they are not serialized and keep defaults
        /// after deserialization.
        /// </summary>
        public bool PreSelectionExecuted { get; set; }
        public int Index { get; set; }
        #endregion

        #region HELP ATTRIBUTES

        /// <summary>
        /// Schonmal gebaut? Nicht doppelt bauen lassen
        /// </summary>
        public bool Builded { get; set; }

        public bool Inited { get; set; }

        #endregion

        #endregion

        #region FUNCTIONS
        public event PropertyChangedEventHandler PropertyChanged;

        public void SetSelectedItem(string item, int index, string dummy) { 
        }
        
        /// <summary>
        /// Returns null when Name is not set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// This killes the pagename thingie
        /// </summary>
        /// <param name="pagename"></param>
        /// <returns></returns>
        public string ObjectUid(string pagename)
        {
            // Returns the part of Uid before the first ':'; the pagename argument is not used.
            // Throws if Uid is null.
            return Uid.Split(':')[0];
        }


        /// <summary>
        /// Wenn keine eigenen KonstruktorParameter Ã¼bergeben werden, wird diese funktion aufgerufen
        /// </summary>
        /// <param name="nameIn">Name</param>
        /// <param name="UidIn">Axis-Referenz</param>
        /// <param name="textIn">Caption</param>
        /// <param name="xIn">LeftCoordinate</param>
        /// <param name="yIn">TopCoordinate</param>
        /// <param name="widthIn">Width</param>
        /// <param name="heightIn">Height</param>
        /// <param name="objectTypeIn">Objecttype</param>
        public void Construct(string nameIn, string UidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn, EObjectType objectTypeIn)
        {
            // Text is set after Name and goes through its setter, so Captions are filled for the
            // current language. Actions always gets a new list, dropping any earlier one.
            Name = nameIn;
            Uid = UidIn;
            Text = textIn;
            Left = xIn;
            Top = yIn;
            Width = widthIn;
            Height = heightIn;
            ObjectType = objectTypeIn;
            Actions = new List<ServerAction>();
        }

        /// <summary>
        /// Property-Changed-Event wird gefeuert
        /// </summary>
        /// <param name="propertyName">siehe oben</param>
        public void OnPropertyChanged(string propertyName)
        {
            // Modified is set even with no subscribers; the handler is copied first so an
            // unsubscribe in between cannot cause a null call.
            var handler = PropertyChanged;
            Modified = true;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool Modified { get; set; }
        private string guid;
        private bool printable;
        private VisibleDelegate visibledelegate;
        public string AAGuid
        {
            get
            {
                // Created lazily once per instance and not serialized, so each deserialized copy
                // gets its own value.
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }

        public VisibleDelegate VisDelegate
        {
            get { return visibledelegate; }
        }
        public delegate void VisibleDelegate(bool visible);

        public void SetVisibleDelegate(VisibleDelegate visibledelegateIn)
        {
            visibledelegate = visibledelegateIn;
        }


        #endregion

    }
}
