using System.Collections.ObjectModel;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Subset.Queries
{
    /// <summary>
    /// The panel of the query dialog that edits one query of a subset.
    /// </summary>
    public interface IQueryPanel
    {
        /// <summary>Shows the given query for the dimension and cube of the subset.</summary>
        void SetInfos(StarQueryToShow starQueryIn, bool isColIn, StarDim rtStarDim, IStarHelper rtStarHelper,
            ObservableCollection<StarSubsetElement> starSubsetElements, StarCube starCube, AllPowerResult allPowerResult);
    }
}
