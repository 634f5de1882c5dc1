using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.Controls
{
    /// <summary>
    /// A tool bar button that carries a badge text, such as the number of comments of a document.
    /// </summary>
    public class AppBarBadgeButton : Button
    {
        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register(nameof(Count), typeof(string), typeof(AppBarBadgeButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The badge text; an empty text shows no badge.
        /// </summary>
        public string Count
        {
            get { return (string)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }
    }
}
