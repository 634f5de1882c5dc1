/*
 * Wraps a MapBaseObj as a map presentation object tied to a main page and a StarObj. The
 * constructor stores the page, the StarObj and the map base, creates a SuperDataset only if none
 * exists yet, and then calls CopyFromBase with the map base. MapDef reads and writes straight
 * through MapBaseObj. Enabled reports changes through OnPropertyChanged. The explicit interface
 * members pass through to the inherited members of the same names.
 */
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.Controls;
using CalvoVia.Controls.Map;
using CalvoVia.Server;

namespace GalmeVo.WPF.Presentation.NativeControls;
public class MapObj : StarLightLanravanObj, VelnoNia.PresInterfaces.IMapObj, VelnoNia.PresInterfaces.IStarLightLanravanObj
{
    public MapBaseObj MapBaseObj { get; set; }
    public MapObj(StarMainPage starMainPageIn, StarObj starobjIn, MapBaseObj mapobjIn)
    {
        MapBaseObj = mapobjIn;
        StarObj = starobjIn;
        StarMainPage = starMainPageIn;
        this.MainPage = starMainPageIn;

        // A SuperDataset that already exists at this point is kept. Only a missing one is replaced
        // by a new one owned by this object.
        if (SuperDataset == null)
        {
            SuperDataset = new SuperDataset(this, null);
        }

        CopyFromBase(mapobjIn);
       
    }

    public VelnoNia.IStarMainPage MainPage { get; set; }

    /// <summary>
    /// Keeps no value of its own. Both the getter and the setter go through MapBaseObj, so
    /// MapBaseObj must not be null when this is used.
    /// </summary>
    public PresMapDef MapDef
    {
        get
        {
            return MapBaseObj.MapDef;
        }
        set
        {
            MapBaseObj.MapDef = value;
        }
    }

    public override bool Enabled
    {
        get
        {
            return base.Enabled;
        }
        set
        {
            // Setting the value it already has does nothing, so the "Enabled" notification is
            // raised only on a real change.
            if (base.Enabled != value)
            {
                base.Enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
    }

    /// <summary>
    /// Each explicit member here reads and writes the inherited member directly and adds no logic
    /// of its own.
    /// </summary>
    bool VelnoNia.PresInterfaces.IStarLightLanravanObj.LoadedAllPowerObject
    {
        get => LoadedAllPowerObject; set => LoadedAllPowerObject = value;
    }

    string VelnoNia.PresInterfaces.IStarLightLanravanObj.Uid
    {
    get => Uid; set => Uid = value;
    }

    CalvoVia.Controls.PresBaseObj.EObjectType VelnoNia.PresInterfaces.IStarLightLanravanObj.ObjectType
    {
        get => ObjectType; set => ObjectType = value;
    }

    bool VelnoNia.PresInterfaces.IStarLightLanravanObj.BlockBuild
    {
    get => BlockBuild; set => BlockBuild = value;
    }

    int VelnoNia.PresInterfaces.IStarLightLanravanObj.MultipleLanravanObjIndex
    {
        get => MultipleLanravanObjIndex; set => MultipleLanravanObjIndex = value;
    }

    CalvoVia.Server.ServerAction VelnoNia.PresInterfaces.IStarLightLanravanObj.ActServerAction
    {
        get => ActServerAction; set => ActServerAction = value;
    }

    string VelnoNia.PresInterfaces.IStarLightLanravanObj.Name 
    {
        get => Name; set => Name = value;
    }

    bool VelnoNia.PresInterfaces.IStarLightLanravanObj.BlockBuildObject
    {
        get => BlockBuildObject; set => BlockBuildObject = value;
    }

    string VelnoNia.PresInterfaces.IStarLightLanravanObj.SessionObjectUid
    {
        get => SessionObjectUid; set => SessionObjectUid = value;
    }

    CalvoVia.AllPower.StarDataSource VelnoNia.PresInterfaces.IStarLightLanravanObj.DataSource { get => DataSource; set => DataSource = value; }
    string VelnoNia.PresInterfaces.IStarLightLanravanObj.ResourceCaption { get => ResourceCaption; set => ResourceCaption = value; }
    string VelnoNia.PresInterfaces.IStarLightLanravanObj.ResourceID { get => ResourceID; set => ResourceID = value; }
}
