/*
 * Defines the multi-document control object, a LanravanObjBaseObj subclass whose one stored
 * member, MultiDocDef, goes into protobuf-net's binary format under tag 1. The parameter
 * constructor passes name, uid, text, position and size to the inherited Construct with the object
 * type StarMultiDoc.
 */
using System;

using CalvoVia.AllPower;
using CalvoVia.Appearance;

using ProtoBuf;
using CalvoVia.Controls.MultiDoc;
using System.Xml.Serialization;
using System.Xml.Schema;
using CalvoVia.Controls.LanravanObjects;

namespace CalvoVia.Controls.MultiDoc
{
    [ProtoContract]
    public class MultiDocBaseObj : LanravanObjBaseObj
    {
        #region CONSTRUCTORS

        public MultiDocBaseObj(String nameIn, String uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            this.Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.StarMultiDoc);
        }

        /// <summary>
        /// Parameterless constructor that sets nothing, so MultiDocDef is null until assigned.
        /// </summary>
        public MultiDocBaseObj()
        {
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES
        [ProtoMember(1)]
        public PresMultiDocDef MultiDocDef { get; set; }

        #endregion PROPERTIES
    }
}
