/*
 * Wraps a graph definition as a presentation object. The constructor links the object to its star
 * object, main page and GraphBaseObj, makes sure a SuperDataset exists and copies state from the
 * base object. AddEvents hooks the mouse-up of the star object's native control and hands each
 * click to the star object. The graph definition is read and written through GraphBaseObj, and the
 * explicit interface members forward to the inherited properties.
 */
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.Server;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    public class GraphObj : StarLightLanravanObj, IGraphObj, IStarLightLanravanObj
    {
        public GraphBaseObj GraphBaseObj { get; set; }

        /// <summary>
        /// The native control must be a ContentControl, otherwise the as-cast yields null and the
        /// subscription throws; each call adds one more handler, so a second call forwards every
        /// mouse-up twice.
        /// </summary>
        public void AddEvents()
        {
            (StarObj.GetSilverlightControlOriginalFe() as ContentControl).MouseUp += GraphOnMouseUp;
        }

        private void GraphOnMouseUp(object sender, MouseButtonEventArgs e) => StarObj.ClickFromMouseUp(sender, e);

        /// <summary>
        /// Null when the native control does not implement IGraphicViewControl.
        /// </summary>
        public IGraphicViewControl GraphicView => StarObj.GetSilverlightControlOriginalFe() as IGraphicViewControl;

        /// <summary>
        /// Reads and writes go to GraphBaseObj, so that property must be set before this one is
        /// used.
        /// </summary>
        public PresGraphDef GraphDef { get => GraphBaseObj.GraphDef; set => GraphBaseObj.GraphDef = value; }

        public GraphObj(StarMainPage starmainPageIn, StarObj starobjIn, GraphBaseObj graphBaseObj)
        {
            GraphBaseObj = graphBaseObj;
            StarObj = starobjIn;
            MainPage = starmainPageIn;
            // MainPage and StarMainPage hold the same page.
            StarMainPage = starmainPageIn;

            // Keeps an existing SuperDataset and creates one only when it is null.
            SuperDataset ??= new SuperDataset(this);

            CopyFromBase(graphBaseObj);
        }

        public IStarMainPage MainPage { get; set; }

        /// <summary>
        /// The setter writes base.DataSource directly, while the IStarLightLanravanObj path goes
        /// through the DataSource property.
        /// </summary>
        StarDataSource IGraphObj.DataSource { get => DataSource; set => base.DataSource = value; }
        bool IStarLightLanravanObj.LoadedAllPowerObject { get => LoadedAllPowerObject; set => LoadedAllPowerObject = value; }
        string IStarLightLanravanObj.Uid { get => Uid; set => Uid = value; }
        PresBaseObj.EObjectType IStarLightLanravanObj.ObjectType { get => ObjectType; set => ObjectType = value; }
        bool IStarLightLanravanObj.BlockBuild { get => BlockBuild; set => BlockBuild = value; }
        int IStarLightLanravanObj.MultipleLanravanObjIndex { get => MultipleLanravanObjIndex; set => MultipleLanravanObjIndex = value; }
        ServerAction IStarLightLanravanObj.ActServerAction { get => ActServerAction; set => ActServerAction = value; }
        string IStarLightLanravanObj.Name { get => Name; set => Name = value; }
        bool IStarLightLanravanObj.BlockBuildObject { get => BlockBuildObject; set => BlockBuildObject = value; }
        string IStarLightLanravanObj.SessionObjectUid { get => SessionObjectUid; set => SessionObjectUid = value; }
        StarDataSource IStarLightLanravanObj.DataSource { get => DataSource; set => DataSource = value; }
        string IStarLightLanravanObj.ResourceCaption { get => ResourceCaption; set => ResourceCaption = value; }
        string IStarLightLanravanObj.ResourceID { get => ResourceID; set => ResourceID = value; }

        public override bool Enabled 
        {
            get => base.Enabled;
            set
            {
                // Compares with the current value, so setting the same value neither writes the
                // base property nor raises a property-change notification.
                if (Enabled != value)
                {
                    base.Enabled = value;
                    OnPropertyChanged(nameof(Enabled));
                }
            }
        }
        public event EventHandler<bool> EnabledChanged;
    }
}
