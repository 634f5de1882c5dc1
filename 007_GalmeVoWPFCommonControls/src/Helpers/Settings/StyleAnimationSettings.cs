/*
 * Holds animation presets and display options for styled controls in one mutable settings object.
 * The constructor first builds the preset Animation objects through DefineAnimations, then sets
 * the two calculation flags, the graph palette and a scale factor of 1. Every other property keeps
 * its default until a caller assigns it: false for the bools, and null for any animation that
 * DefineAnimations does not create. Of the two enums, only EGraphPalette is used as a property
 * type here; EColorSet only names choices.
 */
using CalvoVia.Appearance;

namespace GalmeVo.WPF.CommonControls.Helpers.Settings {
    public class StyleAnimationSettings {
        public enum EColorSet {
            Visifire1,
            Visifire2,
            VisiRed,
            VisiBlue,
            VisiGreen,
            VisiViolet,
            VisiGray,
            VisiAqua,
            VisiOrange,
            DarkShades,
            Caravan,
            Picasso,
            DullShades,
            SandyShades,
            SpiderWeb
        }

        public enum EGraphPalette {
            Default,
            Intensive,
            SyreVoLike

        }


        /// <summary>
        /// DefineAnimations runs first, and the lines after it touch none of the properties it
        /// sets, so the two steps do not overwrite each other.
        /// </summary>
        public StyleAnimationSettings() {
            this.DefineAnimations();

            this.CalcLanravanObjectsOnActions = true;
            this.CalcLanravanObjectsOnLoad = false;

            this.GraphPalette = EGraphPalette.Default;
            this.ScaleFactor = 1;
        }

        /// <summary>
        /// The two image flags start false because nothing in the constructor sets them; only the
        /// button flag is switched on, inside DefineAnimations.
        /// </summary>
        public bool isAnimationStaticImagesEnabled { get; set; }
        public bool isAnimationActionImagesEnabled { get; set; }
        public bool isAnimationButtonsEnabled { get; set; }

        //Buttons
        public Animation ButtonClickAnimation { get; set; }
        public Animation ButtonMouseEnterAnimation { get; set; }
        public Animation ButtonMouseLeaveAnimation { get; set; }

        //Images
        public Animation ImageClickAnimation { get; set; }
        public Animation ImageMouseEnterAnimation { get; set; }
        public Animation ImageMouseLeaveAnimation { get; set; }

        //LanravanObject
        public Animation LanravanObjClickAnimation { get; set; }
        public Animation LanravanObjMouseEnterAnimation { get; set; }
        public Animation LanravanObjMouseLeaveAnimation { get; set; }

        /// <summary>
        /// Set by the constructor: calculation on load starts off and calculation on actions starts
        /// on.
        /// </summary>
        public bool CalcLanravanObjectsOnLoad { get; set; }
        public bool CalcLanravanObjectsOnActions { get; set; }

        public double ScaleFactor { get; set; }

        public EGraphPalette GraphPalette { get; set; }

        public Animation PageFlipAnimationX { get; set; }
        public Animation PageFlipAnimationY { get; set; }

        public Animation SetPageAnimationYNew { get; set; }
        public Animation SetPageAnimationYOld { get; set; }
        public Animation SetPageAnimationYReset { get; set; }

        /// <summary>
        /// Creates the page and button presets with Duration, From and To given as plain numbers
        /// whose meaning is up to Animation. Any property left out of an initializer keeps
        /// Animation's own default.
        /// </summary>
        private void DefineAnimations() {
            this.isAnimationButtonsEnabled = true;
            this.SetPageAnimationYOld = new Animation{
                AnimationType = Animation.EAnimationType.Y,
                Duration = 1,
                From = 0,
                To = 45,
                AutoReverse = false,
                Forever = false
            };
            this.SetPageAnimationYNew = new Animation{
                AnimationType = Animation.EAnimationType.Y,
                Duration = 1,
                From = 0,
                To = 45,
                Forever = false
            };
            // The reset runs from 60 back to 0, which is the end value 60 of PageFlipAnimationY
            // below.
            this.SetPageAnimationYReset = new Animation{
                AnimationType = Animation.EAnimationType.Y,
                Duration = 1,
                From = 60,
                To = 0,
            };

            this.PageFlipAnimationY = new Animation{
                AnimationType = Animation.EAnimationType.Y,
                Duration = 1,
                From = 0,
                To = 60,
            };

            this.PageFlipAnimationX = new Animation{
                AnimationType = Animation.EAnimationType.Y,
                Duration = 1,
                From = 0,
                To = -45
            };

            //Buttons
            this.ButtonClickAnimation = new Animation{
                AnimationType = Animation.EAnimationType.ScaleSizeShrinkExpandReverse
            };
            this.ButtonMouseEnterAnimation = new Animation{
                AnimationType = Animation.EAnimationType.ScaleSizeShrinkExpandReverse,
                Duration = 2
            };

            // Only this image entry, the button click and the button enter animations are built
            // here; the mouse-leave, image-click and LanravanObj presets stay null.
            this.ImageMouseEnterAnimation = new Animation {
                AnimationType = Animation.EAnimationType.ScaleSizeShrinkExpandReverse,
            };
        }
    }
}
