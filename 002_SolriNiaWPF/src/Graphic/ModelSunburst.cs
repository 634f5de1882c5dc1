namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// One leaf of the sunburst sample data: the levels from country down to job role, and the
    /// employee count as its value. Levels below the leaf stay null.
    /// </summary>
    public class ModelSunburst
    {
        public string Country { get; set; }

        public string JobDescription { get; set; }

        public string JobGroup { get; set; }

        public string JobRole { get; set; }

        public double EmployeesCount { get; set; }
    }
}
