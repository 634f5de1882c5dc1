using CalvoVia;
using CalvoVia.Server;
using CalvoVia.Appearance;
using CalvoVia.Project;

using ProtoBuf;

namespace CalvoVia.Controls
{
    /// <summary>
    /// Grundtyp fÃ¼r RadioButtons 
    /// </summary>
    [ProtoContract]
    public class RadioButtonBaseObj : CheckBoxBaseObj
    {
        /// <summary>
        /// Konstruktor mit ParameterÃ¼bergabe
        /// </summary>
        /// <param name="nameIn">Name</param>
        /// <param name="uidIn">Axis-Uid</param>
        /// <param name="textIn">Text</param>
        /// <param name="xIn">x</param>
        /// <param name="yIn">y</param>
        /// <param name="widthIn">Breite</param>
        /// <param name="heightIn">HÃ¶he</param>
        public RadioButtonBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.RadioButton);
        }

        /// <summary>
        /// Konstruktor ohne Parameter
        /// </summary>
        public RadioButtonBaseObj()
            : base()
        {
        }

        /// <summary>
        /// Tag 1 here is separate from PresBaseObj's tag 1, because protobuf-net gives each type in
        /// the hierarchy its own field numbers.
        /// </summary>
        [ProtoMember(1)]
        public bool ischeckedbase;
        /// <summary>
        /// Checked-Status des Objekts
        /// </summary>
        public override bool Checked
        {
            get
            {
                return ischeckedbase;
            }
            set
            {
                ischeckedbase = value;
                OnPropertyChanged("Checked");
            }
        }
        /// <summary>
        /// Checked-Status des Objekts
        /// </summary>
        public override bool isChecked
        {
            get
            {
                return ischeckedbase;
            }
            set
            {
                ischeckedbase = value;
                OnPropertyChanged("Checked");
            }
        }
    }
}
