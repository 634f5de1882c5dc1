using System.Collections.Generic;
using System.Threading.Tasks;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace VelnoNia.DIalogsInterfaces
{
    /// <summary>
    /// Query dialog for a single dimension of a cube.
    /// </summary>
    public interface IQueryDialog
    {
        /// <summary>
        /// isCol is nullable: null leaves the axis open, true means columns and false means rows.
        /// </summary>
        Task Init(IStarHelper pmStarHelper, AllPowerResult allPowerResult, StarQuerys queries, StarDim starDim, List<StarSubsetElement> starSubsetElements, StarCube starCube, bool? isCol = null);

        /// <summary>
        /// Nach Durchführung des Dialogs die Resultate der Queries (begrenzt auf die einzelnen Dims)
        /// </summary>
        StarQuerys SeletedStarQuerys { get; }
    }
}
