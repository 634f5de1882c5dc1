/*
 * Cell content pairing an image decoded from bytes with a text and a separate CellValue4Copy text.
 * The text is what ToString returns.
 */
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Table.TrafficLightDataTemplates
{
    public class TrafficLightSymbolOnCenter
    {
        private BitmapImage cellValueImage;
        private string cellValue;
        private bool isCellValueVisible;

        public BitmapImage CellValueImage { get { return this.cellValueImage; } }
        public string CellValue { get { return this.cellValue; } }
        public bool IsCellValueVisible { get { return this.isCellValueVisible; } }
        public string CellValue4Copy { get; private set; }

        /// <summary>
        /// When value4Copy is null, the copy text is the shown text.
        /// </summary>
        public TrafficLightSymbolOnCenter(byte[] lcByteArray, string lcText, string value4Copy = null)
        {
            this.cellValueImage = LoadImage(lcByteArray);
            this.cellValue = lcText;
            if(value4Copy == null)
            {
                this.CellValue4Copy = lcText;
            }
            else
            {
                this.CellValue4Copy = value4Copy;
            }
        }

        /// <summary>
        /// Null or empty bytes give a null image. CacheOption OnLoad makes EndInit read the whole
        /// stream, so the image stays usable after the stream is disposed. Freeze makes the bitmap
        /// read-only and usable from other threads.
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
