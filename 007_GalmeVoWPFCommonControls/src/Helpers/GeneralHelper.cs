using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Themes;
using static GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.EAnalysisDeviationOptions;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Threading;

#nullable enable

namespace GalmeVo.WPF.CommonControls.Helpers
{
    /// <summary>
    /// The ComboBox helpers touch WPF controls, so they must run on those controls' UI thread.
    /// </summary>
    public static class GeneralHelper
    {
        #region Enums

        /// <summary>
        /// Welche Abweichung wird angezeigt?
        /// </summary>
        public enum EAnalysisDeviationOptions
        {
            None,               // Keine Abweichung
            DeviationAbsolute,  // Absolute Abweichung
            DeviationPercent,   // Prozentuale Abweichung
            FulFillment,         // Ist-Wert im Verhältnis zum Plan-Wert
        }

        #endregion Enums


        #region Methods

        // Converts bool? to bool
        public static bool ConvertToBool(bool? pmNullableBoolValue)
        {
            // Null maps to false.
            return pmNullableBoolValue.GetValueOrDefault();
        }

        public static int ConvertDoubleToInt(double doubleValueIn)
        {
            // Stays 0 for NaN, which fails every comparison below.
            int resultValue = 0;
            try
            {
                // Check current 32 bit range
                if (Int32.MaxValue > doubleValueIn && Int32.MinValue < doubleValueIn)
                {
                    // Convert.ToInt32 rounds half to even: 2.5 gives 2, 3.5 gives 4.
                    resultValue = Convert.ToInt32(doubleValueIn);
                }
                else
                {
                    // Values at or beyond a bound clamp to it, e.g. 3e9 gives Int32.MaxValue.
                    if (Int32.MaxValue <= doubleValueIn)
                    {
                        resultValue = Int32.MaxValue;
                    }
                    else
                    {
                        if (Int32.MinValue >= doubleValueIn)
                        {
                            resultValue = Int32.MinValue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            return resultValue;
        }

        /// <summary>
        /// Füllt alle in der List-Parameter angegebenen Themes in die übergebene Combo-Box.
        /// </summary>
        /// <param name="pmComboBox">ComboBox</param>
        /// <param name="pmLThemes">List</param>
        /// <param name="pmSelThemeId">Aktuell selektiertes Theme</param>
        /// <param name="pmShowInitItem">Falls true wird erster Combo-Eintrag mit Strichpunkten angezeigt, ansonsten nicht.</param>
        public static void FillComboBoxWithThemeItems(ComboBox pmComboBox, List<LanravanThemeItem> pmLThemes, string? pmSelThemeId, bool pmShowInitItem = true)
        {
            if (pmComboBox.Items != null)
            {
                pmComboBox.Items.Clear();

                if (pmShowInitItem)
                {
                    ComboBoxItem firstItem = new ComboBoxItem
                    {
                        Content = "----",
                        IsSelected = true
                    };
                    pmComboBox.Items.Add(firstItem);

                    pmComboBox.SelectedItem = firstItem;
                }

                foreach (LanravanThemeItem themeItem in pmLThemes)
                {
                    ComboBoxItem item = new ComboBoxItem
                    {
                        DataContext = themeItem,
                        Content = themeItem.Caption
                    };
                    pmComboBox.Items.Add(item);
                    // A match replaces the placeholder selection. If several themes match, the
                    // last one stays selected. Without a placeholder and without a match, this
                    // method selects nothing.
                    if (!(pmSelThemeId is null) && themeItem.ResourceID.Equals(pmSelThemeId))
                    {
                        item.IsSelected = true;
                        pmComboBox.SelectedItem = item;
                    }
                }
            }
        }


        // Überprüft ob eine übergebene Dimension in den PresElementSetting und deren PresElement-Setting die Eigenschaft DontShowCombo
        // explizit auf true enthält. Ist das der Fall, dann wird die Dimension nicht angezeigt. Dies gilt generell für das Element, d.h.
        // falls 2 mal die gleiche Dimension verwendet wird, wird sie in beiden nicht angezeigt.
        public static bool CheckDimFromComboElementSettings(StarDim pmDimIn, List<PresElementSetting>? pmComboElementSettingsIn)
        {
            bool retValue = false;

            if (pmComboElementSettingsIn != null)
            {
                foreach (PresElementSetting presElementSetting in pmComboElementSettingsIn)
                {
                    if (presElementSetting.DimId != null)
                    {
                        DimId currDimId = presElementSetting.DimId;
                        if (pmDimIn.DimId.EqualsWoView(currDimId))
                        {
                            // The first setting whose DimId matches by EqualsWoView decides, and
                            // true means DontShowCombo is false. No matching setting, or a null
                            // list, gives false.
                            retValue = !presElementSetting.DontShowCombo;
                            break;
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Füllt die übergebene ComboBox mit dem in den übergebenen StarCubes enthaltenen StarCubes.
        /// </summary>
        /// <param name="pmComboBox">ComboBox</param>
        /// <param name="pmStarCubes">List aller StarCubes</param>
        /// <param name="pmStarCubeType">Gewünschter Typ des StarCubes</param>
        /// <param name="pmSelectedCubeId">Aktueller(letzter) StarCubeId</param>
        /// <param name="aktCube">Cube, welcher aktuell angezeigt wird und somit nicht in Combo angezeigt werden soll um 2 mal den gleichen Cube in der Combo zu vermeiden.</param>
        /// <param name="pmWithInitItem">Falls true wird erster Combo-Eintrag mit Strichpunkten angezeigt, ansonsten nicht.</param> 
        public static void FillCubeCombo(ComboBox pmComboBox, StarCubes pmStarCubes, EStarCubeType pmStarCubeType, string pmSelectedCubeId, StarCube? aktCube, bool pmWithInitItem = false)
        {
            if (pmComboBox.Items != null && pmStarCubes != null)
            {
                pmComboBox.Items.Clear();

                if (pmWithInitItem)
                {
                    // DataContext is set to null explicitly so the placeholder does not inherit
                    // the ComboBox's DataContext. GetSelectedDataContext and GetSelectedStarCube
                    // then return null for it.
                    pmComboBox.Items.Add(new ComboBoxItem
                        { Content = "----", DataContext = null });
                }

                bool selectedCubeIdFound = false;
                foreach (StarCube starCube in pmStarCubes)
                {
                    // Combo kann über HandleRightclick mit Context-CubeId-Infos des aktuellen Cubes befüllt werden. Somit wird ... 
                    // ... der Cube, welcher angezeigt wird, auch nicht mehr in dieser Combo angezeigt.
                    if (!starCube.CubeId.ID.Equals(aktCube?.CubeId.ID) || !starCube.CubeId.DatabaseCaption.Equals(aktCube.CubeId.DatabaseCaption))
                    {
                        if (starCube.Type == pmStarCubeType)
                        {
                            ComboBoxItem item = new ComboBoxItem
                            {
                                Content = starCube.Caption,
                                DataContext = starCube
                            };
                            pmComboBox.Items.Add(item);

                            // Gemerkten Cube selektieren
                            if (!string.IsNullOrEmpty(pmSelectedCubeId))
                            {
                                // Matched by ID only, not by DatabaseCaption. If several cubes
                                // match, the last one stays selected.
                                if (starCube.CubeId.ID.Equals(pmSelectedCubeId))
                                {
                                    item.IsSelected = true;
                                    pmComboBox.SelectedItem = item;
                                    selectedCubeIdFound = true;
                                }
                            }
                        }
                    }
                }

                // Falls back to the placeholder at index 0 when the remembered cube was not found.
                // Without a placeholder, nothing is selected here.
                if (pmWithInitItem && !selectedCubeIdFound)
                {
                    ((ComboBoxItem)pmComboBox.Items[0]).IsSelected = true;
                    pmComboBox.SelectedIndex = 0;
                }
            }
        }

        public static object? GetSelectedDataContext(ComboBox pmComboBoxIn)
        {
            object? retValue = null;

            // Only ComboBoxItem entries carry data here. Any other selection, or a null
            // DataContext, returns null.
            if (pmComboBoxIn.SelectedItem is ComboBoxItem selectedComboItem && selectedComboItem.DataContext != null)
            {
                retValue = selectedComboItem.DataContext;
            }

            return retValue;
        }

        /// <summary>
        /// Gibt den in der Combo recherchierten StarCube (oder null) zurück
        /// </summary>
        /// <param name="pmComboBox"></param>
        /// <returns></returns>
        public static StarCube? GetSelectedStarCube(ComboBox pmComboBox)
        {
            object? dataContext = GetSelectedDataContext(pmComboBox);
            StarCube? retValue = null;
            // Any other DataContext, including the placeholder's null, gives null.
            if (dataContext is StarCube)
            {
                retValue = dataContext as StarCube;
            }

            return retValue;
        }

        /// <summary>
        /// Index der gewählten Skalierungsoptions
        /// </summary>
        /// <param name="pmScaleType"></param>
        /// <returns></returns>
        public static int GetSelectedAnalysisScalingOption(StarAnalysisOptions.EScaleType pmScaleType)
        {
            // Index order is None 0, Auto 1, Thousand 2, Million 3, Milliard 4. The default 1
            // covers Auto and any other value.
            int retValue = 1;

            if (pmScaleType == StarAnalysisOptions.EScaleType.None)
            {
                retValue = 0;
            }
            else if (pmScaleType == StarAnalysisOptions.EScaleType.Thousand)
            {
                retValue = 2;
            }
            else if (pmScaleType == StarAnalysisOptions.EScaleType.Million)
            {
                retValue = 3;
            }
            else if (pmScaleType == StarAnalysisOptions.EScaleType.Milliard)
            {
                retValue = 4;
            }

            return retValue;
        }

        /// <summary>
        /// Index der gewählten Decimal
        /// </summary>
        /// <param name="pmDecimals"></param>
        /// <param name="pmMaxDecimal"></param>
        /// <returns></returns>
        public static int GetSelectedAnalysisDecimalPlaces(int pmDecimals, int pmMaxDecimal)
        {
            // Negative maps to index 0. Zero and positive values shift by one and are capped at
            // pmMaxDecimal + 1. With pmMaxDecimal 4: 0 gives 1, 1 gives 2, 7 gives 5.
            if (pmDecimals < 0)
            {
                return 0;
            }

            if (pmDecimals > pmMaxDecimal)
            {
                return pmMaxDecimal + 1;
            }

            return pmDecimals + 1;
        }

        /// <summary>
        /// Leifert ScaleType aus dem übergebenen String
        /// </summary>
        /// <param name="pmScaleTypeAsString"></param>
        /// <returns></returns>
        public static StarAnalysisOptions.EScaleType GetEScaleTypeFromString(string? pmScaleTypeAsString)
        {
            // Input must equal the caption exactly as the current language localizes it, case
            // included. Null or unmatched text gives None.
            StarAnalysisOptions.EScaleType retValue = StarAnalysisOptions.EScaleType.None;

            if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals("None".GetLocalized()))
            {
                retValue = StarAnalysisOptions.EScaleType.None;
            }
            else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals("Auto".GetLocalized()))
            {
                retValue = StarAnalysisOptions.EScaleType.Auto;
            }
            else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals("Thousand".GetLocalized()))
            {
                retValue = StarAnalysisOptions.EScaleType.Thousand;
            }
            else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals("Million".GetLocalized()))
            {
                retValue = StarAnalysisOptions.EScaleType.Million;
            }
            else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals("Milliard".GetLocalized()))
            {
                retValue = StarAnalysisOptions.EScaleType.Milliard;
            }

            return retValue;
        }


        /// <summary>
        /// TextBlock mit Segoe Icons + freie Wahl der Fontsize
        /// </summary>
        /// <param name="segoeText"></param>
        /// <returns></returns>
        public static TextBlock TextBlockSegoe(string segoeText)
        {
            // segoeText holds glyph characters of the Segoe MDL2 Assets icon font. The default
            // size is 15.
            TextBlock retValue = new TextBlock
            {
                FontFamily = new FontFamily("Segoe MDL2 Assets"),
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Text = segoeText
            };
            return retValue;
        }

        public static TextBlock TextBlockSegoe(string segoeText, double fontSize)
        {
            TextBlock retValue = new TextBlock
            {
                FontFamily = new FontFamily("Segoe MDL2 Assets"),
                FontSize = fontSize,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Text = segoeText
            };
            return retValue;
        }

        /// <summary>
        ///  Payout Combo mit Types aus angegebenem Enum füllen.
        /// </summary>
        public static void FillComboWithEnum<T>(this ComboBox comboBox, string enumName = null)
        {
            // Items are appended, not cleared, so a second call duplicates them. Order follows the
            // enum's underlying values, each value once under its first declared name.
            foreach (object type in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
            {
                AddOneElement<T>(comboBox, type, enumName);
            }
        }
        public static void FillComboWithEnum<T>(this ComboBoxAdv comboBox, string enumName = null)
        {
            foreach (object type in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
            {
                AddOneElement<T>(comboBox, type, enumName);
            }
        }
        public static void AddOneElement<T>(this ComboBox comboBox, object type, string enumName = null)
        {
            if (type == null)
                return;

            string typeString = CalvoVia.Functions.EnumUtils.FirstName((Enum)type);

            if (string.IsNullOrEmpty(enumName))
            {
                typeString = typeString.GetLocalized();
            }
            else
            {
                // The localization key is "enumName.MemberName"; with a null or empty enumName the
                // bare member name is the key. DataContext keeps the boxed enum value that
                // SelectItemInComboBox matches on.
                typeString = (enumName + "." + typeString).GetLocalized();
            }

            ComboBoxItem item = new ComboBoxItem { DataContext = type, Content = typeString };
            comboBox.Items.Add(item);
        }
        public static void AddOneElement<T>(this ComboBoxAdv comboBox, object type, string enumName = null)
        {
            if (type == null)
                return;


            string typeString = CalvoVia.Functions.EnumUtils.FirstName((Enum)type);

            if (string.IsNullOrEmpty(enumName))
            {
                typeString = typeString.GetLocalized();
            }
            else
            {
                // Same key scheme as the ComboBox overload.
                typeString = (enumName + "." + typeString).GetLocalized();
            }

            ComboBoxItemAdv item = new ComboBoxItemAdv { DataContext = type, Content = typeString };
            comboBox.Items.Add(item);
        }

        /// <summary>
        /// AutoGeneratingColumn handler of a grid that makes a column of each property: an enum value
        /// shows by its first declared name, any other value as it is.
        /// </summary>
        public static void ShowEnumsByFirstName(object sender, Syncfusion.UI.Xaml.Grid.AutoGeneratingColumnArgs e)
        {
            e.Column.DisplayBinding = new System.Windows.Data.Binding(e.Column.MappingName) { Converter = new GalmeVo.WPF.Converters.Converters.EnumFirstNameConverter() };
        }
        public static void ShowEnumsByFirstName(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.PropertyType.IsEnum)
            {
                e.Column = new DataGridTextColumn { Header = e.Column.Header, Binding = new System.Windows.Data.Binding(e.PropertyName) { Converter = new GalmeVo.WPF.Converters.Converters.EnumFirstNameConverter() } };
            }
        }

        /// <summary>
        /// The first element of the given type below parentIn in the visual tree, depth first; null when there is none.
        /// </summary>
        public static T FindVisualChildOfType<T>(this DependencyObject parentIn) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parentIn); i++)
            {
                var child = VisualTreeHelper.GetChild(parentIn, i);
                var found = child as T ?? child.FindVisualChildOfType<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Selektiert Element in der übergebenen Combobox, dessen Datacontext die Enum "type" repräsentiert.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="comboBoxIn"></param>
        /// <param name="type"></param>
        public static void SelectItemInComboBox<T>(this ComboBox comboBoxIn, object type)
        {
            int itemIndex = 0;
            string typeString = Enum.GetName(typeof(T), type);
            foreach (object? item in comboBoxIn.Items)
            {
                // Matched by member name, not by object identity. itemIndex counts every item,
                // including ones skipped here, so it stays aligned with Items. No match leaves the
                // selection unchanged.
                if (item is ComboBoxItem comboBoxItem && comboBoxItem.DataContext != null && Enum.GetName(typeof(T), comboBoxItem.DataContext) == typeString)
                {
                    comboBoxIn.SelectedIndex = itemIndex;
                    return;
                }

                itemIndex++;
            }
        }

        public static void SelectItemInComboBox<T>(ComboBoxAdv comboBoxIn, object type)
        {
            int itemIndex = 0;
            string typeString = Enum.GetName(typeof(T), type);
            foreach (object? item in comboBoxIn.Items)
            {
                // Same matching and indexing rule as the ComboBox overload.
                if (item is ComboBoxItemAdv comboBoxItem && comboBoxItem.DataContext != null && Enum.GetName(typeof(T), comboBoxItem.DataContext) == typeString)
                {
                    comboBoxIn.SelectedIndex = itemIndex;
                    return;
                }

                itemIndex++;
            }
        }

        /// <summary>
        /// Die Methode erstellt einen flachen Member-String
        /// </summary>
        /// <param name="memListIn"></param>
        /// <param name="aliasOrKeyIn"></param>
        /// <returns></returns>
        public static List<string>? CreateFlatMemberList(List<StarElement>? memListIn, int aliasOrKeyIn)
        {
            if (memListIn == null)
            {
                return null;
            }

            // One entry per element, in order; an entry is null where the member or its caption is
            // null. A null list returns null, not an empty list.
            return memListIn.Select(mem => CreateMemberEntry(mem, aliasOrKeyIn)).ToList();
        }

        /// <summary>
        /// Aus StarElement wird ein flachen Member-String-Eintrag erstellt entweder mit Member-Caption, Key oder Alias
        /// </summary>
        /// <param name="memIn"></param>
        /// <param name="aliasOrKeyIn"></param>
        /// <returns></returns>
        public static string? CreateMemberEntry(StarElement? memIn, int aliasOrKeyIn)
        {
            string? retValue = null;

            // Index 0 = member.Caption, Index 1 = member.Captions[0]
            if (aliasOrKeyIn > 0)
            {
                // A positive value n reads Captions[n - 1], so 1 yields Captions[0]. An index
                // beyond the list gives null, which then falls back to Caption.
                int aliasIndex = aliasOrKeyIn - 1;
                retValue = memIn?.Captions?.Count > aliasIndex ? memIn.Captions[aliasIndex] : null;
            }
            else if (aliasOrKeyIn < 0)
            {
                // Negative values count keys from one: -1 gives Keys[0], -3 gives Keys[2].
                int keyIndex = (-aliasOrKeyIn) - 1;
                retValue = memIn?.Keys?.Count > keyIndex ? memIn.Keys[keyIndex] : null;
            }

            // Hier noch mit Memcaption auffüllen falls Alias- oder Key-Werte leer sind
            if (aliasOrKeyIn == 0 || string.IsNullOrEmpty(retValue))
            {
                retValue = memIn?.Caption;
            }

            return retValue;
        }

        public static void DoEvents()
        {
            if (Application.Current == null) return;

            // Invoke from the UI thread blocks until this empty action runs at Background
            // priority, so pending work of higher priority, such as input and rendering, is
            // processed first. Does nothing when no Application exists.
            Application.Current.Dispatcher.Invoke(new Action(()=> {}), DispatcherPriority.Background);
        }

        #endregion 
    }

    /// <summary>
    /// Color is the single store behind ARGB, Hex and Rgb. Hex is "#AARRGGBB", so A255 R16 G32 B48
    /// gives "#FF102030".
    /// </summary>
    public class NamedColor
    {
        public string Name { get; set; }

        /// <summary>
        /// Eigentliche Color-Eigenschaft
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Farbe als string
        /// </summary>
        public string Farbe { get; set; }

        /// <summary>
        /// Color wird in einem ARGB-String verpackt und getrennt mit "-"
        /// </summary>
        public string ARGB
        {
            get => $"{this.Color.A}-{this.Color.R}-{this.Color.G}-{this.Color.B}";
            set
            {
                // The alpha part rgba[0] is skipped and alpha is always set to 255, so
                // "128-10-20-30" reads back as "255-10-20-30". Fewer than four parts throws
                // IndexOutOfRangeException; a part that is not numeric or lies outside 0-255 makes
                // Convert.ToByte throw.
                string[] rgba = value.Split('-');
                byte r = Convert.ToByte(rgba[1]);
                byte g = Convert.ToByte(rgba[2]);
                byte b = Convert.ToByte(rgba[3]);
                this.Color = Color.FromArgb(255, r, g, b);
            }
        }

        /// <summary>
        /// Color wird in einem HEX-String verpackt
        /// </summary>
        public string Hex => $"#{this.Color.A:X2}{this.Color.R:X2}{this.Color.G:X2}{this.Color.B:X2}";

        /// <summary>
        /// RGB wird getrennt mit "-"
        /// </summary>
        public string Rgb
        {
            get => $"{this.Color.R}-{this.Color.G}-{this.Color.B}";
            set
            {
                // Takes the first three parts as R, G and B, ignores any further parts and resets
                // alpha to 255. Fewer than three parts, or a part outside 0-255, throws.
                string[] rgba = value.Split('-');
                byte r = Convert.ToByte(rgba[0]);
                byte g = Convert.ToByte(rgba[1]);
                byte b = Convert.ToByte(rgba[2]);
                Color = Color.FromArgb(255, r, g, b);
            }
        }
    }
}
