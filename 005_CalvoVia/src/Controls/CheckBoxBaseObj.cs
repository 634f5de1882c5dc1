/*
 * Describes a check editor whose checked state lives in one serialized field, exposed through two
 * properties that read and write it alike and both announce a change named Checked.
 */
using ProtoBuf;
using CalvoVia.Appearance;


namespace  CalvoVia.Controls
{
    [ProtoContract]
    [ProtoInclude(719, typeof(RadioButtonBaseObj))]
    public class CheckBoxBaseObj : PresBaseObj
    {

        public CheckBoxBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.CheckEditor);
        }

        public CheckBoxBaseObj()
        {
        }


        [ProtoMember(1)]
        public bool ischeckedbase = new bool();

        public virtual bool Checked
        {
        get { return ischeckedbase; }
            set
            {
            ischeckedbase = value;
            OnPropertyChanged("Checked");
            }


        }

        public virtual bool isChecked
        {
            get { return ischeckedbase; }
            set
            {
                ischeckedbase = value;
                OnPropertyChanged("Checked");
            }


        }
    }
}
