/*
 * Flattens the WriteDataResults of every ActionResult into one observable collection, filled once
 * in the constructor, in action order and then result order.
 */
using CalvoVia.Functions;
using CalvoVia.Server;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolriNia.WPF.Table
{
    public class WriteDataResultViewModel
    {
        public ObservableCollection<WriteDataResult> ocWriteDataResults { get; set; }

        public WriteDataResultViewModel(List<ActionResult> pmActionResults)
        {
            ocWriteDataResults = new ObservableCollection<WriteDataResult>();
            GenerateWriteDataResults(pmActionResults);

        }

        /// <summary>
        /// Only appends; a null list, or an ActionResult whose WriteDataResults is null, makes
        /// foreach throw.
        /// </summary>
        private void GenerateWriteDataResults(List<ActionResult> lcActionResults)
        {
            //iterate over ActionResults
            foreach (ActionResult tmpActionResult in lcActionResults)
            {
                //iterate over singel WriteDataResults
                foreach (WriteDataResult tmpResult in tmpActionResult.WriteDataResults)
                {
                    ocWriteDataResults.Add(tmpResult);
                }
            }
        }
    }
}
