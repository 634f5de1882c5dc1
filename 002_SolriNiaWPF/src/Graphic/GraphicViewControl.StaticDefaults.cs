#nullable enable

using CalvoVia.AllPower;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace SolriNia.WPF.Graphic
{
    #region public class GraphicViewControl : IViewControl

    public partial class GraphicViewControl : System.Windows.Controls.UserControl, IDisposable, VelnoNia.CtrlInterfaces.IGraphicViewControl, VelnoNia.CtrlInterfaces.IViewControl, VelnoNia.CtrlInterfaces.ITreeNavigator
    {
        #region Label

        // Labeldefaults
        /// <summary>
        /// Default label font family.
        /// </summary>
        public static System.Windows.Media.FontFamily DefaultLabelFontFamily = new System.Windows.Media.FontFamily("Segoe UI");
        /// <summary>
        /// Default label font style.
        /// </summary>
        public static System.Windows.FontStyle DefaultLabelFontStyle = System.Windows.FontStyles.Normal;
        /// <summary>
        /// Default label font size.
        /// </summary>
        public static double DefaultLabelFontSize = 12.0D;
        /// <summary>
        /// Default label font weight.
        /// </summary>
        public static System.Windows.FontWeight DefaultLabelFontWeight = System.Windows.FontWeights.Normal;
        /// <summary>
        /// Default label foreground.
        /// </summary>
        public static System.Windows.Media.SolidColorBrush DefaultLabelFontForeground = new(System.Windows.Media.Colors.Black);

        #endregion Label

        #region ColorModel

        /// <summary>
        /// TransparentPalette.
        /// </summary>
        public static Syncfusion.UI.Xaml.Charts.ChartColorModel TransparentPalette =
            new()
            {
                CustomBrushes = new()
                {
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent),
                }
            };

        /// <summary>
        /// StarlightPalette.
        /// </summary>
        public static Syncfusion.UI.Xaml.Charts.ChartColorModel StarlightPalette =
            new()
            {
                CustomBrushes = new()
                {
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 67, 134, 216)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 154, 46)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 219, 68, 63)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 168, 212, 79)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 133, 96, 179)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 60, 191, 227)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 175, 216, 248)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 142, 142)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 139, 186, 0)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 189, 15)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 110, 70)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 157, 8, 13)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 161, 134, 190)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 102, 0)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 253, 198, 137))
                }
            };

        /// <summary>
        /// Dark U4 palette.
        /// </summary>
        public static Syncfusion.UI.Xaml.Charts.ChartColorModel U4ColorModelDark =
            new()
            {
                CustomBrushes = new()
                {
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFAFC836"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF38ADD1"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFE87D19"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF3A83D6"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFC13bdb"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF17D196"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFDB4BA6"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFEBBF3B"),
                }
            };

        /// <summary>
        /// Light U4 palette.
        /// </summary>
        public static Syncfusion.UI.Xaml.Charts.ChartColorModel U4ColorModelLight =
            new()
            {
                CustomBrushes = new()
                {
                    // Gelb
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF2F8D8"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFDBF4FB"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFDE8D5"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFD9EAFD"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF7D9FD"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFD1F9EC"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFBDCF0"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFEF5DB"),
                }
            };

        /// <summary>
        /// Normal U4 palette.
        /// </summary>
        public static Syncfusion.UI.Xaml.Charts.ChartColorModel U4ColorModelNormal =
            new()
            {
                CustomBrushes = new()
                {
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFD2E575"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF80D8F2"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF9AF6D"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF7BB6F8"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFE37BF8"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF5EEBBE"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF286CB"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFCDD81"),
                }
            };

        /// <summary>
        /// BlueMetroPalette.
        /// </summary>
        private static Syncfusion.UI.Xaml.Charts.ChartColorModel BlueMetroPalette =
            new()
            {
                CustomBrushes = new()
                {
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 83, 120)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 126, 181)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 174, 255)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 84, 204, 255)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 135, 219, 255)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 197, 237, 255))
                }
            };

        /// <summary>
        /// The starlight colour model for sunburst charts.
        /// </summary>
        public static Syncfusion.UI.Xaml.SunburstChart.SunburstColorModel SunburstStarlightPalette =
            new()
            {
                CustomBrushes = new()
                {
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 67, 134, 216)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 154, 46)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 219, 68, 63)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 168, 212, 79)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 133, 96, 179)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 60, 191, 227)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 175, 216, 248)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 142, 142)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 139, 186, 0)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 189, 15)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 110, 70)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 157, 8, 13)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 161, 134, 190)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 204, 102, 0)),
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 253, 198, 137))
                }
            };

        /// <summary>
        /// Dark U4 palette for sunburst charts.
        /// </summary>
        public static Syncfusion.UI.Xaml.SunburstChart.SunburstColorModel U4SunburstColorModelDark =
            new()
            {
                CustomBrushes = new()
                {
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFAFC836"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF38ADD1"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFE87D19"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF3A83D6"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFC13bdb"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF17D196"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFDB4BA6"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFEBBF3B"),
                }
            };

        /// <summary>
        /// Light U4 palette for sunburst charts.
        /// </summary>
        public static Syncfusion.UI.Xaml.SunburstChart.SunburstColorModel U4SunburstColorModelLight =
            new()
            {
                CustomBrushes = new()
                {
                    // Gelb
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF2F8D8"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFDBF4FB"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFDE8D5"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFD9EAFD"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF7D9FD"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFD1F9EC"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFBDCF0"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFEF5DB"),
                }
            };

        /// <summary>
        /// Normal U4 palette for sunburst charts.
        /// </summary>
        public static Syncfusion.UI.Xaml.SunburstChart.SunburstColorModel U4SunburstColorModelNormal =
            new()
            {
                CustomBrushes = new()
                {
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFD2E575"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF80D8F2"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF9AF6D"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF7BB6F8"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFE37BF8"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FF5EEBBE"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFF286CB"),
                    GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#FFFCDD81"),
                }
            };

        #endregion ColorModel

        #region TraceHelper

        /// <summary>
        /// Last time span.
        /// </summary>
        private static System.DateTime lastTimeSpan = System.DateTime.Now;

        /// <summary>
        /// The instances.
        /// </summary>
        private static UInt64 instances = 1UL;

        #endregion TraceHelper

        #region ViewModel

        /// <summary>
        /// BoxWhiskerChartModel.
        /// </summary>
        public class BoxWhiskerChartModel
        {
            /// <summary>
            /// Department.
            /// </summary>
            public string Department { get; set; }

            /// <summary>
            /// Age.
            /// </summary>
            public List<double> Age { get; set; }
        }

        /// <summary>
        /// DataModel.
        /// </summary>
        public class Model
        {
            /// <summary>
            /// X Value.
            /// </summary>
            public double XValue { get; set; }

            /// <summary>
            /// Y Value.
            /// </summary>
            public double YValue { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="Model"/> class.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            public Model(double x, double y)
            {
                // Plain value holder. There is no validation, so NaN or infinite coordinates pass
                // through.
                this.XValue = x;
                this.YValue = y;
            }
        }

        /// <summary>
        /// A model that contains the collection of data's to be visualized.
        /// </summary>
        public class ViewModel
        {
            /// <summary>
            /// Generates the data.
            /// </summary>
            /// <returns></returns>
            public ObservableCollection<Model> GenerateData()
            {
                // Any failure is logged and null is returned, so callers must handle a null
                // collection.
                try
                {
                    ObservableCollection<Model> datas = [];

                    // Creating 1000 data's and add to the DataCollection.
                    System.Random random = new();
                    // Produces exactly 1000 points. X runs from 0 to 999, and Y is an integer from
                    // 0 to 99 because the upper bound of Random.Next is exclusive.
                    for (int i = 0; i < 1000; i++)
                    {
                        datas.Add(new Model(i, random.Next(0, 100)));
                    }

                    return datas;
                }
                catch (Exception ex)
                {
                    PrinoVia.Helpers.Logger.Log(ex);
                    return null;
                }
            }
        }

        #endregion ViewModel
    }

    #endregion public class GraphicViewControl : IViewControl

    #region private GraphicViewControl

    public partial class GraphicViewControl
    {
        // not joined: OnPreloadAsync names a query model (UID, QueryAide, AllPowerDef, Liste, QueryRequestMemberToken, IssueReporter) that no part of the program holds, and nothing calls it
#if UNJOINED_QUERY_MODEL
        /// <summary>
        /// Binds every horizontal-axis reference of each graph to the element values selected in
        /// the query result before drawing. It also fills UID, and the related definition fields,
        /// on first use.
        /// </summary>
        private async Task<bool> OnPreloadAsync(CalvoVia.Controls.Graph.PresGraphDef pmGraphDef, AllPowerResult pmAllPowerResult, System.Collections.ObjectModel.ObservableCollection<Models.ColumnDataModel> pmOcColumnDataModel, string pmFatherElementCaption)
        {
            var lvDoWork = true;
            var lvLoadingStepMessage = "";

            CalvoVia.MetaInfos.StarElement[] lvStarElements;

            try
            {
                // The controls are disabled on the UI thread. This call is not awaited, so the
                // binding below can start before they are disabled. Nothing in this method enables
                // them again.
                Application.Current.Dispatcher.InvokeAsync(
                    () =>
                    {
                        DetailControl.IsEnabled = false;
                        ChartOption.IsEnabled = false;
                        ChartPreview.IsEnabled = false;
                    });
                // Insert new Data

                if (UID == null)
                {
                    if (pmGraphDef != null)
                    {
                        UID = pmGraphDef.Key2;
                    }
                    else if (pmAllPowerResult != null)
                    {
                        // The query result path also sets the definition and the parent caption.
                        // The graph definition path leaves both untouched.
                        AllPowerDef = (AllPowerDef)pmAllPowerResult.AllPowerDef;
                        UID = pmAllPowerResult.QueryAide;
                        FatherElementCaption = pmFatherElementCaption;
                    }
                }

                // Only columns that carry an element take part, so axis positions are counted over
                // this filtered array, not over pmOcColumnDataModel.
                lvStarElements = (from m in pmOcColumnDataModel
                                  where m.Element != null
                                  select m.Element).ToArray();

                if (GraphDef != null)
                {
                    // A disabled column without a request token contributes a null name. Any other
                    // token is cast to QueryRequestMemberToken, and that cast throws for other
                    // token types.
                    HandleAxisDisableState(GraphDef.ChartPreview, (from m in pmOcColumnDataModel
                                                                   where m.IsDisabled == true
                                                                   select m.RequestMemberToken == null ? null : ((CalvoVia.AllPower.QueryRequestMemberToken)m.RequestMemberToken).AttrName).ToArray());
                }


                foreach (var lvGraph in (GraphDef is not null ? GraphDef.Liste.GetGraphList() : [])
                  .ToList())
                  {
                      // Runs once per horizontal-axis reference of each graph. The shared lvDoWork
                      // flag is set to true again on every pass, and nothing in this method sets
                      // it to false.
                      foreach (var pmHRef in lvGraph.ListeRef.GetHAxisRefList().ToList())
                          {
                              lvDoWork = true;

                              object lvValue = null;

                              // Only the DTD and MDX modes bind tokens. In any other mode the
                              // reference is left unchanged. The mode comes from the
                              // AllPowerResult member, not from the pmAllPowerResult parameter.
                              if (AllPowerResult.Mode == CalvoVia.AllPower.QueryType.DTD)
                              {
                                  // The root alias resolves through the single ID lookup with "1".
                                  // Every other attribute name first narrows the elements to that
                                  // table and then collects all their IDs.
                                  if (pmHRef.AttrName == CalvoVia.AllPower.QueryRequestMemberToken.MdxRootAliasName)
                                  {
                                      lvValue = await SolriNia.WPF.Extensions.LinqExtensions.QueryValue(lvStarElements, "1", "ID");
                                  }
                                  else
                                  {
                                      var lvElement = await lvStarElements.ElementsOfTableAsync(pmHRef.AttrName);

                                      lvValue = await SolriNia.WPF.Extensions.LinqExtensions.QueryValues(lvElement.ToArray(), "ID");
                                  }

                                  // lvCount is per reference and only increases on a matching axis
                                  // index. If three axis refs match, this reads the ID sequence at
                                  // positions 0, 1 and 2, and each call overwrites the token on
                                  // the same pmHRef, so the last match wins. More matches than IDs
                                  // makes ElementAt throw.
                                  var lvCount = 0;

                                  // A null lookup result leaves the reference unbound. A non-null
                                  // result is cast to IEnumerable<int>, so the cast throws if the
                                  // query returns another element type.
                                  if (lvValue != null)
                                  {
                                      foreach (var lvAxisRef in lvGraph.ListeRef.GetAxisRef().ToList())
                                      {
                                          if (lvAxisRef.Index == pmHRef.RefIndex)
                                          {
                                              // Because ElementAt is called on a general
                                              // IEnumerable<int>, a non-indexed sequence is
                                              // enumerated again from the start each time.
                                              pmHRef.SetRequestMemberToken(((IEnumerable<int>)lvValue).ElementAt(lvCount++));
                                          }
                                      }
                                  }
                              }
                              else if (AllPowerResult.Mode == CalvoVia.AllPower.QueryType.MDX)
                              {
                                  // The "val" values come from every selected element, not from
                                  // one table. The same list is read again for each horizontal
                                  // reference.
                                  var lvDataval = await SolriNia.WPF.Extensions.LinqExtensions.QueryValues(lvStarElements, "val");

                                  // An empty result leaves the reference without a token instead
                                  // of failing on the ElementAt below. The sequence is counted
                                  // once here and enumerated again for each match.
                                  if (((IEnumerable<object>)lvDataval).Count() > 0)
                                  {
                                      var lvCount = 0;

                                      foreach (var lvAxisRef in lvGraph.ListeRef.GetAxisRef().ToList())
                                      {
                                          if (lvAxisRef.Index == pmHRef.RefIndex)
                                          {
                                              // Matching follows the DTD branch: the n-th axis ref
                                              // whose Index equals RefIndex receives the n-th
                                              // value, and later assignments overwrite earlier
                                              // ones.
                                              pmHRef.SetRequestMemberToken(((IEnumerable<object>)lvDataval).ElementAt(lvCount++));
                                          }
                                      }
                                  }
                              }
                          }
                  }
            }
            catch (Exception ex)
            {
                // A failure is logged and also reported to the user as message F0701. The method
                // then still returns the current lvDoWork value rather than false.
                PrinoVia.Helpers.Logger.Log(ex);

                BelveRio.Query.SecExpression.AccessControl.IssueReporter.DispatchInfoMessage("F0701", "GraphicViewControl.OnPreloadAsync", "(No details available!)", new string[] { ex.ToString() });
            }

            // This value is true on every path in the code shown. It is read after all axis
            // references have been processed.
            return lvDoWork;
        }
#endif
    }

    #endregion private GraphicViewControl
}
