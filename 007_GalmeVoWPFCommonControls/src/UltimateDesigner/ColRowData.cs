/*
 * Holds one StarUltimateColRow together with its key, caption, button text and a type string.
 * Setting ResolvedTyp is the main path: it parses the string into the row's ColRowType, and then
 * either clears the key fields or invokes the RebuildKeys command, depending on the type. The
 * nested renderer makes combo box cells open their list when editing starts.
 */
using BelveRio.MVVM;
using System;
using System.Windows;
using System.Windows.Input;
using CalvoVia.AllPower;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    public class ColRowData: ViewModelBase
    {
        #region declarations
        /// <summary>
        /// This is the wrapped row definition. ResolvedTyp writes its ColRowType, GridKey and Key.
        /// </summary>
        private StarUltimateColRow starUltimateColRow;

        #endregion

        #region commands

        /// <summary>
        /// This command is optional. ResolvedTyp calls it with a null parameter and skips it when
        /// it is unset.
        /// </summary>
        public ICommand RebuildKeys { get; set; }
        #endregion

        #region properites
        private string resolvedTyp;
        private string textForButton;
        private string caption;
        private string key;

        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                Set<string>(ref key, value, nameof(Key));
            }
        }


        public StarUltimateColRow StarUltimateColRow
        {
            get
            {
                return starUltimateColRow;
            }

            set
            {
                Set<StarUltimateColRow>(ref starUltimateColRow, value, nameof(StarUltimateColRow));
            }
        }
        public string ResolvedTyp
        {
            get
            {
                return resolvedTyp;
            }

            set
            {
               
                     // The raw value is stored first. With no StarUltimateColRow, it is kept as
                     // given and nothing else changes.
                     resolvedTyp =  value;
                        if (StarUltimateColRow != null)
                        {
                            // A HandleArea row keeps its type. The value becomes "FirstCol", and
                            // the setter returns before parsing or touching keys.
                            if (StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.HandleArea)
                            {
                                resolvedTyp = "FirstCol";
                                return;
                            }
                            else
                            {
                               // Enum.Parse is case-sensitive here and throws on text that names
                               // no member, or on null.
                               StarUltimateColRow.ColRowType = (ColRowDefinition.EColRowType)Enum.Parse(typeof(ColRowDefinition.EColRowType), value);
                                TextForButton = "-";
                            }


                            // These four types end with all keys empty. For example, setting
                            // "TopCaption" with Key "A1" runs RebuildKeys while Key is still "A1",
                            // and then empties Key, GridKey and the row's Key.
                            if (StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.TopArea
                            || StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.Seperator
                            || StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.StaticData
                            || StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.TopCaption)
                            {
                                if (!string.IsNullOrEmpty(Key)) RebuildKeys?.Execute(null);
                                Key = StarUltimateColRow.GridKey = StarUltimateColRow.Key = string.Empty;
                            }
                            else
                            {
                                // For every other type, RebuildKeys runs only when Key is empty,
                                // so an existing key stays unchanged.
                                if(string.IsNullOrEmpty(Key)) RebuildKeys?.Execute(null);
                            }
                        }
               
            }
        }

        public string TextForButton
        {
            get
            {
                return textForButton;
            }

            set
            {
                Set<string>(ref textForButton, value, nameof(TextForButton));
            }
        }

        public string Caption
        {
            get
            {
                return caption;
            }

            set
            {
                Set<string>(ref caption, value, nameof(Caption));
            }
        }

        #endregion

        public ColRowData()
        {
                 


        }

        #region GridCombobox Renderer

        /// <summary>
        /// When the cell's edit ComboBox loads, its drop-down is opened at once, so the list shows
        /// without a second click.
        /// </summary>
        public class ComboBoxRenderer : Syncfusion.UI.Xaml.Grid.Cells.GridCellComboBoxRenderer
        {
            protected override void OnEditElementLoaded(object sender, System.Windows.RoutedEventArgs e)
            {
                base.OnEditElementLoaded(sender, e);
                (sender as ComboBox).IsDropDownOpen = true;
            }
        }
        #endregion


    }
}
