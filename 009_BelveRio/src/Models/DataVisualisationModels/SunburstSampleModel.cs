/*
 * One sample row for a sunburst chart: category, country and job fields with an employee count.
 */
namespace BelveRio.Models.DataVisualisationModels
{
    public class SunburstSampleModel
    {
        public string Category { get; set; }
        public string Country { get; set; }
        public string JobDescription { get; set; }
        public string JobGroup { get; set; }
        public string JobRole { get; set; }
        public double EmployeesCount { get; set; }
    }
}
