namespace GalmeVo.WPF.StaticHelpers
{
    using System.Windows;
    using System.Windows.Media;

    public static class VisualTreeHelpers
    {
        /// <summary>
        /// Walks up the visual tree from child and returns the nearest ancestor of type T, not the
        /// child itself; null when the root is reached without a match.
        /// </summary>
        public static T FindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            var parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && parent is not T)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }
    }
}
