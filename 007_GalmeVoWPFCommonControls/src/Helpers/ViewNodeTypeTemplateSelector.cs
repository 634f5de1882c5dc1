/*
 * Picks a row template in the element tree grid from the row's StarElement. Checks run in this
 * order: abstract elements by dimension type, then comments, then references, then period elements
 * by PeriodType, and finally leaf or parent by child count. Templates are properties set from
 * outside, so any that are unset return null when chosen.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.TreeGrid.Cells;

namespace GalmeVo.WPF.CommonControls.Helpers{
    public class ViewNodeTypeTemplateSelector : DataTemplateSelector {
        public DataTemplate AggregationTemplate { get; set; }
        public DataTemplate BaseTemplate { get; set; }
        public DataTemplate CommentTemplate { get; set; }
        public DataTemplate ReferenceTemplate { get; set; }

        public DataTemplate AbstractTemplatePeriod { get; set; }
        public DataTemplate AbstractTemplateYear { get; set; }
        public DataTemplate AbstractTemplateWeek { get; set; }
        public DataTemplate AbstractTemplateCurrency { get; set; }


        public DataTemplate TemplatePeriodBase { get; set; }
        public DataTemplate TemplateYearBase { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {

			var viewItem = item as TreeGridDataContextHelper;
	       
			if (viewItem != null) {
				var view = viewItem.Record as ElementTreeGridRow;
				if (view != null) {
					// Abstract elements are matched first, by dimension type. An abstract element
					// of any other dimension type falls through to the checks below.
					if (view.StarElement != null && view.StarElement.isAbstract)
						if (view.StarElement.Dim.Type == EStarDimType.Currency) {
							return AbstractTemplateCurrency;
						}
						else if (view.StarElement.Dim.Type == EStarDimType.Year) {
							return AbstractTemplateYear;
						}
						else if (view.StarElement.Dim.Type == EStarDimType.Period) {
							return AbstractTemplatePeriod;
						}
						else if (view.StarElement.Dim.Type == EStarDimType.Week) {
							return AbstractTemplateWeek;
						}

					if(view.StarElement !=null && view.StarElement.ElementType == EStarElementType.Comment)
						return CommentTemplate;

					if (view.StarElement != null && view.StarElement.ElementType == EStarElementType.Reference)
						return ReferenceTemplate;

					// For period elements, PeriodType Year selects TemplatePeriodBase and Current
					// selects TemplateYearBase. Any other period type falls through to the
					// child-count check.
					if (view.StarElement !=null && view.StarElement.Dim != null  && view.StarElement.Dim.Type == EStarDimType.Period) {
						if (view.StarElement.PeriodType == EStarPeriodTypeElement.Year)
							return TemplatePeriodBase;

						if (view.StarElement.PeriodType == EStarPeriodTypeElement.Current)
							return TemplateYearBase;

					}

					// Every row that gets this far returns here: no children gives BaseTemplate,
					// and one or more gives AggregationTemplate.
					if (view.Children.Count == 0) {
						return BaseTemplate;
					}
					if (view.Children.Count > 0) {
						return AggregationTemplate;
					}

				}
			}

            // Reached only when the item is not a TreeGridDataContextHelper or its Record is not
            // an ElementTreeGridRow.
            return base.SelectTemplate(item, container);
        }
    }
}
