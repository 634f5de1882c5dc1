/*
 * Stores a calendar-combo control as an items-based object that adds one serialized date; the
 * empty constructor assigns nothing here, so the date stays at DateTime.MinValue until it is set
 * or read.
 */
using ProtoBuf;
using CalvoVia.Appearance;
using CalvoVia.Controls.ItemObjects;
using System;

namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class CalendarBaseObj : ItemsBasisObj
    {

        public CalendarBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.CalendarCombo);
        }

        public CalendarBaseObj()
        {
        }


        [ProtoMember(1)]
        public System.DateTime DateTime { get; set; }
    }
}
