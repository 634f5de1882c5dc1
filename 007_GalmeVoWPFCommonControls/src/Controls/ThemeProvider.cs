/*
 * Holds two Brush dependency properties, one for tree view item foreground and one for combo tree
 * view item foreground, both defaulting to black. Because they are dependency properties,
 * templates can bind to them and pick up new brushes at runtime.
 */
using System.Windows;
using System.Windows.Media;

namespace GalmeVo.WPF.CommonControls.Controls
{
    public class ThemeProvider : DependencyObject
    {
        /// <summary>
        /// The default black brush is shared by every instance until a value is set on a particular
        /// one.
        /// </summary>
        public static readonly DependencyProperty TreeViewItemForegroundProperty =
            DependencyProperty.Register("TreeViewItemForeground", typeof(Brush), typeof(ThemeProvider), new PropertyMetadata(Brushes.Black));

        public Brush TreeViewItemForeground
        {
            get => (Brush)GetValue(TreeViewItemForegroundProperty);
            set => SetValue(TreeViewItemForegroundProperty, value);
        }
        
        public static readonly DependencyProperty ComboTreeViewItemForegroundProperty =
            DependencyProperty.Register("ComboTreeViewItemForeground", typeof(Brush), typeof(ThemeProvider), new PropertyMetadata(Brushes.Black));

        public Brush ComboTreeViewItemForeground
        {
            get => (Brush)GetValue(ComboTreeViewItemForegroundProperty);
            set => SetValue(ComboTreeViewItemForegroundProperty, value);
        }
    }
}
