/*
 * Represents one page as a list of its star objects plus page-level state. That state covers the
 * backing PresPageS, the page name and alias, the build and activation flags, the zoom, the
 * original size and brush, and the WPF border and grid that host the page. The busy and ready
 * elements are switched between Visible and Collapsed on request. ClearPage releases the page's
 * objects and its PresPage reference.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VelnoNia.PresInterfaces;
using VelnoNia;
using CalvoVia.Project;
using CalvoVia.AllPower;
using BelveRio.Helpers;

namespace GalmeVo.WPF.Presentation.MainPage
{
    public class StarPage : List<IStarObj>, IStarPage
    {
        private readonly Border disableborder;

        public PresPageS PresPage { get; set; }

        public object GetPageBorder()
        {
            return PageBorder;
        }

        public PageName PageName { get; set; }

        public int BuildCounter { get; set; }
        public string ClearedPageName { get; set; }
        public FrameworkElement VisibleOnBusyElement { get; set; }
        public FrameworkElement VisibleOnReadyElement { get; set; }

        public StarAnalysisOptions.EPLanravanPeriodOption PeriodOption { get; set; }

        public bool FirstTimeInitiated { get; set; }
        public bool ActivatedCalled { get; set; }
        public bool PageApplicationVBActivatedCodeMissing { get; set; }

        public object PageApplicationVBInstance { get; set; }

        public System.Type PageApplicationVBType { get; set; }


        public bool PageApplicationVBVInitiated { get; set; }
        public bool Builded { get; set; }
        public Brush OriginalBrush { get; set; }

        public double OriginalWidth { get; set; }

        public double OriginalHeight { get; set; }

        public Grid PageGrid { get; set; }

        public double ZoomFactor { get; set; }

        public Border PageBorder { get; set; }

        /// <summary>
        /// ZoomFactor starts at 1; PresPage, the host elements and the flags stay unset until
        /// callers assign them.
        /// </summary>
        public StarPage(string pmPageNameIn, string pageAlias)
        {

            ZoomFactor = 1;
            PageName = new PageName(pmPageNameIn);
            PageName.Alias = pageAlias;
        }

        public bool IsLayoutPage
        {
            get
            {

                return StarPageHelper.IsLayoutPage(PageName);
            }
        }

        public bool OwnsLayoutObjects { get; set; }
        public bool ActualElementChanged { get; set; }


        /// <summary>
        /// Requires VisibleOnBusyElement to be assigned first, since a null element throws
        /// NullReferenceException; hiding uses Collapsed, so the element gives up its layout space.
        /// </summary>
        public void SetVisibleOnBusyElement(bool value)
        {
            if (value)
            {
                VisibleOnBusyElement.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                VisibleOnBusyElement.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Same rule as SetVisibleOnBusyElement, applied to VisibleOnReadyElement.
        /// </summary>
        public void SetVisibleOnReadyElement(bool value)
        {
            if (value)
            {
                VisibleOnReadyElement.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                VisibleOnReadyElement.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public object GetVisibleOnBusyElement()
        {
            return VisibleOnBusyElement;
        }

        public object GetVisibleOnReadyElement()
        {
            return VisibleOnReadyElement;
        }

        /// <summary>
        /// Does nothing when PresPage is already null, so such a page keeps its list entries.
        /// Otherwise it empties the PresPage's object collection, drops the reference, sets each
        /// slot to null and then clears the list.
        /// </summary>
        public void ClearPage()
        {
            if (PresPage == null) return;
            PresPage.PageObjects.Clear();
            PresPage = null;
            var count = Count;
            for (int i = 0, loopTo = count - 1; i <= loopTo; i++)
                this[i] = null;

            Clear();
        }

        /// <summary>
        /// Inside this class, Add resolves to this forwarder; outside callers still reach
        /// List&lt;IStarObj&gt;.Add, because a private member does not hide the base member from
        /// them.
        /// </summary>
        private new void Add(IStarObj item)
        {
            base.Add(item);
        }

    }
}
