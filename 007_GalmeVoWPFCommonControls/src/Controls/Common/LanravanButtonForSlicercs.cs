/*
 * A checkable Syncfusion ButtonAdv whose label, width, colors and font can be taken from a
 * PresAppearance.
 */
#region NameSpaces


using System.Windows;
using System.Windows.Media;
using CalvoVia.Appearance;
using GalmeVo.WPF.StaticHelpers;

using Syncfusion.Windows.Tools.Controls;

#endregion NameSpaces

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    public class LanravanButtonForSlicercs : ButtonAdv
    {
        #region Constructors

        public LanravanButtonForSlicercs()
            : base()
        {
            IsCheckable = true;
        }

        

        public LanravanButtonForSlicercs(string? pmText)
            : this()
        {
            this.Label = pmText;
        }

        

        /// <summary>
        /// The button gets 95% of the given width, so 200 gives 200 - 10 = 190.
        /// </summary>
        public LanravanButtonForSlicercs(string? pmText, double width)
            : this(pmText)
        {
            this.Width = width - width / 20;
        }

        #endregion Constructors

        #region Public Methodes

        /// <summary>
        /// Null leaves the button unchanged. Background is always reset, to the helper's null
        /// result when BackColor is empty, while empty foreground and border colors keep the
        /// current brushes. A thickness of 0 is applied and negative values are skipped. Font size
        /// is converted from points. Bold and italic are always reassigned, so an appearance
        /// without them clears earlier settings.
        /// </summary>
        public void SetStylesForPopupButtonText(PresAppearance? presAppearance)
        {
            if (presAppearance is null) return;
            if (!presAppearance.BackColor.isEmpty) Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
            else Background = StyleHelper.GetSolidColorBrushFromArgbColor(null);
            if (!presAppearance.ForeColor.isEmpty) Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);
            if (!presAppearance.BorderColor.isEmpty) BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

            if (presAppearance.BorderThickness >= 0) BorderThickness = new Thickness(presAppearance.BorderThickness);
            if (presAppearance.FontData.SizeInPoints > 0) FontSize = StyleHelper.ConvertPointsToUwp(presAppearance.FontData.SizeInPoints);
            if (!string.IsNullOrEmpty(presAppearance.FontData.Name)) FontFamily = new FontFamily(presAppearance.FontData.Name);
            FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
        }

        #endregion Public Methodes
    }
}
