/*
 * Holds the settings and content of one presentation page as a protobuf-net contract, so each
 * member marked ProtoMember is written and read by its tag number. Builded, Changed,
 * ChangedForCollaboration, ChangedDuringSession and the two callbacks carry no tag and live only
 * in memory. Setting Changed or ChangedForCollaboration stores the value and then invokes the
 * matching callback. SetChanged is the shortcut that raises Changed and also marks
 * ChangedDuringSession.
 */
using System;
using System.Collections.Generic;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using System.Xml.Serialization;
using CalvoVia.Project;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class PresPageS
    {
        /// <summary>
        /// Tag numbers identify members in stored data, so the numbers on these private fields must
        /// stay unchanged and unused elsewhere in the class; the public UseGridInfo, GridInfo and
        /// DontUseLayoutObjects properties only forward to them.
        /// </summary>
        [ProtoMember(43)]
        private bool useGridInfo;
        [ProtoMember(44)]
        private GridInfo gridInfo;
        [ProtoMember(45)]
        private bool dontUseLayoutObjects;

        /// <summary>
        /// Serialized directly under tag 35 and exposed unchanged through MaxPdfPages; the
        /// initializer supplies 20 when nothing else assigns it.
        /// </summary>
        [ProtoMember(35)]
        public int maxpdfpages = 20;
        /// <summary>
        /// Backing value for PrintPdfZoomFactor, serialized under tag 29; because it is public it
        /// can be set to zero directly, which the property getter later turns into 100.
        /// </summary>
        [ProtoMember(29)]
        public double pdfzoomfactor = 100;

        /// <summary>
        /// A new page starts named Start, with an empty object list and a PDF zoom factor of 100.
        /// </summary>
        public PresPageS()
        {
            PageName = new PageName("Start");
            PageObjects = new List<PresBaseObj>();
            PrintPdfZoomFactor = 100;

        }

        [ProtoMember(1)]
        public bool MultithreadingOnPageObjects { get; set; }

        [ProtoMember(2)]
        public string PageUid { get; set; }
        [ProtoMember(3)]
        public string Comment { get; set; }
        [ProtoMember(4)]
        public PageName PageName { get; set; }
        /// <summary>
        /// standard=false
        /// </summary>
        public bool Builded { get; set; }
        [ProtoMember(6)]
        public PresAppearance Appearance { get; set; }

        /// <summary>
        /// Public untagged callback raised by every assignment to Changed, including one that
        /// assigns the same value again.
        /// </summary>
        public Action<bool> PageChanged;
        private bool changed;


        public Action<bool> PageChangedForCollaboration;
        private bool changedForCollaboration;

        [ProtoMember(7)]
        public EButtonPanel ButtonPanel { get; set; }
        [ProtoMember(8)]
        public int ButtonPanelTop { get; set; }
        [ProtoMember(9)]
        public int ButtonPanelLeft { get; set; }
        [ProtoMember(10)]
        public int ButtonPanelWidth { get; set; }
        [ProtoMember(11)]
        public int ButtonPanelHeight { get; set; }

        [ProtoMember(12)]
        public double ButtonPanelVerticalScaleFactor { get; set; }
        /// <summary>
        /// standard=false
        /// </summary>
        [ProtoMember(13)]
        public bool PrintLandscape { get; set; }
        [ProtoMember(14)]
        public int PageVersion { get; set; }

        [ProtoMember(15)]
        public bool PageActivatedNeedsFilledStarDatasets { get; set; }
        [ProtoMember(16)]
        public bool PreLoadOnStart { get; set; }
        [ProtoMember(17)]
        public List<PresBaseObj> PageObjects { get; set; }
        [ProtoMember(18)]
        public DateTime LastChanged { get; set; }
        [ProtoMember(19)]
        public string LastChangeByUser { get; set; }
        [ProtoMember(20)]
        public bool ExecuteVBScriptsEarly { get; set; }

        [ProtoMember(21)]
        public bool DeferPageActivatedAfterBuildObjects { get; set; }
        [ProtoMember(22)]
        public bool ExecuteActionsOnPageSynchron { get; set; }

        [ProtoMember(23)]
        public bool SeparateServerAndClientScript { get; set; }

        [ProtoMember(24)]
        public bool ObjectScriptsNeedFilledStarDatasetsOnPageInit { get; set; }

        [ProtoMember(25)]
        public int MultiPdfPageDelay { get; set; }

        [ProtoMember(26)]
        public PageScript PageScript { get; set; }
        [ProtoMember(27)]
        public List<DeveloperHistory> DeveloperHistories { get; set; }
        [ProtoMember(28)]
        public string DeveloperComment { get; set; }

        public bool UseGridInfo { get { return useGridInfo; } set { useGridInfo = value; } }
        public GridInfo GridInfo { get { return gridInfo; } set { gridInfo = value; } }

        [ProtoMember(30)]
        public bool DontDeferPageActivatedAfterBuildObjects { get; set; }

        [ProtoMember(31)]
        public bool SeparateServerAndClientScriptAfterObjects { get; set; }

        [ProtoMember(32)]
        public bool MarkedForAdd { get; set; }

        [ProtoMember(33)]
        public bool MarkedForDelete { get; set; }
        [ProtoMember(34)]
        public bool DontUseLayoutFormat { get; set; }

        public bool DontUseLayoutObjects { get { return dontUseLayoutObjects; } set { dontUseLayoutObjects = value; } }

        [ProtoMember(36)]
        public EPageShadow PageShadow { get; set; }
        [ProtoMember(37)]
        public bool ChangeCombosOnDrill { get; set; }

        [ProtoMember(38)]
        public bool PageIsInPrintedInPdfQueue { get; set; }
        /// <summary>
        /// The tag sits on the property rather than on maxServerActionsCalls, so serialization goes
        /// through the getter and setter; the field initializer supplies 30.
        /// </summary>
        [ProtoMember(46)]
        public int MaxServerActionsCalls { get { return maxServerActionsCalls; } set { maxServerActionsCalls = value; } }

        [ProtoMember(39)]
        public bool MarkedForUpdate { get; set; }
        [ProtoMember(40)]
        public bool ExecuteVBScriptsAtEnd { get; set; }
        [ProtoMember(41)]
        public string CommentPlainText { get; set; }

        [ProtoMember(42)]
        public PageScript PageScriptPlus { get; set; }


        [ProtoMember(50)]
        public bool DeactivateScript { get; set; }

        private int maxServerActionsCalls = 30;

        /// <summary>
        /// Treats any value within 0.001 of zero as unset and uses 100 instead: setting 0 or 0.0005
        /// stores 100 while 150 is stored as is, and if pdfzoomfactor holds 0 the getter writes 100
        /// back into the field before returning it.
        /// </summary>
        public double PrintPdfZoomFactor
        {
            get
            {
                if (Math.Abs(pdfzoomfactor - 0) < 0.001)
                    pdfzoomfactor = 100;
                return pdfzoomfactor;
            }
            set
            {
                if (Math.Abs(value - 0) < 0.001)
                    pdfzoomfactor = 100;
                else
                    pdfzoomfactor = value;
            }
        }

        public int MaxPdfPages
        {
            get
            {
                return maxpdfpages;
            }
            set
            {
                maxpdfpages=value;
            }
        }

        /// <summary>
        /// The setter stores first and then calls PageChanged with the stored value, so a handler
        /// that reads Changed sees the new state.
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
                if (PageChanged != null)
                {
                    PageChanged.Invoke(changed);
                }
            }
        }

        public bool ChangedForCollaboration
        {
            get
            {
                return changedForCollaboration;
            }
            set
            {
                changedForCollaboration = value;
                if (PageChangedForCollaboration != null)
                {
                    PageChangedForCollaboration.Invoke(changedForCollaboration);
                }
            }
        }

        public bool ChangedDuringSession { get; set; }
        /// <summary>
        /// Goes through the Changed setter, so PageChanged fires, then marks ChangedDuringSession;
        /// assigning Changed false later leaves ChangedDuringSession true, and
        /// ChangedForCollaboration is not touched.
        /// </summary>
        public void SetChanged()
        {
            Changed = true;
            ChangedDuringSession = true;
        }

        public enum EButtonPanel
        {
            None,
            WrapPanel,
            HyperPanel
        }

        /// <summary>
        /// Hidden and Visible3D are pinned to 3 and 4, the same numbers the sequence would give;
        /// these integers are what protobuf writes, so reordering members would change what stored
        /// pages mean.
        /// </summary>
        public enum EPageShadow
        {
            DefaultShadow,
            AlwaysShadow,
            NeverShadow,
            Hidden = 3,
            Visible3D = 4
        }

    }

}
