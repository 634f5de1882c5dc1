/*
 * Wraps a WPF Image as a standard Lanravan control with a caller-given size, and exposes the star
 * object, its presentation object and that object's appearance through the interface. The three
 * references are set together only when both PresObj and its PresAppearance exist, and CleanUp
 * clears all three. AdjustToPresAppearance does nothing, so appearance changes have no effect.
 */
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls;

public class LanravanImage : Image, IStandardLanravanControl
{
    public string StandardSymbolInfo { get; set; }

    public LanravanImage(double pmWithIn,
                    double pmHeightIn,
                    IStarObj pmStarObjIn)
    {
        Width = pmWithIn;
        Height = pmHeightIn;
        // pmStarObjIn must be non-null. If either level is missing, all three properties stay
        // null, including StarObj, unlike the other native controls, which always keep StarObj.
        if (pmStarObjIn.PresObj != null && pmStarObjIn.PresObj.PresAppearance != null)
        {
            StarObj = pmStarObjIn;
            PresBaseObject = pmStarObjIn.PresObj;
            PresAppearance = pmStarObjIn.PresObj.PresAppearance;
        }
    }

    public void CleanUp()
    {
        PresAppearance = null;
        PresBaseObject = null;
        StarObj = null;
    }

    public void AdjustToPresAppearance(PresAppearance presAppearance)
    {
    }

    public PresAppearance PresAppearance { get; set; }
    public PresBaseObj PresBaseObject { get; set; }
    public IStarObj StarObj { get; set; }
    public bool VisibilityChangedDuringPrinting { get; set; }
    Style IStandardLanravanControl.Style { get => Style; set => Style = value; }
}
