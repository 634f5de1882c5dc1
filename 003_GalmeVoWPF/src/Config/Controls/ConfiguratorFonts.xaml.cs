/*
 * Lets the user choose which installed system fonts the application offers and set a default font.
 * It keeps two lists: fontNames holds sorted installed fonts not yet chosen, and usedFonts holds
 * the chosen ones. SetData seeds usedFonts from the settings and takes those names out of
 * fontNames. The Add and Delete buttons move single names between the lists and refresh the font
 * editor. UpdateData writes the chosen names, and the default font if one was set, back into the
 * same settings object.
 */
using Microsoft.Win32.SafeHandles;
using BelveRio.CommonControls;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CalvoVia.MetaInfos;
using BelveRio.Infrastructure;

#nullable disable
namespace GalmeVo.WPF.Config.Controls;

public partial class ConfiguratorFonts : UserControl, IConfiguratorFonts
{
    /// <summary>
    /// Starts with every installed font family and then loses each name that is chosen. Both lists
    /// are plain Lists with no change notification, so the list boxes are rebound by hand after
    /// each change.
    /// </summary>
    private List<string> fontNames;
    private List<string> usedFonts;
    private StarGenSettings rtStarGenSettings;
    private bool rtDisposed;
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
    
    public ConfiguratorFonts()
    {
        InitializeComponent();
        fontNames = new List<string>();
        foreach (FontFamily family in Fonts.SystemFontFamilies)
        {
            fontNames.Add(family.Source);
        }
        // Sorting here and again after each delete keeps the available list alphabetical. Add only
        // removes an item, which keeps the order intact.
        fontNames.Sort();
        lbExistsFonts.SelectionChanged += LbExistsFonts_SelectionChanged;
        lbUsedFonst.SelectionChanged += LbUsedFonts_SelectionChanged;
        ctlGeneralFontData.InitFonts();
    }

    public bool CheckUpdateData()
    {
        return true;
    }

    public void Init()
    {
        return;
    }

    public void OnNavigatedFrom(object parameter)
    {
        return;
    }

    public void OnNavigatedTo(object parameter)
    {
        return;
    }

    public void SetData(StarGenSettings starGenSettings)
    {
        rtStarGenSettings = starGenSettings;
        usedFonts = new List<string>();
        
        usedFonts = new List<string>();
        usedFonts.AddRange(starGenSettings.AvailableFontNames);
        foreach (var item in usedFonts)
        {
            // Removing the chosen names keeps a font from appearing in both lists. A chosen name
            // that is not installed is simply not found.
            fontNames.Remove(item);
        }
        // Ending at -1 leaves neither list with a selection once the sources are bound, so the
        // selection handlers start from an unselected state.
        lbExistsFonts.SelectedIndex = lbUsedFonst.SelectedIndex = 0;
        lbExistsFonts.ItemsSource = fontNames;
        lbUsedFonst.ItemsSource = usedFonts;
        lbExistsFonts.SelectedIndex = lbUsedFonst.SelectedIndex = -1;
        
        if (starGenSettings.DefaultAppearance?.FontData != null)
        {
            ctlGeneralFontData.Init(starGenSettings.DefaultAppearance.FontData);  
        }
    }

    public void UpdateData(Action<StarGenSettings> afterUpdateAction)
    {
        // Copies the current chosen list into the settings as an array, so later edits to
        // usedFonts do not change it.
        rtStarGenSettings.AvailableFontNames = usedFonts.ToArray();
        var effectiveFont = ctlGeneralFontData.GetFontData();
        if (effectiveFont != null)
        {
            // The default appearance is replaced with a new one holding only this font when a name
            // is set or the size is positive. For example, a null name with size 0 leaves the
            // existing DefaultAppearance untouched.
            if (effectiveFont.Name != null || effectiveFont.SizeInPoints > 0)
            {
                rtStarGenSettings.DefaultAppearance = new CalvoVia.Appearance.PresAppearance();
                rtStarGenSettings.DefaultAppearance.FontData = effectiveFont;
            }
        }

        afterUpdateAction(rtStarGenSettings);
    }
    
    public void UpdateDataTileControl()
    {
    }

    private void LbUsedFonts_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        DeleteFontBtn.IsEnabled = false;
        // Delete is enabled only past index 7, so the first eight chosen fonts can never be
        // removed with the button. Selecting index 8 enables it, while index 7 or -1 keeps it
        // disabled.
        if (lbUsedFonst.SelectedIndex > 7)
        {
            DeleteFontBtn.IsEnabled = true;
        }
    }

    private void LbExistsFonts_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        AddFontBtn.IsEnabled = false;
        if (lbExistsFonts.SelectedIndex >= 0)
        {
            AddFontBtn.IsEnabled = true;
        }
    }

    private void lbExistsFonts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Raising Click on the Add button makes a double-click follow the same path as pressing
        // Add, including its selection check.
        AddFontBtn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, AddFontBtn));
    }

    private void DeleteFontBtn_Click(object sender, RoutedEventArgs e)
    {
        if (lbUsedFonst.SelectedIndex >= 0)
        {
            // The name is read from the list box before RemoveAt, while the selected index still
            // points at it.
            fontNames.Add(lbUsedFonst.Items[lbUsedFonst.SelectedIndex].ToString());
            usedFonts.RemoveAt(lbUsedFonst.SelectedIndex);
            // Nulling both sources before assigning them again makes the list boxes show the
            // changed Lists, since they raise no change events.
            lbExistsFonts.ItemsSource = null;
            lbUsedFonst.ItemsSource = null;
            fontNames.Sort();
            lbExistsFonts.ItemsSource = fontNames;
            lbUsedFonst.ItemsSource = usedFonts;
            // The font editor is given the updated chosen list so it offers only those fonts.
            ctlGeneralFontData.InitFonts(usedFonts);
        }
    }

    private void AddFontBtn_BtnClick(object sender, RoutedEventArgs e)
    {
        if (lbExistsFonts.SelectedIndex >= 0)
        {
            usedFonts.Add(lbExistsFonts.Items[lbExistsFonts.SelectedIndex].ToString());
            // The index is read before the rebind, so it still matches the item that was just
            // copied to usedFonts.
            fontNames.RemoveAt(lbExistsFonts.SelectedIndex);
            lbExistsFonts.ItemsSource = null;
            lbUsedFonst.ItemsSource = null;
            lbExistsFonts.ItemsSource = fontNames;
            lbUsedFonst.ItemsSource = usedFonts;
            ctlGeneralFontData.InitFonts(usedFonts);
        }
    }

    private void ButtonReset_Click(object sender, RoutedEventArgs e)
    {
        // Replaces the stored default appearance with a fresh PresAppearance and reloads the
        // editor from its font data, so the previous default is dropped right away and not at
        // UpdateData.
        rtStarGenSettings.DefaultAppearance = new CalvoVia.Appearance.PresAppearance();
        ctlGeneralFontData.Init(rtStarGenSettings.DefaultAppearance.FontData);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            rtHandle.Dispose();
        }

        rtDisposed = true;
    }
}
