/*
 * Holds grid-related settings. HideColAction and HideColActions are protobuf contracts that
 * record, per column number, whether the column is shown, whether it is read-only, and its check
 * type. GridDef keeps print header and footer texts, a color print mode, and the dataset and table
 * definition it was built from. GridDef carries no ProtoContract, so none of its state is
 * serialized alongside the other two.
 */
using System.Collections.Generic;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using ProtoBuf;

namespace CalvoVia.Controls.Table
{
    [ProtoContract]
    public class HideColAction
    {
        /// <summary>
        /// Field tags identify each value on the wire, not property names or declaration order, so
        /// renumbering a tag makes previously stored data read back wrongly.
        /// </summary>
        [ProtoMember(1)]
        public int ColNr { get; set; }
        [ProtoMember(2)]
        public bool ShowCol { get; set; }
        [ProtoMember(3)]
        public bool ReadOnlyCol { get; set; }
        [ProtoMember(4)]
        public ECheckType CheckType { get; set; }
    }

    [ProtoContract]
    public class HideColActions
    {
        [ProtoMember(1)]
        public List<HideColAction> Actions { get; set; }

        public HideColActions()
        {
            // Starting with an empty list lets a freshly built instance be appended to without a
            // null check.
            Actions = new List<HideColAction>();
        }
    }
    public class GridDef
    {
        private readonly StarDataset stardataset;

        public SendData DataInputs { get; set; }

        public string PrintHeaderCenter { get; set; }
        public string PrintHeaderLeft { get; set; }
        public string PrintHeaderRight { get; set; }

        public string PrintFooterRight { get; set; }
        public string PrintFooterLeft { get; set; }
        public string PrintFooterCenter { get; set; }
        private PresTableDef tabedef;

        public enum EColorPrintMode
        {
            Color,
            GrayShade,
            Monochrome
        }

        public GridDef(StarDataset stardatasetIn, PresTableDef tabedefIn)
        {
            stardataset = stardatasetIn;
            tabedef = tabedefIn;
        }

        public EColorPrintMode ColorPrintMode { get; set; }
        
        /// <summary>
        /// A new list is built on every read, so changes to the returned list never reach GridDef.
        /// A null dataset or null Cols gives an empty list rather than null.
        /// </summary>
        public List<OldDataFormat> ColFormats
        {
            get
            {
                List<OldDataFormat> _ColFormats = new List<OldDataFormat>();
                if (stardataset != null && stardataset.Cols != null)
                {
                    
                    foreach (ColRowDefinition starcol in stardataset.Cols)
                    {
                        
                    }
                }
                return _ColFormats;
            }
        }

        public List<OldDataFormat> RowFormats
        {
            get
            {
                List<OldDataFormat> _RowFormats = new List<OldDataFormat>();
                if (stardataset != null && stardataset.Rows != null)
                {
                    foreach (ColRowDefinition starrow in stardataset.Rows)
                    {

                    }
                }
                return _RowFormats;
            }
        }
    }
}
