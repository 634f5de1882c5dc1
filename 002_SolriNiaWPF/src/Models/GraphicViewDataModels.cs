/*
 * Plain data rows that chart views bind to, one class per chart kind: columns, pies, bubbles,
 * waterfalls, sunbursts and scatter points. Every row derives from BaseDataModel. That base ties
 * the row to the GraphicViewControl given at construction, carries a Hidden flag that starts
 * false, and hands out an identifier string per instance.
 */
using SolriNia.WPF.Graphic;

namespace SolriNia.WPF.Models
{
    public class BaseDataModel
    {
        private string guid;

        public BaseDataModel(GraphicViewControl graphicViewControlIn)
        {
            this.GraphicViewControl = graphicViewControlIn;
        }

        public bool Hidden { get; set; } = false;

        public GraphicViewControl GraphicViewControl { get; }

        /// <summary>
        /// The identifier is created on first read and reused after that. A given instance keeps
        /// one value, two instances get different ones, and no value is made until something reads
        /// it.
        /// </summary>
        public string Guid
        {
            get
            {
                if (this.guid == null)
                {
                    this.guid = System.Guid.NewGuid().ToString();
                }

                return this.guid;
            }
        }
    }

    public class ColumnDataModel : BaseDataModel
    {
        public string ColCaption { get; set; }

        /// <summary>
        /// Nullable entries let a row have no value, which is distinct from a value of zero.
        /// </summary>
        public double?[] RowValues { get; set; }

        /// <summary>
        /// The sums start at zero and are only stored in this class; the code that builds the row
        /// fills them in.
        /// </summary>
        public double ColValSum { get; set; } = 0.0;

        public double ColValDummySum { get; set; } = 0.0;

        public double ColValNonDeviantSum { get; set; } = 0.0;

        public double ColValPosSum { get; set; } = 0.0;

        /// <summary>
        /// Defaults to false and is not linked to ColValPosSum by this class; the two are set
        /// independently.
        /// </summary>
        public bool HasColValPosSum { get; set; }

        public ColumnDataModel(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }

    public class PieDataModel : BaseDataModel
    {
        public string RowCaption { get; set; }

        public double RowValue { get; set; }

        /// <summary>
        /// The format string and the legend switch are kept per row, and the legend stays off
        /// unless it is set.
        /// </summary>
        public string FormatStringForPie { get; set; }

        public bool ShowLegendForPie { get; set; } = false;

        public PieDataModel(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }

    /// <summary>
    /// One bubble carries X, Y and Z values, a caption for each axis, and a caption for its row.
    /// </summary>
    public class BubbleDataModel : BaseDataModel
    {
        public string RowCaption { get; set; }

        public double XValue { get; set; }

        public double YValue { get; set; }

        public double ZValue { get; set; }

        public string XCaption { get; set; }

        public string YCaption { get; set; }

        public string ZCaption { get; set; }

        public BubbleDataModel(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }

    /// <summary>
    /// One waterfall entry: a category name with its value and a summary flag.
    /// </summary>
    public class WaterfallDataModel : BaseDataModel
    {
        public double Value { get; set; }

        public string Category { get; set; }

        public bool IsSummary { get; set; }

        public WaterfallDataModel(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }

    public class SunburstSampleModel : BaseDataModel
    {
        public string Category { get; set; }

        public string Country { get; set; }

        public string JobDescription { get; set; }

        public string JobGroup { get; set; }

        public string JobRole { get; set; }

        public double EmployeesCount { get; set; }

        public SunburstSampleModel(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }

    /// <summary>
    /// Holds up to seven named level captions alongside a caption array, a level number and a
    /// value. This class does not keep the array and the named captions in step.
    /// </summary>
    public class SunburstDataModel : BaseDataModel
    {
        public string[] LevelCaptions { get; set; }

        public string Level1Caption { get; set; }
        public string Level2Caption { get; set; }
        public string Level3Caption { get; set; }
        public string Level4Caption { get; set; }
        public string Level5Caption { get; set; }
        public string Level6Caption { get; set; }
        public string Level7Caption { get; set; }



        public int Level { get; set; }

        public double Value { get; set; }

        public SunburstDataModel(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }

    public class ScatterDataModel : BaseDataModel
    {
        public double XValue { get; set; }
        public double YValue { get; set; }

        public ScatterDataModel(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }

    #region Obsolete
    /// <summary>
    /// Kept in the Obsolete region. It uses six zero-based level captions, where the current
    /// sunburst model uses seven one-based ones.
    /// </summary>
    public class SunburstDataModel_old : BaseDataModel
    {
        public string[] LevelCaptions { get; set; }

        public string Level_0_Caption { get; set; }
        public string Level_1_Caption { get; set; }
        public string Level_2_Caption { get; set; }
        public string Level_3_Caption { get; set; }
        public string Level_4_Caption { get; set; }

        public string Level_5_Caption { get; set; }
        public double Value { get; set; }

        public SunburstDataModel_old(GraphicViewControl graphicViewControlIn) : base(graphicViewControlIn)
        {
        }
    }
    #endregion


}
