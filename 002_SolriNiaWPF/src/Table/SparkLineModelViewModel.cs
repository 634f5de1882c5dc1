/*
 * Owns the observable, ordered list of spark line points. Its ToString joins the point values into
 * one string, each followed by a semicolon.
 */
using System.Collections.ObjectModel;
using System.Text;

namespace SolriNia.WPF.Table
{
    public class SparkLineModelViewModel
    {
        public SparkLineModelViewModel()
        {
            Match = new ObservableCollection<SparkLineModel>();
        }

        public ObservableCollection<SparkLineModel> Match { get; set; }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (SparkLineModel model in Match)
            {
                // The interpolation uses the current culture, unlike SparkLineModel.ToString.
                // Values 1 and 2.5 become "1;2.5;" under a dot culture and "1;2,5;" under a comma
                // culture. An empty list gives "".
                builder.Append($"{model.Value};");
            }

            return builder.ToString();
        }
    }
}
