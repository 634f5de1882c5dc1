/*
 * Web browser presentation object that adds an HTML mode, a start page, a URL and three string
 * fields to PresBaseObj, each as its own protobuf member. PresBaseObj registers it under subtype
 * tag 508, so member numbers 1 to 6 here do not collide with the base numbering. The parameterized
 * constructor tags the object as WebBrowser through Construct; the parameterless one only runs the
 * base defaults.
 */
using CalvoVia;
using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;


using ProtoBuf;

namespace CalvoVia.Controls
    {
    /// <summary>
    /// Grundklasse fÃ¼r die WebBrowser-Controls
    /// </summary>
    [ProtoContract]
    public class WebBrowserBaseObj : PresBaseObj
        {
        /// <summary>
        /// Stored by numeric value, so reordering members changes how saved objects load.
        /// </summary>
        public enum ELanravanHtmlType
            {
            Default,
            WebEdition,
            Starlight
            }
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
        public WebBrowserBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
            {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.WebBrowser);
            }

        /// <summary>
        /// Konstruktor ohne Parameter
        /// </summary>
        public WebBrowserBaseObj()
            {
            }

        [ProtoMember(1)]
        public ELanravanHtmlType LanravanHtmlType { get; set; }
        [ProtoMember(2)]
        public string StartPage { get; set; }

        [ProtoMember(3)]
        public string Year { get; set; }

        [ProtoMember(4)]
        public string Period { get; set; }


        [ProtoMember(5)]
        public string Dataset { get; set; }
        [ProtoMember(6)]
        public string URL { get; set; }

        }
    }
