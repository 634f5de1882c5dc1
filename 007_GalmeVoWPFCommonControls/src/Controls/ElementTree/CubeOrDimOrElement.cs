/*
 * Wraps cube metadata as nodes for a tree grid: a cube node gets one child per regular dim, and a
 * dim node gets one child per loaded element. Each node keeps its source object in CubeOrDimTag
 * and its caption in Caption. The column sizer subclass passes both width calculations straight to
 * its base class.
 */
namespace GalmeVo.WPF.CommonControls.Controls.ElementTree
{
    using System.Collections.Generic;

    using CalvoVia.MetaInfos;

    using Syncfusion.UI.Xaml.TreeGrid;

    public class CubeOrDimOrElement
    {
        private string rtCaption;
        #region Constructors
        public CubeOrDimOrElement()
        {
            Children = new List<CubeOrDimOrElement>();
        }

        /// <summary>
        /// A null cube gives a childless node with a null tag and the placeholder caption; dims of
        /// any type other than Regular are left out.
        /// </summary>
        public CubeOrDimOrElement(StarCube pmStarCubeIn)
        {
            Children = new List<CubeOrDimOrElement>();
            CubeOrDimTag = pmStarCubeIn;

            if (null != pmStarCubeIn)
            {
                foreach (StarDim starDim in pmStarCubeIn.Dims)
                {
                    if (starDim.Type == EStarDimType.Regular)
                    {
                        CubeOrDimOrElement newCubeOrDimOrElement = new CubeOrDimOrElement(starDim);
                        Children.Add(newCubeOrDimOrElement);
                    }
                }

                this.Caption = pmStarCubeIn.Caption;
            }
        }

        /// <summary>
        /// A dim whose Elements is null gets no children, so the tree only shows elements that are
        /// already loaded.
        /// </summary>
        public CubeOrDimOrElement(StarDim pmStarDimIn)
        {
            Children = new List<CubeOrDimOrElement>();
            CubeOrDimTag = pmStarDimIn;

            if (null != pmStarDimIn)
            {
                if (null != pmStarDimIn.Elements)
                {
                    foreach (var starElement in pmStarDimIn.Elements)
                    {
                        CubeOrDimOrElement newCubeOrDimOrElement = new CubeOrDimOrElement(starElement);
                        Children.Add(newCubeOrDimOrElement);
                    }
                }

                this.Caption = pmStarDimIn.Caption;
            }
        }


        public CubeOrDimOrElement(StarElement pmStarElementIn)
        {
            Children = new List<CubeOrDimOrElement>();
            CubeOrDimTag = pmStarElementIn;
            if (null != pmStarElementIn)
            {
                this.Caption = pmStarElementIn.Caption;
            }
        }
        #endregion
        /// <summary>
        /// An empty or null caption is replaced by "test" and stored on first read, so later reads
        /// never return empty.
        /// </summary>
        public string Caption
        {
            get
            {
                if (string.IsNullOrEmpty(rtCaption))
                {
                    rtCaption = "test";
                }
                return rtCaption;
            }
            set
            {
                this.rtCaption = value;
            }
        }

        public List<CubeOrDimOrElement> Children { get; set; }
        /// <summary>
        /// The StarCube, StarDim or StarElement this node was built from; null for the
        /// parameterless constructor.
        /// </summary>
        public object CubeOrDimTag { get; set; }
    }

    internal class CubeOrDimObsList : List<CubeOrDimOrElement>
    {
        public CubeOrDimObsList()
        {
        }
    }

    /// <summary>
    /// Both overrides only return the base result, so widths match those of TreeGridColumnSizer.
    /// </summary>
    public class TreeGridColumnSizerExt : TreeGridColumnSizer
    {
        public TreeGridColumnSizerExt(SfTreeGrid treeGrid) : base(treeGrid)
        {
        }

        protected override double CalculateCellWidth(TreeGridColumn column)
        {
            return base.CalculateCellWidth(column);
        }

        protected override double CalculateHeaderWidth(TreeGridColumn column)
        {
            return base.CalculateHeaderWidth(column);
        }
    }
}
