/*
 * A grid control that also records the StarMainPage it belongs to and the table object assigned as
 * its LanravanObj.
 */
using System.Windows;
using VelnoNia.PresInterfaces;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Presentation.NativeControls;

namespace GalmeVo.WPF.Presentation.MainPage
{
    public class StarTable : AllPowerGrid
    {

        /// <summary>
        /// The parameterless constructor leaves StarMainPage and LanravanObj null.
        /// </summary>
        public StarTable() : base()
        {

        }


        /// <summary>
        /// Implicitly runs the base parameterless constructor, then stores the table object and the
        /// owning page.
        /// </summary>
        public StarTable(StarMainPage silverporjectIn, TableObj starLightLanravanObjIn)
        {
            LanravanObj = starLightLanravanObjIn;
            this.StarMainPage = silverporjectIn;
        }

        public StarMainPage StarMainPage { get; set; }

        public Controls.StarLightLanravanObj LanravanObj { get; set; }
    }
}
