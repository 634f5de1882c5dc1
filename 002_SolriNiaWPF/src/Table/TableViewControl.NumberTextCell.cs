using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Controls.Grid;
using DataRow = System.Data.DataRow;

namespace SolriNia.WPF.Table
{
   /// <summary>
   /// Interaction logic for ucTableViewControl.xaml.
   /// </summary>
   public partial class TableViewControl
   {
      // second copy of TableViewControl.fields rtAggregatedRowAppearanceIndexes, HasComments, rtDoubleArray, rtTableDefHelper, rtAllPowerResult and PresAppearance: the copy in TableViewControl.xaml.cs and TableViewControl.FieldsAndConstructors.cs is kept
#if SECOND_COPY
      private List<int> rtAggregatedRowAppearanceIndexes;
      private bool HasComments;
      private double[,,] rtDoubleArray;
      private TableDefHelper rtTableDefHelper;
      private AllPowerResult rtAllPowerResult;

      public PresAppearance PresAppearance { get; set; }
#endif

      private void CreateTextCell(double pmDoubleVal, int pmOlapArrayColIndex, int pmOlapArrayRowIndex, int pmOlapArrayCompIndex, GridQueryCellInfoEventArgs pmE, bool applyOnlyFormatsIn, bool pmHasTrafficLightBitmapImage = true)
      {
         try
         {
            if (rtAllPowerResult?.StarDataset?.Cols != null)
            {
               bool hasValidCellValue = true; 
               if (applyOnlyFormatsIn)
               {
                  if (!string.IsNullOrEmpty(pmE.Style.CellValue as string) && double.TryParse(pmE.Style.CellValue as string, out double result))
                  {
                     pmDoubleVal = result;
                  }
                  else
                  {
                     hasValidCellValue = false; 
                  }
               }

               if (hasValidCellValue)
               {                  
                  if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex && !rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].IgnoreRowFormatInThisCol && 
                      (rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.CellFormat != ECellFormat.NotSet || 
                       rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.NrDecimals > -1))
                  {
                     pmE.Style.CellValue = GetFormattedCellValue(pmDoubleVal, rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]);
                  }
                  else  if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.CellFormat != ECellFormat.NotSet ||
                            rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.NrDecimals > -1)
                  {
                     pmE.Style.CellValue = GetFormattedCellValue(pmDoubleVal, rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]);        
                  }
                  else
                  {
                     pmE.Style.CellValue = ConvertDoubleToString(pmDoubleVal, null, LanguageHelper.NumberFormatInfo);
                  }
               }

               if (HasComments && !applyOnlyFormatsIn)
               {
                  string cmt = GetComment(pmOlapArrayRowIndex, pmOlapArrayColIndex);
                  if (!string.IsNullOrEmpty(cmt))
                  {
                     pmE.Style.ShowTooltip = true;
                     try
                     {
                        if (XamlReader.Parse(cmt, true) is FlowDocument flowDocument)
                        {
                           var textRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
                           pmE.Style.ToolTip = $" { textRange.Text } ";
                        }
                        else
                        {
                           pmE.Style.ToolTip = $" { cmt } ";
                        }
                     }
                     catch (System.Windows.Markup.XamlParseException)
                     {
                        pmE.Style.ToolTip = $" { cmt } ";
                     }
                     catch (Exception exception)
                     {
                        Logger.Log($"CreateTextCell exception = {exception.Message}");
                     }

                     pmE.Style.Comment = cmt;
                     SolidColorBrush commentBrush = UiHelper.SystemControlBackgroundAccentBrush;
                     if (rtAllPowerResult?.TableDef?.CommentFormatted == true && rtAllPowerResult.TableDef?.CommentAppearance?.BackColor?.isEmpty == false)
                     {
                        if (StyleHelper.IsTransparent(rtAllPowerResult.TableDef.CommentAppearance.BackColor))
                        {
                           pmE.Style.CommentBrush = commentBrush;
                        }
                        else
                        {
                           pmE.Style.CommentBrush = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.CommentAppearance.BackColor);
                        }
                     }
                     else
                     {
                        pmE.Style.CommentBrush = Brushes.Transparent;
                     }
                  }
               }

               if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex && 
                   (rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex]?.ColRowType == ColRowDefinition.EColRowType.SplittingHelp ||
                    rtAllPowerResult?.StarDataset?.Rows[pmOlapArrayRowIndex]?.ColRowType == ColRowDefinition.EColRowType.SplittingHelp))
               {
                  pmE.Style.CellValue = "";
                  pmE.Style.Background = Brushes.Transparent;
               }


               ApplyAppearance(pmE, rtAllPowerResult.TableDef?.CellAppearance);
               if (rtAllPowerResult.TableDef?.ApplyRowLevelApperance == true
                   && rtAllPowerResult.TableDef.BasisRowAppearance != null
                   && rtAllPowerResult.TableDef.AggregatedRowAppearance != null)
               {
                  if (rtAggregatedRowAppearanceIndexes != null)
                  {
                     if (rtAggregatedRowAppearanceIndexes.Contains(pmOlapArrayRowIndex))
                     {
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef.AggregatedRowAppearance);
                     }
                     else
                     {
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef.BasisRowAppearance);
                     }
                  }
               }
               else if (StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
               {
                  if (pmOlapArrayRowIndex % 2 == 1)
                  {
                     ApplyAppearance(pmE, rtAllPowerResult.TableDef?.AlternateRowAppearance);
                  }
                  else
                  {
                     ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowAppearance);
                  }
               }
               else if (rtAllPowerResult.TableDef?.RowAppearance?.isEmpty == false)
               {
                  ApplyAppearance(pmE, rtAllPowerResult.TableDef.RowAppearance);
               }

               if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex && 
                   rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex]?.ColRowType != ColRowDefinition.EColRowType.SplittingHelp &&
                   rtAllPowerResult?.StarDataset?.Rows[pmOlapArrayRowIndex]?.ColRowType != ColRowDefinition.EColRowType.SplittingHelp)
               {
                  ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.Appearance);
                  if (rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex]?.ColRowType != ColRowDefinition.EColRowType.SplittingHelp &&
                      rtAllPowerResult?.StarDataset?.Rows[pmOlapArrayRowIndex]?.ColRowType != ColRowDefinition.EColRowType.SplittingHelp)
                  {
                     ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.Appearance);
                  }
               }
               else
               {
                  // col header items
                  ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.Appearance);

                  // row header items
                  if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
                  {
                     ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.Appearance);
                  }
               }

               bool cellHasItemParentWithTrafficLightColor = false;

               if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].UseTrafficLightDefs)
               {
                  if (rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex]?.TrafficLightDefs != null &&
                      rtAllPowerResult?.StarDataset?.Rows[pmOlapArrayRowIndex]?.DisableRowTrafficLight == false)
                  {
                     if (!rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].TrafficLightDefs.UseDataBars)
                     {
                        if (rtAllPowerResult?.StarDataset.Cols[pmOlapArrayColIndex].TrafficLightDefs.UseSymbols == false)
                        {
                           var showAlternateTrafficLight = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.ShowAlternateTrafficLight ?? false;
                           
                           double aValue = pmDoubleVal;
                           if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].TrafficLightDefs.Offset != 0)
                           {
                              var offset = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].TrafficLightDefs.Offset;
                              var length0 = rtDoubleArray.GetLength(0);
                              var length1 = rtDoubleArray.GetLength(1);
                              var length2 = rtDoubleArray.GetLength(2);

                              if (pmOlapArrayColIndex + offset < length0 && pmOlapArrayColIndex + offset >= 0 &&
                                  pmOlapArrayRowIndex < length1 && pmOlapArrayCompIndex < length2)
                              {
                                 aValue = rtDoubleArray[pmOlapArrayColIndex + offset, pmOlapArrayRowIndex, pmOlapArrayCompIndex];
                              }
                              else
                              {
                                 Logger.LogError("ErrorTrafficLightColDefinitionOffset".GetLocalized()); 
                              }
                           }

                           Logger.LogDebug($"CreateDoubleCell TrafficLightBrush (4) colI = {pmOlapArrayColIndex} alternate = {showAlternateTrafficLight}  val = {aValue}");
                           ArgbColor argbColor = rtTableDefHelper.TrafficLightBrush(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex], pmOlapArrayColIndex, aValue, showAlternateTrafficLight);
                           if (argbColor != null)
                           {
                              if (rtTableDefHelper.UseTrafficLightForeColor(pmOlapArrayColIndex, false))
                              {
                                 pmE.Style.Foreground = StyleHelper.LanravanBrushes(argbColor);
                              }
                              else
                              {
                                 pmE.Style.Background = StyleHelper.LanravanBrushes(argbColor);
                                 if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Appearance.ForeColor.isEmpty && argbColor.Brightness < 60)
                                 {
                                    pmE.Style.Foreground = Brushes.White;
                                 }
                              }
                           }

                           if (StyleHelper.IsTransparent(rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].Appearance.ForeColor))
                           {
                              cellHasItemParentWithTrafficLightColor = true;
                           }
                        }
                     }
                     
                     if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].TrafficLightDefs.UseDataBars ||
                         rtAllPowerResult?.StarDataset.Cols[pmOlapArrayColIndex].TrafficLightDefs.UseSymbols == true &&
                         (rtAllPowerResult?.StarDataset.Cols[pmOlapArrayColIndex].TrafficLightDefs.SymbolsOnLeft == false || pmHasTrafficLightBitmapImage == false))
                     {
                        cellHasItemParentWithTrafficLightColor = true;
                     }
                  }
               }

               if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex && rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.UseTrafficLightDefs == true)
               {
                  if (rtAllPowerResult?.StarDataset?.Rows[pmOlapArrayRowIndex]?.TrafficLightDefs != null && rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].TrafficLightDefs.UseDataBars == false)
                  {
                     if (rtAllPowerResult?.StarDataset.Rows[pmOlapArrayRowIndex].TrafficLightDefs.UseSymbols == false)
                     {
                        double aValue = pmDoubleVal;
                        if (rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].TrafficLightDefs.Offset != 0)
                        {
                           var offset = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].TrafficLightDefs.Offset;
                           var length0 = rtDoubleArray.GetLength(0);
                           var length1 = rtDoubleArray.GetLength(1);
                           var length2 = rtDoubleArray.GetLength(2);

                           if (pmOlapArrayColIndex < length0 && pmOlapArrayRowIndex + offset < length1 && pmOlapArrayRowIndex + offset >= 0 && pmOlapArrayCompIndex < length2)
                           {
                              aValue = rtDoubleArray[pmOlapArrayColIndex, pmOlapArrayRowIndex + offset, pmOlapArrayCompIndex];
                           }
                           else
                           {
                              Logger.LogError("ErrorTrafficLightRowDefinitionOffset".GetLocalized());
                           }
                        }

                        var showAlternateTrafficLight = (rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.ShowAlternateTrafficLight ?? false) && rtTableDefHelper.HasAlternateTrafficLightDefinition(pmOlapArrayColIndex);
                        var colIndex = pmOlapArrayRowIndex;
                        if (showAlternateTrafficLight)
                        {
                           colIndex = pmOlapArrayColIndex;
                        }

                        ArgbColor argbColor = rtTableDefHelper.TrafficLightBrush(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex], colIndex, aValue, showAlternateTrafficLight, true);
                        if (argbColor != null)
                        {
                           if (rtTableDefHelper.UseTrafficLightForeColor(colIndex, true))
                           {
                              pmE.Style.Foreground = StyleHelper.LanravanBrushes(argbColor);
                           }
                           else
                           {
                              pmE.Style.Background = StyleHelper.LanravanBrushes(argbColor);
                              if (argbColor?.Brightness < 60)
                              {
                                 pmE.Style.Foreground = Brushes.White;
                              }
                           }
                        }

                     }
                  }
               }

               if (!((rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.ReadOnly ?? false) ||
                     rtAllPowerResult?.StarDataset?.Rows[pmOlapArrayRowIndex]?.SuppressInputColors == true ||
                     rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex]?.SuppressInputColors == true))
               {
                  if (rtAllPowerResult?.TableDef?.AllowEditing == true && rtAllPowerResult.TableDef.UseBasisColor)
                  {
                     if (rtTableDefHelper.BasisBrush != null && IsBasisAndInputAllowed(pmOlapArrayColIndex, pmOlapArrayRowIndex))
                     {
                        pmE.Style.Background = rtTableDefHelper.BasisBrush;
                     }
                     else if (rtAllPowerResult.TableDef.UseCalcedColor && rtTableDefHelper.AggregationBrush != null && !IsBasis(pmOlapArrayColIndex, pmOlapArrayRowIndex))
                     {
                        pmE.Style.Background = rtTableDefHelper.AggregationBrush;
                     }
                  }
               }
               if (rtAllPowerResult.TableDef != null)
               {
                  PresTableDef tableDef = rtAllPowerResult.TableDef;
                  if ((tableDef.ShowZeroAsNull && rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ColRowType != ColRowDefinition.EColRowType.Formula
                       || tableDef.ShowZeroAsNullForFormula && rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].ColRowType == ColRowDefinition.EColRowType.Formula)
                      && pmDoubleVal >= 0f && pmDoubleVal <= 0f)
                  {
                     pmE.Style.CellValue = "";
                  }
                  else if (tableDef.ShowNegativeNumbersRed && pmDoubleVal < 0d)
                  {
                     var bgBrush = pmE.Style.Background as SolidColorBrush;
                     if (bgBrush != null && bgBrush.Color == Colors.Red)
                     {
                        pmE.Style.Foreground = Brushes.White;
                     }
                     else if (tableDef.NegativeNumberColor != null && !tableDef.NegativeNumberColor.isEmpty)
                     {
                        pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(tableDef.NegativeNumberColor);
                     }
                     else
                     {
                        pmE.Style.Foreground = Brushes.Red;
                     }
                  }
                  else if (tableDef.ShowPositiveNumbersRed && pmDoubleVal > 0d)
                  {
                     var bgBrush = pmE.Style.Background as SolidColorBrush;
                     if (bgBrush != null && bgBrush.Color == Colors.Red)
                     {
                        pmE.Style.Foreground = Brushes.White;
                     }
                     else if (tableDef.PositiveNumberColor != null && !tableDef.PositiveNumberColor.isEmpty)
                     {
                        pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(tableDef.PositiveNumberColor);
                     }
                     else
                     {
                        pmE.Style.Foreground = Brushes.Red;
                     }
                  }

                  ColRowDefinition rowDefinition = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex];
                  if (pmDoubleVal < 0d && rowDefinition.ShowNegativeValuesRed)
                  {
                     var bgBrush = pmE.Style.Background as SolidColorBrush;
                     if (bgBrush != null && bgBrush.Color == Colors.Red)
                     {
                        pmE.Style.Foreground = Brushes.White;
                     }
                     else if (rowDefinition.NegativeNumberColor != null && !rowDefinition.NegativeNumberColor.isEmpty)
                     {
                        pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rowDefinition.NegativeNumberColor);
                     }
                     else
                     {
                        pmE.Style.Foreground = Brushes.Red;
                     }
                  }

                  ColRowDefinition colDefinition = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex];
                  if (pmDoubleVal < 0d && colDefinition.ShowNegativeValuesRed)
                  {
                     var bgBrush = pmE.Style.Background as SolidColorBrush;
                     if (bgBrush != null && bgBrush.Color == Colors.Red)
                     {
                        pmE.Style.Foreground = Brushes.White;
                     }
                     else if (colDefinition.NegativeNumberColor != null && !colDefinition.NegativeNumberColor.isEmpty)
                     {
                        pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(colDefinition.NegativeNumberColor);
                     }
                     else
                     {
                        pmE.Style.Foreground = Brushes.Red;
                     }
                  }

                  rowDefinition = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex];
                  if (pmDoubleVal > 0d && rowDefinition.ShowPositiveValuesRed)
                  {
                     var bgBrush = pmE.Style.Background as SolidColorBrush;
                     if (bgBrush != null && bgBrush.Color == Colors.Red)
                     {
                        pmE.Style.Foreground = Brushes.White;
                     }
                     else if (rowDefinition.PositiveNumberColor != null && !rowDefinition.PositiveNumberColor.isEmpty)
                     {
                        pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rowDefinition.PositiveNumberColor);
                     }
                     else
                     {
                        pmE.Style.Foreground = Brushes.Red;
                     }
                  }

                  colDefinition = rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex];
                  if (pmDoubleVal > 0d && colDefinition.ShowPositiveValuesRed)
                  {
                     var bgBrush = pmE.Style.Background as SolidColorBrush;
                     if (bgBrush != null && bgBrush.Color == Colors.Red)
                     {
                        pmE.Style.Foreground = Brushes.White;
                     }
                     else if (colDefinition.PositiveNumberColor != null && !colDefinition.PositiveNumberColor.isEmpty)
                     {
                        pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(colDefinition.PositiveNumberColor);
                     }
                     else
                     {
                        pmE.Style.Foreground = Brushes.Red;
                     }

                  }

                  if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
                  {
                     if (tableDef.BoldRows && !string.IsNullOrEmpty(tableDef.BoldRowSubstring) && ConditionMet(rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].Caption, tableDef.BoldRowSubstring, tableDef.BoldRowFilterCondition))
                     {
                        pmE.Style.Font.FontWeight = FontWeights.Bold;
                     }
                     else if (tableDef.FatherElementsBold && rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].HasChildren)
                     {
                        pmE.Style.Font.FontWeight = FontWeights.Bold;
                     }
                  }

                  if (tableDef?.ShowMikdataCellPresence == true)
                  {
                     if (tableDef?.StarDataCells?.Count > 0 && IsSingleField(pmOlapArrayColIndex, pmOlapArrayRowIndex, tableDef.StarDataCells))
                     {
                        if (tableDef.SingleDataFieldsAppearanceIsConverted && tableDef.SingleDataFieldsAppearance != null)
                        {
                           if (tableDef.SingleDataFieldsAppearance.FontData.SizeInPoints > 0)
                           {
                              pmE.Style.Font.FontSize = StyleHelper.PointsToPixels((int)tableDef.SingleDataFieldsAppearance.FontData.SizeInPoints);
                           }

                           if (!string.IsNullOrEmpty(tableDef.SingleDataFieldsAppearance.FontData.Name))
                           {
                              pmE.Style.Font.FontFamily = new FontFamily(tableDef.SingleDataFieldsAppearance.FontData.Name);
                           }

                           if (tableDef.SingleDataFieldsAppearance.FontData.Bold)
                           {
                              pmE.Style.Font.FontWeight = FontWeights.Bold;
                           }

                           if (tableDef.SingleDataFieldsAppearance.FontData.Italic)
                           {
                              pmE.Style.Font.FontStyle = FontStyles.Italic;
                           }

                           if (tableDef.SingleDataFieldsAppearance.FontData.Underline)
                           {
                              if (pmE.Style.Font.TextDecorations == null)
                              {
                                 pmE.Style.Font.TextDecorations = new TextDecorationCollection();
                              }

                              pmE.Style.Font.TextDecorations.Add(new TextDecoration()
                              {
                                 Location = TextDecorationLocation.Underline
                              });
                           }

                           pmE.Style.Background = StyleHelper.GetSolidColorBrushFromArgbColor(tableDef.SingleDataFieldsAppearance.BackColor);
                           pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(tableDef.SingleDataFieldsAppearance.ForeColor);

                           if (tableDef.SingleDataFieldsAppearance.TextHAlign == PresAppearance.HAlign.Left)
                           {
                              pmE.Style.HorizontalAlignment = HorizontalAlignment.Left;
                           }
                           else if (tableDef.SingleDataFieldsAppearance.TextHAlign == PresAppearance.HAlign.Center)
                           {
                              pmE.Style.HorizontalAlignment = HorizontalAlignment.Center;
                           }
                           else if (tableDef.SingleDataFieldsAppearance.TextHAlign == PresAppearance.HAlign.Right)
                           {
                              pmE.Style.HorizontalAlignment = HorizontalAlignment.Right;
                           }

                           if (tableDef.SingleDataFieldsAppearance.TextVAlign == PresAppearance.VAlign.Top)
                           {
                              pmE.Style.VerticalAlignment = VerticalAlignment.Top;
                           }
                           else if (tableDef.SingleDataFieldsAppearance.TextVAlign == PresAppearance.VAlign.Center)
                           {
                              pmE.Style.VerticalAlignment = VerticalAlignment.Center;
                           }
                           else if (tableDef.SingleDataFieldsAppearance.TextVAlign == PresAppearance.VAlign.Bottom)
                           {
                              pmE.Style.VerticalAlignment = VerticalAlignment.Bottom;
                           }

                        }
                        else
                        {
                           pmE.Style.Background = StyleHelper.GetSolidColorBrushFromArgbColor(tableDef.SingleFieldBackColor);
                           pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(tableDef.SingleFieldForeColor);
                        }

                        ApplySingleDataFieldAppearance(pmE, pmOlapArrayColIndex, pmOlapArrayRowIndex);
                     }
                  }
                  else
                  {
                     ApplySingleDataFieldAppearance(pmE, pmOlapArrayColIndex, pmOlapArrayRowIndex);
                  }
               }

               if (cellHasItemParentWithTrafficLightColor)
               {
                  pmE.Style.Foreground = pmE.Style.Background;
               }
            }
         }
         catch (Exception exception)
         {
            Logger.Log(exception);
         }

         CheckForEdit(pmE, true);
      }
   }
}
