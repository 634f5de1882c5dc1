/*
 * Fills WPF combo boxes whose item templates are built in code with FrameworkElementFactory.
 * FillComboCube filters the incoming cubes by type, can add a placeholder "AllCubes" entry, and
 * labels each cube with a Segoe MDL2 glyph and a caption. It then sorts the wrappers for display
 * and returns the included cubes in input order. FillComboDefs binds import definitions to a grid
 * template that shows the definition caption and the cube caption side by side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using GalmeVo.WPF.Localization;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class ControlHelper
    {
        /// <summary>
        /// The item template binds to Image and Caption by name, so renaming either property breaks
        /// the display without a compile error.
        /// </summary>
        public class StarCubeWrapper
        {
            public string Image { get; set; }
            public string Caption { get; set; }
            public StarCube StarCube { get; set; }
        }

        public class CubeWrapperComparer : IComparer<StarCubeWrapper>
        {
            /// <summary>
            /// Equal captions, including two null captions, give 0. Otherwise the comparison uses
            /// the current culture and ignores case, and a null caption sorts before any string.
            /// For example, "sales" against "Sales" fails the equality test but still returns 0
            /// from string.Compare.
            /// </summary>
            public int Compare(StarCubeWrapper x, StarCubeWrapper y)
            {
                return x?.Caption == y?.Caption ? 0 : string.Compare(x?.Caption, y?.Caption, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// cubesIn is enumerated directly, while databasesIn and exceptCubeTypesIn may be null. The
        /// returned StarCubes holds the cubes that passed the filter, in input order, with the
        /// placeholder first if one was added.
        /// </summary>
        public static StarCubes FillComboCube(ComboBox cmbCube, StarDatabases databasesIn, StarCubes cubesIn, EStarCubeType[] exceptCubeTypesIn, bool addAllCubesIn = false)
        {
            var wrapCubes = new List<StarCubeWrapper>();
            var cubesDomain = new StarCubes();

            SetCubeComboTemplate(cmbCube);

            bool addedAllCubes = false;

            foreach (var cube in cubesIn)
            {
                bool addIt = true;
                string image = string.Empty;
                // Cube types without a case here keep an empty image, so their row shows no glyph.
                switch (cube.Type)
                {
                    case EStarCubeType.Currency:
                        image = "\uE8E9";
                        break;
                    case EStarCubeType.DataCube:
                        image = "\uF158";
                        break;
                    case EStarCubeType.QueryCube:
                        image = "\uE774";
                        break;
                    case EStarCubeType.Archive:
                        image = "\uED55";
                        break;
                    case EStarCubeType.Dictionary:
                        image = "\uED56";
                        break;
                }

                // Nicht alle Cube-Typen sollen reinkommen
                if (exceptCubeTypesIn != null)
                {
                    // An excluded cube is left out of both the combo and the returned collection.
                    if (exceptCubeTypesIn.Contains(cube.Type))
                        addIt = false;
                }

                if (addIt)
                {
                    // Fügt als Erstes "Alle Cubes" in die Liste ein
                    if (addAllCubesIn && !addedAllCubes)
                    {
                        // The placeholder is created at most once, just before the first cube that
                        // passes the filter. It takes that cube's database caption and the ID
                        // "-1". If no cube passes the filter, no placeholder is added. In the
                        // combo, the sort places it by its localized caption.
                        var acw = new StarCubeWrapper
                        {
                            Caption = "AllCubes".GetLocalized(),
                            StarCube = new StarCube { Caption = "AllCubes".GetLocalized(), CubeId = new CubeId { DatabaseCaption = cube.CubeId.DatabaseCaption, ID = "-1" } },
                            Image = "\uF158"
                        };
                        wrapCubes.Add(acw);
                        cubesDomain.Add(acw.StarCube);
                        addedAllCubes = true;
                    }

                    string cubeCaption = cube.Caption;

                    // The database name is added only when more than one database is given. For
                    // example, cube "Sales" in database "Prod" is shown as "Sales (Prod)". Only
                    // the display caption changes; the StarCube itself is not modified.
                    if (databasesIn?.Count > 1)
                        cubeCaption = cubeCaption + " (" + cube.CubeId.DatabaseCaption + ")";

                    wrapCubes.Add(new StarCubeWrapper { Caption = cubeCaption, StarCube = cube, Image = image });
                    cubesDomain.Add(cube);
                }
            }

            // Only the displayed wrappers are sorted; cubesDomain keeps the input order.
            wrapCubes.Sort(new CubeWrapperComparer());

            cmbCube.ItemsSource = null;
            cmbCube.SelectedIndex = 0;
            cmbCube.ItemsSource = wrapCubes;

            return cubesDomain;
        }

        /// <summary>
        /// Each call replaces the combo's ItemTemplate with a horizontal row: a 16-point glyph
        /// bound to Image, a space, then the text bound to Caption.
        /// </summary>
        private static void SetCubeComboTemplate(ComboBox comboBox)
        {
            FrameworkElementFactory framework = new FrameworkElementFactory(typeof(StackPanel));
            framework.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            FrameworkElementFactory factoryIcon = new FrameworkElementFactory(typeof(TextBlock));
            factoryIcon.SetBinding(TextBlock.TextProperty, new Binding("Image"));
            factoryIcon.SetValue(TextBlock.FontFamilyProperty, new FontFamily("Segoe MDL2 Assets"));
            factoryIcon.SetValue(TextBlock.FontSizeProperty, (double)16);

            FrameworkElementFactory factorySpace = new FrameworkElementFactory(typeof(TextBlock));
            factorySpace.SetValue(TextBlock.TextProperty, " ");

            FrameworkElementFactory factoryText = new FrameworkElementFactory(typeof(TextBlock));
            factoryText.SetBinding(TextBlock.TextProperty, new Binding("Caption"));

            framework.AppendChild(factoryIcon);
            framework.AppendChild(factorySpace);
            framework.AppendChild(factoryText);

            DataTemplate template = new DataTemplate();
            template.VisualTree = framework;

            comboBox.ItemTemplate = template;
        }

        /// <summary>
        /// The import-definition template binds Caption and CubeCaption by name; StarCube is not
        /// shown.
        /// </summary>
        public class ImportDefWrapper
        {
            public string Caption { get; set; }
            public string CubeCaption { get; set; }
            public StarCube StarCube { get; set; }
        }

        public static void FillComboDefs(ComboBox cmbDefListIn, List<ImportDefWrapper> allImportDefsIn)
        {
            SetImportDefsTemplate(cmbDefListIn);

            cmbDefListIn.ItemsSource = null;
            cmbDefListIn.SelectedIndex = 0;
            cmbDefListIn.ItemsSource = allImportDefsIn;
        }

        /// <summary>
        /// This overload binds the caller's ICollectionView, so any sorting, filtering or grouping
        /// on that view applies to the combo.
        /// </summary>
        public static void FillComboDefs(ComboBox cmbDefListIn, System.ComponentModel.ICollectionView _collectionViewIn)
        {
            SetImportDefsTemplate(cmbDefListIn);

            cmbDefListIn.ItemsSource = null;
            cmbDefListIn.SelectedIndex = 0;
            cmbDefListIn.ItemsSource = _collectionViewIn;
        }

        /// <summary>
        /// With the template removed, the combo uses the default display for its items.
        /// </summary>
        public static void ClearComboItemTemplate(ComboBox cmbDefListIn)
        {
            cmbDefListIn.ItemTemplate = null;
        }

        /// <summary>
        /// The Grid.Column values, not the order in which the children are appended, place the text
        /// blocks: the definition caption in column 0, the spacer in column 1 and the cube caption
        /// in column 2.
        /// </summary>
        public static void SetImportDefsTemplate(ComboBox comboBox)
        {
            FrameworkElementFactory framework = new FrameworkElementFactory(typeof(Grid));

            var columnDefinition0 = new FrameworkElementFactory(typeof(ColumnDefinition));
            columnDefinition0.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Auto));

            var columnDefinition1 = new FrameworkElementFactory(typeof(ColumnDefinition));
            columnDefinition1.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Auto));

            var columnDefinition2 = new FrameworkElementFactory(typeof(ColumnDefinition));
            columnDefinition2.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));

            framework.AppendChild(columnDefinition0);
            framework.AppendChild(columnDefinition1);
            framework.AppendChild(columnDefinition2);

            var factoryDef = new FrameworkElementFactory(typeof(TextBlock));
            factoryDef.SetBinding(TextBlock.TextProperty, new Binding("Caption"));
            factoryDef.SetValue(Grid.ColumnProperty, 0);

            var factoryEmpty = new FrameworkElementFactory(typeof(TextBlock));
            factoryEmpty.SetValue(TextBlock.TextProperty, " ");
            factoryEmpty.SetValue(Grid.ColumnProperty, 1);

            var factoryCube = new FrameworkElementFactory(typeof(TextBlock));
            factoryCube.SetBinding(TextBlock.TextProperty, new Binding("CubeCaption"));
            factoryCube.SetValue(Grid.ColumnProperty, 2);

            framework.AppendChild(factoryCube);
            framework.AppendChild(factoryEmpty);
            framework.AppendChild(factoryDef);

            DataTemplate template = new DataTemplate();
            template.VisualTree = framework;

            comboBox.ItemTemplate = template;
        }
	}
}
