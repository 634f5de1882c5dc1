using System.Collections.Generic;
using CalvoVia;
using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;
using CalvoVia.Controls.LanravanObjects;
using ProtoBuf;
using CalvoVia.AllPower;

namespace CalvoVia.Controls.TimeLine
{
    /// <summary>
    /// Grundklasse fÃ¼r TimeLines
    /// </summary>
    [ProtoContract]
    public class TimeLineBaseObj : LanravanObjBaseObj
    {
        /// <summary>
        /// Konstruktor mit ParameterÃ¼bergabe
        /// </summary>
        /// <param name="nameIn">Name</param>
        /// <param name="uidIn">Axis-Referenz</param>
        /// <param name="textIn">Text</param>
        /// <param name="xIn">x</param>
        /// <param name="yIn">y</param>
        /// <param name="widthIn">Breite</param>
        /// <param name="heightIn">HÃ¶he</param>
        public TimeLineBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.TimeLine);
        }

        /// <summary>
        /// Konstruktor ohne Parameter
        /// </summary>
        public TimeLineBaseObj()
        {
        }

         /// <summary>
         /// Tags 2 to 4 are unused here; TableParentName takes tag 5, so tags already written must
         /// keep their numbers.
         /// </summary>
         [ProtoMember(1)]
        public PresTimeLineDef TimeLineDef { get; set; }

        /// <summary>
        /// This is the table name for the parent table of the currently shown items of the timelineobject
        /// this must be set if an other object selects an item of this gantt object
        /// a link is then executed to the selected table from the timelineobject into the table of TableParentName
        /// So upon the link, a search of an item of the specified parentname is executed with the data 
        /// of the selected item of this object. if something is found everything is fine. if noting is found,
        /// all arrays are being looked up for the parent, if not found an empty parent name is set
        /// </summary>
        [ProtoMember(5)]
        public string TableParentName { get; set; }
    }

    /// <summary>
    /// Tags are numbered within this type, separate from AllPowerDef's tags.
    /// </summary>
    [ProtoContract]
    public class PresTimeLineDef : AllPowerDef
    {
        [ProtoMember(1)]
        public PresAppearance Appearance { get; set; }
        [ProtoMember(2)]
        public bool ShowTitle { get; set; }
        [ProtoMember(3)]
        public PresAppearance Title1Appearance { get; set; }
        [ProtoMember(4)]
        public ArgbColor BackGroundColor { get; set; }
        [ProtoMember(5)]
        public ArgbColor GradientBackGroundStartColor { get; set; }
        [ProtoMember(6)]
        public ArgbColor GradientBackGroundEndColor { get; set; }
        [ProtoMember(7)]
        public bool GradientBackground { get; set; }
        [ProtoMember(8)]
        public EGradientStyle GradientType { get; set; }
        [ProtoMember(9)]
        public PresAppearance EventTitleTopAppearance { get; set; }             // Nummer          des gewählten Events   oben
        [ProtoMember(10)]
        public PresAppearance EventDetailsBottomAppearance { get; set; }        // Text            des gewählten Events   unten
        [ProtoMember(11)]
        public PresAppearance EventDetailsTopAppearance { get; set; }           // Text            des gewählten Events   oben
        [ProtoMember(12)]
        public PresAppearance EventSpanBottomAppearance { get; set; }           // Zeitspanne      des gewählten Events   unten
        /// <summary>
        /// One appearance per date range shown along the line; may be null after deserialization
        /// because no constructor creates it.
        /// </summary>
        [ProtoMember(13)]
        public List<PresAppearance> DateTimeLineAppearances { get; set; }       // Zeitspanne         vom Start bis Ende  unten
           [ProtoMember(14)]
        public string Title1 { get; set; }
        
        /// <summary>
        /// linker und rechter steg
        /// </summary>
        [ProtoMember(15)]
        public ArgbColor InsideColor { get; set; }
        [ProtoMember(16)]
        public ArgbColor GradientInsideBackGroundStartColor { get; set; }
        [ProtoMember(17)]
        public ArgbColor GradientInsideBackGroundEndColor { get; set; }
        [ProtoMember(18)]
        public bool GradientInsideBackground { get; set; }
    }


}
