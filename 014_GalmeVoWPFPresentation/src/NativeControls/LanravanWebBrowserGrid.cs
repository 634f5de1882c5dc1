/*
 * Provides an empty Grid that stands in as a standard Lanravan control. It is sized from the
 * passed PresBaseObj when one is given, and it keeps the star object, presentation object and
 * appearance for the interface. AdjustToPresAppearance is empty, so the call at the end of the
 * constructor changes nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Wpf;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls;

public class LanravanWebBrowserGrid : Grid, IStandardLanravanControl
{
    public LanravanWebBrowserGrid(PresBaseObj pmPresBaseObj,
                      IStarObj pmStarObj)
    {
        StarObj = pmStarObj;
        // Without a PresBaseObj, Width and Height keep the WPF default of NaN, so the grid sizes
        // automatically.
        if (pmPresBaseObj != null)
        {
            Width = pmPresBaseObj.Width;
            Height = pmPresBaseObj.Height;
        }
               
        // pmStarObj must be non-null. PresBaseObject and PresAppearance are set together only when
        // the star object has both.
        if (pmStarObj.PresObj != null && pmStarObj.PresObj.PresAppearance != null)
        {
            PresBaseObject = pmStarObj.PresObj;
            PresAppearance = pmStarObj.PresObj.PresAppearance;
        }
        AdjustToPresAppearance(PresAppearance);
    }

    public void CleanUp()
    {
        PresAppearance = null;
        PresBaseObject = null;
        StarObj = null;
    }

    /// <summary>
    /// Adjust to changes in the PresAppearance
    /// </summary>
    /// <param name="presAppearance"></param>
    public void AdjustToPresAppearance(PresAppearance presAppearance)
    {
    }

    public IStarObj StarObj { get; set; }
    public PresAppearance PresAppearance { get; set; }
    public PresBaseObj PresBaseObject { get; set; }
    public bool VisibilityChangedDuringPrinting { get; set; }

    Style IStandardLanravanControl.Style { get => Style; set => Style = value; }
}
