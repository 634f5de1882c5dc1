/*
 * Holds a fixed set of hierarchical sample records for a sunburst chart, one ModelSunburst per
 * leaf, each with a headcount. Records nest by Country, JobDescription, JobGroup and JobRole. A
 * level left unset marks where that branch ends, so rows of different depths can sit under the
 * same country.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    public class ViewModelSunburst
    {
        /// <summary>
        /// The class raises no property change notification, so assigning a new collection after
        /// binding does not update the view. Adding to or removing from the existing collection
        /// does, through ObservableCollection.
        /// </summary>
        public ObservableCollection<ModelSunburst> DataSunburst { get; set; }

        public ViewModelSunburst()
        {
            // Country totals summed from these rows: America 350, India 240, Germany 70, UK 230.
            DataSunburst = new ObservableCollection<ModelSunburst>
            {
                new() { Country = "America", JobDescription="Sales", EmployeesCount = 70},
                new() { Country = "America", JobDescription="Technical", JobGroup = "Testers", EmployeesCount = 35},
                new() { Country = "America", JobDescription="Technical", JobGroup = "Developers", JobRole="Windows", EmployeesCount = 105},
                new() { Country = "America", JobDescription="Technical", JobGroup = "Developers", JobRole="Web", EmployeesCount = 40},
                new() { Country = "America", JobDescription="Management", EmployeesCount = 40},
                new() { Country = "America", JobDescription="Accounts", EmployeesCount = 60},

                new() { Country = "India", JobDescription="Technical", JobGroup = "Testers", EmployeesCount = 25},
                new() { Country = "India", JobDescription="Technical", JobGroup = "Developers", JobRole = "Windows", EmployeesCount = 155},
                new() { Country = "India", JobDescription="Technical", JobGroup = "Developers", JobRole="Web", EmployeesCount = 60},

                new() { Country = "Germany", JobDescription="Sales", JobGroup="Executive", EmployeesCount = 30},
                new() { Country = "Germany", JobDescription="Sales", JobGroup="Analyst", EmployeesCount = 40},

                new() { Country = "UK", JobDescription="Technical", JobGroup = "Developers", JobRole = "Windows", EmployeesCount = 100},
                new() { Country = "UK", JobDescription="Technical", JobGroup = "Developers", JobRole = "Web", EmployeesCount = 30},
                new() { Country = "UK", JobDescription="HR Executives", EmployeesCount = 60},
                new() { Country = "UK", JobDescription="Marketing", EmployeesCount = 40}
            };
        }
    }
}
