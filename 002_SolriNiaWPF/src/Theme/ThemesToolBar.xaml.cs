/*
 * A theme search toolbar built around an auto-suggest text box. The constructor builds the XAML,
 * moves the context menu to the text box as a Cut/Copy/Paste menu, resolves services from the
 * shared container and keeps the suggestion popup sized to the toolbar. Choosing a suggestion
 * clears the search and asks ThemesPanel to open that theme item. actualSearch keeps the last
 * typed text, which focusing the box brings back. The clear button, Escape and a chosen suggestion
 * all reset it to empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Query;
using GalmeVo.WPF.CommonControls.Helpers;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using System.Windows.Input;
using GalmeVo.WPF.Presentation.Server;
using System.Runtime.InteropServices;
using Unity;

namespace SolriNia.WPF.Theme
{
    public partial class ThemesToolBar : IDisposable
    {
        #region Properties

        public ThemesCompositeControl ThemesCompositeControl { get; set; }

        public ThemesPanel ThemesPanel { get; set; }

        #region Private Properties

        private readonly IAdhocConfigService _adHocConfigService;

        private readonly IDialogService _dialogService;

        private readonly WcfConnector _wcfConnector;

        private readonly WcfServerFunctions _wcfServerFunctions;

        /// <summary>
        /// true after Dispose() has been fully executed
        /// </summary>
        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Only changes when the text has no "»". Example: typing "abc" stores "abc"; if the text
        /// then becomes "a » b", "abc" stays, and on focus the box shows "abc" again.
        /// </summary>
        private string actualSearch = string.Empty;
        private List<string> productSource = new List<string>();
        #endregion
        #endregion

        #region Constructors

        public ThemesToolBar()
        {
            InitializeComponent();
            // The menu sits on the text box, and the toolbar's own ContextMenu is set to null, so
            // only the text box offers one.
            AutoSuggestBox.ContextMenu = GetContextMenu();
            ContextMenu = null;

            _adHocConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            _wcfServerFunctions = StaticInstances.Container.Resolve<WcfServerFunctions>();
            SizeChanged += ThemesToolBar_SizeChanged;
        }

        private void ThemesToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The popup is looked up by template part name and is null if the template has no such
            // part. When found, it is made 10 units narrower than the toolbar, e.g. 400 gives 390.
            var popup = AutoSuggestBox.Template.FindName("PART_Popup", AutoSuggestBox) as System.Windows.Controls.Primitives.Popup;
            if (popup != null)
                popup.Width = ActualWidth - 10;
        }
        private ContextMenu GetContextMenu()
        {
            var ret = new ContextMenu();

            var cut = new MenuItem { Header = @"Cut".GetLocalized(), InputGestureText = @"CtrlX".GetLocalized(), Icon = GeneralHelper.TextBlockSegoe("\xE8C6") };
            cut.Click += Cut;
            ret.Items.Add(cut);
            var copy = new MenuItem { Header = @"Copy".GetLocalized(), InputGestureText = @"CtrlC".GetLocalized(), Icon = GeneralHelper.TextBlockSegoe("\xE8C8") };
            copy.Click += Copy;
            ret.Items.Add(copy);
            var paste = new MenuItem { Header = @"Paste".GetLocalized(), InputGestureText = @"CtrlV".GetLocalized(), Icon = GeneralHelper.TextBlockSegoe("\xE77F") };
            paste.Click += Paste;
            ret.Items.Add(paste);
            return ret;
        }
        private void Cut(object pmSender, RoutedEventArgs pmE)
        {
            // The whole text is selected first, so Cut and Copy always act on all of it, whatever
            // the user had selected.
            AutoSuggestBox.Select(0, AutoSuggestBox.Text.Length);
            AutoSuggestBox.Cut();
        }

        private void Copy(object pmSender, RoutedEventArgs pmE)
        {
            AutoSuggestBox.Select(0, AutoSuggestBox.Text.Length);
            AutoSuggestBox.Copy();
        }

        private void Paste(object pmSender, RoutedEventArgs pmE)
        {
            // No select-all here, so pasting uses the box's current caret or selection.
            AutoSuggestBox.Paste();
        }
        #endregion



        #region Public Methods
        public void ExitSearch()
        {

        }
        /// <summary>
        /// Runs only for a non-null new value on an SfTextBoxExt with a chosen suggestion
        /// (SuggestionIndex is not -1) whose item is a string. The search is cleared before the
        /// await, and ConfigureAwait(true) resumes on the UI context, where the control lives.
        /// </summary>
        private async void AutoSuggestBoxOnQuerySubmitted(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;

            if (d is not Syncfusion.Windows.Controls.Input.SfTextBoxExt)
                return;

            var autoSuggestBox = d as Syncfusion.Windows.Controls.Input.SfTextBoxExt;

            if (autoSuggestBox.SuggestionIndex != -1)
            {
                string suggestion = autoSuggestBox.SelectedItem as string;
                
                if (suggestion != null)
                {
                    AutoSuggestBox.Text = actualSearch = string.Empty;
                    BtnClearSearch.Visibility = Visibility.Collapsed;
                    await ThemesPanel.OpenThemeAndThemeItem(suggestion).ConfigureAwait(true);
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed guard makes repeated calls no-ops. The composite control is disposed and
        /// then set to null so that later code cannot reach a disposed instance through the
        /// property.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();

                AutoSuggestBox?.Dispose();
                ThemesCompositeControl?.Dispose();
                ThemesCompositeControl = null;
            }

            rtDisposed = true;
        }

        private void BtnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            AutoSuggestBox.Text = actualSearch = string.Empty;
            BtnClearSearch.Visibility = Visibility.Collapsed;
        }

        private void AutoSuggestBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The clear button shows only while there is text, e.g. "a" shows it and "" hides it.
            BtnClearSearch.Visibility = AutoSuggestBox.Text.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
            if(!AutoSuggestBox.Text.Contains("»"))
            {
                actualSearch = AutoSuggestBox.Text;
            }
        }

        private void AutoSuggestBox_GotFocus(object sender, RoutedEventArgs e)
        {
            AutoSuggestBox.Text = actualSearch;
        }

        private void AutoSuggestBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape clears both the visible text and the stored search, the same as the clear
            // button.
            if (e.Key == System.Windows.Input.Key.Escape )
            {
                AutoSuggestBox.Text = actualSearch = string.Empty;
                BtnClearSearch.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
