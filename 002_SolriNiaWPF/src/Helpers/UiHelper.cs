/*
 * Shared UI values and helpers: brushes, dialog offsets, a font-size ladder shifted by a global
 * step count, a Ctrl-key check and icon lookup by theme item type. Two brushes are read from
 * Application.Current.Resources when the class is first used, so a running application must exist
 * by then.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalvoVia.Themes;

namespace SolriNia.WPF.Helpers
{
    public static class UiHelper
    {
        #region Resources

        /// <summary>
        /// The as-casts leave these brushes null when the resource key is missing or holds
        /// something other than a SolidColorBrush.
        /// </summary>
        public static SolidColorBrush AccentBrush1 = Application.Current.Resources["AccentBrush1"] as SolidColorBrush;
        public static SolidColorBrush SystemControlBackgroundAccentBrush = new SolidColorBrush(Colors.Blue);
        public static SolidColorBrush SystemControlForegroundBrush = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush ButtonBackgroundThemeBrush = Application.Current.Resources["ButtonBackgroundThemeBrush"] as SolidColorBrush;

        #endregion //Resources

        #region Offsets

        public static int ContentDialogHorizontalCovering = 50;
        public static int ContentDialogVerticalCovering = 140;
        public static int ContentDialogHorizontalPadding = 200;
        public static int ContentDialogVerticalPadding = 200;

        #endregion //Offsets

        #region General FontSize Offsets

        /// <summary>
        /// Number of ladder positions that GetFontSizeWithOffset adds to each size; a negative
        /// value moves toward smaller sizes.
        /// </summary>
        public static int GeneralFontSizeOffsetSteps = 0;

        /// <summary>
        /// Kept in ascending order because GetFontSizeWithOffset moves by index position.
        /// </summary>
        public static List<double> FontSizes = new List<double>() {8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 22, 24, 26, 30, 36, 48, 72};

        /// <summary>
        /// Finds the size's index, shifts it by GeneralFontSizeOffsetSteps and clamps to the list
        /// ends. Example: 12 is index 4; with 2 steps it becomes index 6, giving 14; with -10 steps
        /// it clamps to 8; a size missing from the list, such as 15, returns 8 whatever the offset.
        /// </summary>
        public static double GetFontSizeWithOffset(double fontSize)
        {
            var i = FontSizes.IndexOf(fontSize);

            if (i >= 0)
            {
                if (i + GeneralFontSizeOffsetSteps < 0)
                    return FontSizes[0];
                else if (i + GeneralFontSizeOffsetSteps >= FontSizes.Count)
                    return FontSizes[FontSizes.Count - 1];
                else
                    return FontSizes[i + GeneralFontSizeOffsetSteps];
            }
            else
                return FontSizes[0];
        }

        #endregion
      
        #region KeyDown

        public static bool ControlKeyDown
        {
            get
            {
                bool isControlKeyDown = false;
                // Either Ctrl key counts; masking with KeyStates.Down ignores the Toggled bit.
                if ((Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) > 0 || (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0)
                    isControlKeyDown = true;
                return isControlKeyDown;
            }
        }
        #endregion //KeyDown

        /// <summary>
        /// Only one matching rule sets the source; any other combination returns the image
        /// without a source.
        /// </summary>
        public static Image GetIcon(ELanravanThemeItemType pmType, int pmRelDatasourceType)
        {
            var retVal = new Image();
            var bitmap = new BitmapImage();

            bitmap.BeginInit();


            // The pack URIs refer to image resources inside the SolriNia.WPF assembly.
            if (pmType == ELanravanThemeItemType.AdhocPresentation && pmRelDatasourceType == (int)CalvoVia.Controls.Table.PresTableDef.ERelDatasourceType.Olap)
                bitmap.UriSource = new System.Uri(@"pack://application:,,,/SolriNia.WPF;component/Images/table-25_black.png");

            if (pmType == ELanravanThemeItemType.AdhocPresentation && pmRelDatasourceType == (int)CalvoVia.Controls.Table.PresTableDef.ERelDatasourceType.Csv)
                bitmap.UriSource = new System.Uri(@"pack://application:,,,/SolriNia.WPF;component/Images/table-25_csv_black.png");

            if ((pmType == ELanravanThemeItemType.AdhocPresentation && pmRelDatasourceType == (int)CalvoVia.Controls.Table.PresTableDef.ERelDatasourceType.SqlView) ||
                (pmType == ELanravanThemeItemType.AdhocPresentationTransposed))
                bitmap.UriSource = new System.Uri(@"pack://application:,,,/SolriNia.WPF;component/Images/table-25_rel_black.png");

            if (pmType == ELanravanThemeItemType.AdhocPresentationGraphics)
                bitmap.UriSource = new System.Uri(@"pack://application:,,,/SolriNia.WPF;component/Images/combochart-25_black.png");

            if (pmType == ELanravanThemeItemType.AdhocPresentationGauge)
                bitmap.UriSource = new System.Uri(@"pack://application:,,,/SolriNia.WPF;component/Images/speedometer-25_black.png");

            // Returns before EndInit because a BitmapImage with neither UriSource nor StreamSource
            // set throws on EndInit.
            if (bitmap.UriSource == null)
                return retVal;

            // The bitmap only loads its image once initialization ends, which is why UriSource has
            // to be set before this call.
            bitmap.EndInit();

            retVal.Source = bitmap;

            return retVal;
        }
    }
}
