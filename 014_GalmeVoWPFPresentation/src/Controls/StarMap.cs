/*
 * A grid control holding a map object and the main page it belongs to. Its left-button handler
 * acts only when the sender is a StackPanel and both the map object and its MapDef exist; it may
 * then fade the panel, and reads the panel's Tag when a page name is set.
 */
using System.Windows;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.NativeControls;
using VelnoNia;
using CalvoVia.Appearance;

namespace GalmeVo.WPF.Presentation.Controls
{
    public class StarMap : AllPowerGrid
    {
        #region fields

        #endregion fields

        #region Constructors

        /// <summary>
        /// Set only in the constructor and exposed read-only through StarLightLanravanObj.
        /// </summary>
        private MapObj starLightLanravanObj;

        public StarMap(StarMainPage starMainPageIn, MapObj starLightLanravanObjIn)
        {
            starLightLanravanObj = starLightLanravanObjIn;

            StarMainPage = starMainPageIn;
        }

        #endregion Constructors

        #region properties

        public MapObj StarLightLanravanObj => starLightLanravanObj;

        public StarMainPage StarMainPage { get; set; }

        #endregion properties

        #region methodes

        private void ImageMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The && chain short-circuits, so MapDef is read only after the map object is known to
            // be non-null.
            if (sender is System.Windows.Controls.StackPanel pImage && starLightLanravanObj != null &&
                starLightLanravanObj.MapDef != null)
            {
                if (starLightLanravanObj.MapDef.EnableAnimation)
                {
                    // Builds a fade running From 1 To 0.5 with Duration 1 and applies it to the
                    // clicked panel.
                    var from = new Animation
                    {
                        Duration = 1,
                        From = 1,
                        To = 0.5
                    };
                    StoryBoardAnimation.SetFadeAnimation(pImage, from, null);
                }

                if (!string.IsNullOrEmpty(starLightLanravanObj.MapDef.SetPageName))
                {
                    var setPageName = pImage.Tag;
                    var rangeDimID = starLightLanravanObj.AllPowerData.StarDataset.RowDimIDs[0];
                }
            }
        }
        #endregion methodes
    }
}
