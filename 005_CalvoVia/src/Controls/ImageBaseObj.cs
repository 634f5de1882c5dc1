/*
 * Describes a picture box: how the image is sized, the image bytes and their pixel dimensions, two
 * flags and standard symbol info, stored under tags 1 to 7.
 */
using ProtoBuf;



namespace  CalvoVia.Controls
{
    [ProtoContract]
    public class ImageBaseObj : PresBaseObj
    {

        /// <summary>
        /// Stored values run 0 to 7; the WinOnly names hold 1, 3 and 4, and their plain
        /// counterparts AutoSize, CenterImage and Zoom hold 5 to 7.
        /// </summary>
        public enum ESizeMode
        {
        Normal,
        CenterImageWinOnly,
        StretchImage,
        AutoSizeWinOnly,
        ZoomWinOnly,
        AutoSize = 5,
        CenterImage = 6,
        Zoom = 7
        }

        public ImageBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.PictureBox);
        }

        public ImageBaseObj()
        {
        }

        [ProtoMember(1)]
        public ESizeMode sizemodebase = new ESizeMode();
        public ESizeMode SizeMode
        {     
            get { return sizemodebase; }
            set
            {
            sizemodebase = value;
            }
        }

        [ProtoMember(2)]
        public byte[] Image { get; set; }

        [ProtoMember(3)]
        public int ImageWidth { get; set; }

        [ProtoMember(4)]
        public int ImageHeight { get; set; }

        [ProtoMember(5)]
        public bool StarightBitMap { get; set; }

        [ProtoMember(6)]
        public bool SavedInStarlight { get; set; }

        /// <summary>
        /// BackImage has no tag and is not serialized.
        /// </summary>
        public byte[] BackImage { get; set; }

        [ProtoMember(7)]
        public string StandardSymbolInfo { get; set; }

    }
}
