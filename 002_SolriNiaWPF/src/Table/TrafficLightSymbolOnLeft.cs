/*
 * Cell content with an image decoded from bytes next to a text, plus a settable brush for the
 * text. ToString returns the text.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Table
{
    public class TrafficLightSymbolOnLeft
    {
        private string cellValue;
        private BitmapImage cellValueImage;
        private Brush valueForeColor;

        public Brush ValueForeColor { get { return this.valueForeColor; } set { this.valueForeColor = value; } }
        public string CellValue { get { return this.cellValue; } }
        public BitmapImage CellValueImage { get { return this.cellValueImage; } }
        public string CellValue4Copy{ get; private set; }

        /// <summary>
        /// The copy text always equals the shown text; _foreColor is stored as given.
        /// </summary>
        public TrafficLightSymbolOnLeft(byte[] lcByteArray, string lcText, Brush _foreColor)
        {
            this.cellValueImage = LoadImage(lcByteArray);
            this.CellValue4Copy = this.cellValue = lcText;
            this.valueForeColor = _foreColor;
        }

        /// <summary>
        /// Null or empty bytes give a null image. OnLoad caching decodes the bytes fully during
        /// EndInit, so disposing the stream afterwards leaves the image intact. The frozen bitmap
        /// cannot be changed later.
        /// </summary>
        private static BitmapImage LoadImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0) return null;
            var image = new BitmapImage();
            using (var mem = new System.IO.MemoryStream(imageData))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        public override string ToString()
        {
            return CellValue;
        }
    }
}
