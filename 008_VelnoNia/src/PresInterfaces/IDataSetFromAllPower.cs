/*
 * Declares building a System.Data DataSet from a given table object.
 */
using System.Data;


namespace VelnoNia.PresInterfaces
{
    public interface IDataSetFromAllPower
    {
        DataSet GetDataSet(ITableObj tableObj);
    }
}
