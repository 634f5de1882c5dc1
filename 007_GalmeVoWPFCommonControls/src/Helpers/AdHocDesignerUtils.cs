/*
 * Static helpers that fill the designer's WPF combo boxes with action lists, dimensions or
 * dimension elements, and read the chosen object back from the selection. Each item stores its
 * source object in DataContext, which later reads depend on. When a dimension's elements are not
 * loaded yet, they are fetched through the main page's CallGetElements, either blocking the caller
 * or on a thread-pool thread that hands the fill back through the combo's Dispatcher. Elements
 * pass the IsAllowed filter, which is driven by the connector's StarGenSettings.
 * SelectActItemInComboBox compares a col/row's current settings against item DataContexts to
 * choose the selection.
 */
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Collections.Generic;
using VelnoNia;
using CalvoVia.Appearance;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.ColRowDefinition;
using CalvoVia;
using static CalvoVia.AllPower.StarAnalysisOptions;
using GalmeVo.WPF.Localization;
using System.Windows;
using BelveRio.Helpers;
using GalmeVo.WPF.StaticHelpers;
using System.Threading;
using System.Windows.Converters;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class AdHocDesignerUtils
    {
        /// <summary>
        /// Appends one item and returns it without clearing existing items, so callers build the
        /// list by repeated calls. A null action list adds a localized "Keine" entry whose
        /// DataContext is null; GetSelectedDataContext then reports null, and
        /// SelectActItemInComboBox never matches it because it skips null DataContexts.
        /// </summary>
        public static ComboBoxItem AddComboBoxItemActionList(ComboBox comboBoxIn, UltimateInitActionList actionListIn)
        {
            ComboBoxItem emptyComboBoxItem;
            if (actionListIn != null)
            {
                emptyComboBoxItem = new ComboBoxItem
                {
                    Content = actionListIn.Name,
                    DataContext = actionListIn
                };
                comboBoxIn.Items.Add(emptyComboBoxItem);
                return emptyComboBoxItem;
            }

            emptyComboBoxItem = new ComboBoxItem
            {
                Content = "Keine".GetLocalized(),
                DataContext = null
            };
            comboBoxIn.Items.Add(emptyComboBoxItem);

            return emptyComboBoxItem;
        }

        /// <summary>
        /// Returns HeaderAppearance when isHeaderApperanceIn is true and Appearance otherwise; a
        /// null col/row gives null.
        /// </summary>
        public static PresAppearance FindPresAppearance(StarUltimateColRow starUltimateColRowToShowIn, bool isHeaderApperanceIn)
        {
            if (starUltimateColRowToShowIn != null)
            {
                PresAppearance result = starUltimateColRowToShowIn.Appearance;
                if (isHeaderApperanceIn)
                {
                    result = starUltimateColRowToShowIn.HeaderAppearance;
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Same as FillElementsComboFromDimWithGetElements with no leading "-" item.
        /// </summary>
        public static void FillDimComboWithGetElements(IStarMainPage starMainPageIn, ComboBox comboBoxIn, StarDim starDimIn, string idToSelectIn)
        {
            FillElementsComboFromDimWithGetElements(starMainPageIn, comboBoxIn, starDimIn, idToSelectIn, false);
        }

        /// <summary>
        /// Blocking variant: if the dimension has no element list yet, the server call runs on the
        /// calling thread before the combo is filled. A null dimension leaves the combo untouched.
        /// So does a null starMainPageIn when elements are missing: the combo is not even cleared.
        /// Already-loaded elements are filled directly without a server call.
        /// </summary>
        public static void FillElementsComboFromDimWithGetElements(IStarMainPage starMainPageIn, ComboBox comboBoxIn, StarDim starDimIn, string idToSelectIn, bool addNullItemIn)
        {
            if (starDimIn != null)
            {
                if (starDimIn.Elements == null)
                {
                    // The request asks for the elements of this dimension only, using a clone of
                    // its DimId and the QryGetElements source.
                    var pnPresItem = new PresItemInfos
                    {
                         DimId = starDimIn.DimId.Clone(),
                         ItemSource = PresItemInfos.EItemSource.QryGetElements,
                         NeedsKeys = QueryHelperStaticMethods.NeedsKeys
                    };
                    if (starMainPageIn != null)
                    {
                        // starDimIn is replaced by the dimension the server returns, so the fill
                        // uses that object's Elements rather than the caller's still-empty
                        // instance.
                        starDimIn = starMainPageIn.WcfServerFunctions.CallGetElements(starDimIn, pnPresItem);
                        FillDimCombo(comboBoxIn, starDimIn, idToSelectIn, addNullItemIn, starMainPageIn);
                    }
                }
                else
                {
                    FillDimCombo(comboBoxIn, starDimIn, idToSelectIn, addNullItemIn, starMainPageIn);
                }
            }
        }

        /// <summary>
        /// Non-blocking variant: when elements must be loaded it returns at once, and the combo is
        /// filled later, so callers cannot read the selection right after the call. When elements
        /// are already present, it fills synchronously on the caller's thread, which must then own
        /// the combo.
        /// </summary>
        public static void FillElementsComboFromDimWithGetElementsTP(IStarMainPage starMainPageIn, ComboBox comboBoxIn, StarDim starDimIn, string idToSelectIn, bool addNullItemIn)
        {
            if (starDimIn != null)
            {
                if (starDimIn.Elements == null)
                {
                    // The server call runs on a thread-pool thread, and the combo is not touched
                    // there until the Dispatcher call below.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(a =>
                    {
                        var pnPresItem = new PresItemInfos
                        {
                            DimId = starDimIn.DimId.Clone(),
                            ItemSource = PresItemInfos.EItemSource.QryGetElements,
                            NeedsKeys = QueryHelperStaticMethods.NeedsKeys
                        };
                        if (starMainPageIn != null)
                        {
                            starDimIn = starMainPageIn.WcfServerFunctions.CallGetElements(starDimIn, pnPresItem);
                            // WPF controls may only be changed on the thread that owns them, so
                            // the fill is marshalled with Dispatcher.Invoke, which blocks the
                            // worker until the fill finishes.
                            comboBoxIn.Dispatcher.Invoke(() => FillDimCombo(comboBoxIn, starDimIn, idToSelectIn, addNullItemIn, starMainPageIn));
                        }
                    }));
                }
                else
                {
                    FillDimCombo(comboBoxIn, starDimIn, idToSelectIn, addNullItemIn, starMainPageIn);
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo from scratch. The optional "-" item is added and selected first, so
        /// it stays selected when no element matches idToSelectIn. Elements that IsAllowed rejects
        /// get no item at all. If several elements match the id, the last one stays selected
        /// because each match overwrites SelectedItem.
        /// </summary>
        private static void FillDimCombo(ComboBox comboBoxIn, StarDim stardim, string idToSelectIn, bool addNullItemIn, IStarMainPage starMainPageIn)
        {
            comboBoxIn.Items.Clear();

            if (addNullItemIn)
            {
                ComboBoxItem emptyComboBoxItem = new ComboBoxItem
                {
                    Content = "-",
                    DataContext = null
                };
                comboBoxIn.Items.Add(emptyComboBoxItem);
                emptyComboBoxItem.IsSelected = true;
                comboBoxIn.SelectedItem = emptyComboBoxItem;
            }

            if ((stardim != null) && (stardim.Elements != null))
            {
                foreach (StarElement elem in stardim.Elements)
                {
                    if (IsAllowed(starMainPageIn, stardim, elem))
                    {
                        var cbItem = new ComboBoxItem
                        {
                            Content = elem.Caption,
                            DataContext = elem
                        };
                        comboBoxIn.Items.Add(cbItem);

                        // With a null idToSelectIn no element is selected, leaving either the "-"
                        // item or nothing selected.
                        if (idToSelectIn != null)
                        {
                            if (elem.ID.Equals(idToSelectIn))
                            {
                                cbItem.IsSelected = true;
                                comboBoxIn.SelectedItem = cbItem;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the settings from the main page's WcfConnector; a null page or connector passes
        /// null settings, and the overload below then allows every element.
        /// </summary>
        public static bool IsAllowed(IStarMainPage starMainPageIn, StarDim starDimIn, StarElement starElementIn)
        {
            return IsAllowed(starMainPageIn?.WcfConnector?.StarGenSettings, starDimIn, starElementIn);
        }

        /// <summary>
        /// Only abstract elements can be hidden: in LocalCurr dimensions when HideLocalCurrencies
        /// is true, and in Period, PeriodCum, Time or Version dimensions when HideActualElements is
        /// true. Everything else is allowed, including a null dimension, null element or null
        /// settings. Example: an abstract element in a Time dimension with HideActualElements true
        /// returns false, but with null settings the ?? false leaves it allowed.
        /// </summary>
        public static bool IsAllowed(StarGenSettings starGenSettingsIn, StarDim starDimIn, StarElement starElementIn)
        {
            if ((starDimIn != null) && (starElementIn != null))
            {
                if (starElementIn.isAbstract)
                {
                    if (starDimIn.Type == EStarDimType.LocalCurr)
                    {
                        // Comparing with == true treats null settings as not hiding.
                        if ((starGenSettingsIn?.HideLocalCurrencies == true))
                        {
                            return false;
                        }
                    }

                    if ((starDimIn.Type == EStarDimType.Period) || (starDimIn.Type == EStarDimType.PeriodCum) || (starDimIn.Type == EStarDimType.Time) || (starDimIn.Type == EStarDimType.Version))
                    {
                        if ((starGenSettingsIn?.HideActualElements ?? false))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the items in order and stops at the first ComboBoxItem whose DataContext has one
        /// of the handled types and equals the matching col/row property. That item is selected by
        /// SelectedValue and SelectedIndex. If nothing matches, the previous selection is left as
        /// it was. A null col/row clears the selection instead.
        /// </summary>
        public static void SelectActItemInComboBox(ComboBox comboBoxIn, StarUltimateColRow starUltimateColRowToShow, bool alternativIn = false)
        {
            // i counts every entry, including those that are not ComboBoxItems, so it stays equal
            // to the item's index in Items; for items "-", A, B with B matching, i is 2 when
            // selected.
            int i = 0;
            if (starUltimateColRowToShow != null)
            {
                foreach (var item in comboBoxIn.Items)
                {
                    if (item is ComboBoxItem)
                    {
                        ComboBoxItem cboxItemOLAP = item as ComboBoxItem;
                        if (cboxItemOLAP.DataContext != null)
                        {
                            if (cboxItemOLAP.DataContext is EPLanravanPeriodOption)
                            {
                                EPLanravanPeriodOption act = (EPLanravanPeriodOption)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.PeriodOption)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is EStarLightColType)
                            {
                                EStarLightColType act = (EStarLightColType)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.StarLightColType)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is ESparkLineType)
                            {
                                ESparkLineType act = (ESparkLineType)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.SparkLineType)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is EStarSubsetElementRestriction)
                            {
                                EStarSubsetElementRestriction act = (EStarSubsetElementRestriction)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.StarSubsetRestriction)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is EStarSubsetElementSpec)
                            {
                                EStarSubsetElementSpec act = (EStarSubsetElementSpec)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.StarSubsetType)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is StarUltimateColRow.EStarCaptionType)
                            {
                                StarUltimateColRow.EStarCaptionType act = (StarUltimateColRow.EStarCaptionType)cboxItemOLAP.DataContext;
                                // alternativIn picks StarCaptionType2 instead of StarCaptionType1,
                                // so the same list of caption items can drive two separate caption
                                // combos.
                                if (alternativIn)
                                {
                                    if (act == starUltimateColRowToShow.StarCaptionType2)
                                    {
                                        comboBoxIn.SelectedValue = act;
                                        comboBoxIn.SelectedIndex = i;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (act == starUltimateColRowToShow.StarCaptionType1)
                                    {
                                        comboBoxIn.SelectedValue = act;
                                        comboBoxIn.SelectedIndex = i;
                                        break;
                                    }
                                }
                            }
                            else if (cboxItemOLAP.DataContext is EScaleType)
                            {
                                EScaleType act = (EScaleType)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.ScaleType)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is ECellFormat)
                            {
                                ECellFormat act = (ECellFormat)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.CellFormat)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is UltimateInitActionList)
                            {
                                UltimateInitActionList act = cboxItemOLAP.DataContext as UltimateInitActionList;
                                // Action lists match by name with string Equals, not by reference,
                                // so an item built from another instance with the same name is
                                // still selected; a null name on either side never matches.
                                if ((starUltimateColRowToShow.ActionListName != null) && (act.Name != null) && (act.Name.Equals(starUltimateColRowToShow.ActionListName)))
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is EChartType)
                            {
                                EChartType act = (EChartType)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.GraphGallery)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (cboxItemOLAP.DataContext is EElementColType)
                            {
                                EElementColType act = (EElementColType)cboxItemOLAP.DataContext;
                                if (act == starUltimateColRowToShow.ElementColType)
                                {
                                    comboBoxIn.SelectedValue = act;
                                    comboBoxIn.SelectedIndex = i;
                                    break;
                                }
                            }
                        }
                    }
                    i++;
                }
            }
            else
            {
                // SelectedIndex -1 leaves the combo with no selection when there is no col/row to
                // show.
                comboBoxIn.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Works like FillDimCombo but for a list of dimensions: items are matched to idToSelectIn
        /// by DimId.Equals, and there is no IsAllowed filtering. An empty or null list leaves only
        /// the optional "-" item.
        /// </summary>
        internal static void FillDimsCombo(ComboBox comboBoxIn, List<StarDim> stardimsIn, DimId idToSelectIn, bool addNullItemIn)
        {
            comboBoxIn.Items.Clear();

            if (addNullItemIn)
            {
                ComboBoxItem emptyComboBoxItem = new ComboBoxItem
                {
                    Content = "-",
                    DataContext = null
                };
                comboBoxIn.Items.Add(emptyComboBoxItem);
                emptyComboBoxItem.IsSelected = true;
                comboBoxIn.SelectedItem = emptyComboBoxItem;
            }

            if (stardimsIn != null)
            {
                if (stardimsIn.Count > 0)
                {
                    foreach (StarDim dim in stardimsIn)
                    {
                        ComboBoxItem cbItem = new ComboBoxItem
                        {
                            Content = dim.Caption,
                            DataContext = dim
                        };
                        comboBoxIn.Items.Add(cbItem);

                        if (idToSelectIn != null)
                        {
                            if (dim.DimId.Equals(idToSelectIn))
                            {
                                cbItem.IsSelected = true;
                                comboBoxIn.SelectedItem = cbItem;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when nothing is selected, when the selected entry is not a ComboBoxItem, or
        /// when a placeholder item such as "-" or "Keine" with null DataContext is selected.
        /// </summary>
        public static object GetSelectedDataContext(ComboBox comboBoxIn)
        {
            object result = null;
            var comboBoxItem = comboBoxIn.SelectedItem;
            if (comboBoxItem is ComboBoxItem)
            {
                ComboBoxItem cboxItem = comboBoxItem as ComboBoxItem;
                if (cboxItem.DataContext != null)
                {
                    result = cboxItem.DataContext;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null unless the selected item's DataContext is a StarDim, so reading a combo
        /// filled with elements gives null here.
        /// </summary>
        public static StarDim GetSelectedStarDim(ComboBox comboBoxIn)
        {
            object dataContext = GetSelectedDataContext(comboBoxIn);
            StarDim result = null;

            if (dataContext is StarDim)
            {
                result = dataContext as StarDim;
            }

            return result;
        }

        /// <summary>
        /// Returns null unless the selected item's DataContext is a StarElement, for example when
        /// the "-" item is selected.
        /// </summary>
        public static StarElement GetSelectedStarElement(ComboBox comboBoxIn)
        {
            object dataContext = GetSelectedDataContext(comboBoxIn);
            StarElement result = null;

            if (dataContext is StarElement)
            {
                result = dataContext as StarElement;
            }

            return result;
        }
    }
}
