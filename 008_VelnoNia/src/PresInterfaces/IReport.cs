namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// A star object that shows a report; its data view is told when a table click is running.
    /// </summary>
    public interface IReport
    {
        IReportDataview ReportDataview { get; }
    }

    /// <summary>
    /// The data view of a report.
    /// </summary>
    public interface IReportDataview
    {
        /// <summary>True while a click on the table is being handled.</summary>
        bool DuringClick { get; set; }

        /// <summary>True when the current line is to be skipped.</summary>
        bool IgnoreLine { get; set; }
    }
}
