/*
 * Wraps a tacho definition for the WPF presentation layer. Construction stores the page and
 * StarObj and copies state from the base object. After AddEvents is called, left mouse-button
 * releases on the underlying content control go to the StarObj's Click.
 */
using VelnoNia;
using VelnoNia.PresInterfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using CalvoVia.Controls.Tacho;

namespace GalmeVo.WPF.Presentation.NativeControls;

public class TachoObj : StarLightLanravanObj, ITachoObj
{
    public TachoObj(StarMainPage starmainPageIn, StarObj starobjIn, TachoBaseObj tachoBaseObj)
    {
        TachoBaseObj = tachoBaseObj;
        StarObj = starobjIn;
        MainPage = starmainPageIn;
        StarMainPage = starmainPageIn;
           
        // A dataset already assigned at this point is kept; one is created only when it is null.
        if (SuperDataset==null)
            SuperDataset = new SuperDataset(this, null);

        // Copying from the base runs after the page, StarObj and dataset are assigned.
        CopyFromBase(tachoBaseObj);
    }

    public TachoBaseObj TachoBaseObj { get; set; }


    /// <summary>
    /// Reads and writes pass straight through to TachoBaseObj.
    /// </summary>
    public PresTachoDef TachoDef
    {
        get => TachoBaseObj.TachoDef;
        set => TachoBaseObj.TachoDef = value;
    }

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            // Setting the same value returns early, so no change notification is raised.
            if (base.Enabled == value) return;
            base.Enabled = value;
            OnPropertyChanged("Enabled");
        }
    }

    public IStarMainPage MainPage { get; set; }

    public void AddEvents()
    {
        (StarObj.GetSilverlightControlOriginalFe() as ContentControl).MouseUp += ContentControlOnMouseUp;
    }

    private void ContentControlOnMouseUp(object sender, MouseButtonEventArgs e)
    {
        // Only left-button releases are forwarded; other buttons are ignored.
        if (e.ChangedButton == MouseButton.Left)
            StarObj.Click(sender, e);
    }
}
