/*
 * Holds a button's serialized settings: style, image type, panel color, hot-tracking, selected and
 * pressed appearances, a flag for whether hot-tracking applies, and a group id. Both constructors
 * mark the object as a button, the empty one directly, so instances built during deserialization
 * keep that type as well.
 */
using ProtoBuf;
using CalvoVia.Appearance;
using CalvoVia.Project;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class ButtonBaseObj : PresBaseObj
    {

        /// <summary>
        /// Stored as the numbers 0 to 5; Button and flat only restate the values the implicit
        /// sequence would give them.
        /// </summary>
        public enum buttonStyles
        {
        Default,
        CustomFormat,
        OfficeXP,
        WindowsXP,
        Button = 4,
        flat = 5
        }

        public ButtonBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.Button);
        }

        public ButtonBaseObj()
        {
            ObjectType = PresBaseObj.EObjectType.Button;
        }


        [ProtoMember(1)]
        public buttonStyles ButtonStyle { get; set; }

        [ProtoMember(2)]
        public CalvoVia.Project.EImageType ImageType { get; set; }

        [ProtoMember(3)]
        public ArgbColor ButtonPanelColor { get; set; }

        [ProtoMember(4)]
        public PresAppearance HottrackingAppearance { get; set; }

        [ProtoMember(5)]
        public bool HasHottrackingAppearance { get; set; }

        [ProtoMember(6)]
        public PresAppearance SelectedAppearance { get; set; }

        [ProtoMember(7)]
        public PresAppearance PressedAppearance { get; set; }

        [ProtoMember(8)]
        public string GroupID { get; set; }


    }
}
