/*
 * Lets the user edit the row options of a PresTableDef. SetData keeps the object returned by
 * ProtobufHelper.Clone. Init fills the controls from that object, localizes the captions, and
 * enables, disables or hides options by reading rtAllPowerResult. Init reads both rtTableDef and
 * rtAllPowerResult, so SetData must be called and rtAllPowerResult assigned before it runs. Event
 * handlers keep linked controls consistent while the user edits: key vs. alias number, scrollbar
 * vs. content scroll, and the hierarchy boxes vs. the summary and auto-expand options. UpdateData
 * writes every control back into the same object and passes it to the caller's callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Tools.Controls;

namespace SolriNia.WPF.TableOptions
{
    public partial class TableOptionsRows : UserControl, ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Owned handle created over IntPtr.Zero; it is released only through Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Working object set by SetData; FillOptions reads it, UpdateOptionsRows writes it, and
        /// UpdateData hands this same instance to its callback.
        /// </summary>
        private PresTableDef rtTableDef;

        #region Member

        /// <summary>
        /// Must be assigned before Init. Init, FillOptions and enableAutoExpandControls read its
        /// StarDataset, and Init also reads its TableDef.Hierarchie.
        /// </summary>
        public AllPowerResult rtAllPowerResult;

        ///<remarks>
        /// used for IDisposable
        ///</remarks>
        private bool rtDisposed;

        #endregion

        /// <summary>
        /// Caption for the row height label, chosen from the spinner's current value. For example,
        /// 20 gives the "RowHeight" text and -2 gives the "AutoRowHeight" text. Localize and
        /// nupdRowHeight_ValueChanged both use it.
        /// </summary>
        private String RowHeightToolTip =>
            nupdRowHeight.Value != -2 ? "RowHeight".GetLocalized() : "AutoRowHeight".GetLocalized();

        public TableOptionsRows()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the controls into rtTableDef before the callback runs, so the callback sees the
        /// edited values. A null callback is skipped.
        /// </summary>
        public void UpdateData(Action<PresTableDef> afterUpdateAction)
        {
            UpdateOptionsRows();
            afterUpdateAction?.Invoke(rtTableDef);
        }

        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Later edits and UpdateData work on the object ProtobufHelper.Clone returns for data, not
        /// on data itself.
        /// </summary>
        public void SetData(PresTableDef data)
        {
            rtTableDef = ProtobufHelper.Clone(data);
        }
        /// <summary>
        /// True only for a non-relational dataset, a stored table definition without
        /// HasFixedWithFirstCol, and at least one of the two vertical hierarchy boxes checked.
        /// HasFixedWithFirstCol comes from rtTableDef, not from a control, so only the checkbox
        /// part changes while editing.
        /// </summary>
        private bool enableAutoExpandControls()
        {
            if (!rtAllPowerResult.StarDataset.IsRelational &&  !rtTableDef.HasFixedWithFirstCol && 
                (cbRowsAsVerticalHierarchy.IsChecked.Value || cbRowsAsVerticalHierarchyEx.IsChecked.Value))
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// FillOptions runs before Localize because Localize takes the row height caption from
        /// nupdRowHeight.Value, which must already hold the stored height.
        /// </summary>
        public void Init()
        {
            FillOptions();
            Localize();

            // Bold aggregated elements and the zero-row reference column apply only to
            // non-relational datasets.
            cbAggregationElementsBold.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;

            nupdReferenceColumnZeroCols.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;

            // The hierarchy options need a non-relational dataset with exactly one row dimension.
            // For example, with two entries in RowDimIDs these boxes are disabled, and FillOptions
            // has already forced their check marks off.
            cbRowsAsVerticalHierarchy.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational &&
                                                  rtAllPowerResult.StarDataset.RowDimIDs.Length == 1;
            cbRowsAsVerticalHierarchyEx.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational &&
                                                  rtAllPowerResult.StarDataset.RowDimIDs.Length == 1;
            // Follows the extended hierarchy box as FillOptions set it, repeating the rule
            // FillOptions applied.
            cbHierarchyIndentChildNodes.IsEnabled= cbRowsAsVerticalHierarchyEx.IsChecked.Value;
            cbShowLevelButtons.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational &&
                                           rtAllPowerResult.StarDataset.RowDimIDs.Length == 1;
            cbRowsKeepHierarchy.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational &&
                                            rtAllPowerResult.StarDataset.RowDimIDs.Length == 1;
            nupdIndentHierachies.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational &&
                                             rtAllPowerResult.StarDataset.RowDimIDs.Length == 1;

            // These assignments run after FillOptions. For a non-relational dataset, both the key
            // and alias spinners therefore start enabled, whatever the -1 pairing in FillOptions
            // decided, until one of their ValueChanged handlers runs.
            nupdRowKeyNumber.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            nupdRowAliasNumber.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            tbxReplacementSource.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            tbxReplacementDest.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            tbxReplacementCondition.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            nupdSubstringDefStart.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            nupdSubstringDefLength.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            
            // Runs after FillOptions so the decision uses the hierarchy check marks loaded from
            // the table definition.
            enableDisableAutoExpandControls();

            // Shown only when the dataset is neither a text cube nor relational and
            // rtAllPowerResult.TableDef.Hierarchie is Default. This reads the result's table
            // definition, not the edited rtTableDef, so toggling the hierarchy boxes does not
            // change the visibility.
            Visibility specialVisibility = 
                (!rtAllPowerResult.StarDataset.TextCube &&
                 !rtAllPowerResult.StarDataset.IsRelational &&
                 rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.Default)
                ? Visibility.Visible 
                : Visibility.Collapsed;
            lblOthersHeader.Visibility = specialVisibility;
            cbSaveShowSpecials.Visibility = specialVisibility;
            cbShowSpecialAverage.Visibility = specialVisibility;
            cbShowSpecialCount.Visibility = specialVisibility;
            cbShowSpecialMax.Visibility = specialVisibility;
            cbShowSpecialMin.Visibility = specialVisibility;
            cbShowSpecialSummary.Visibility = specialVisibility;
            
            // Runs last, so the summary options start enabled whatever the hierarchy boxes show.
            EnableSummaryRowOptions(true);
        }

        /// <summary>
        /// Sets every caption from its resource key through GetLocalized. Only the row height label
        /// depends on data, through RowHeightToolTip.
        /// </summary>
        private void Localize()
        {
            lblGeneralHeader.Text = "General".GetLocalized();
            lblPagerRows.Text = "LimitNumberOfDisplayedRowsTo".GetLocalized();

            lblRowHeight.Text = RowHeightToolTip;
            // The label's tooltip is a fixed text, separate from its caption, which can switch
            // between the two row height texts.
            lblRowHeight.ToolTip = new ToolTip {Content = "RowHeightTooltip".GetLocalized()};
            lblNrFixedRows.Text = "NumberFixedRows".GetLocalized();
            cbAggregationElementsBold.Content = "ShowAggregatedElementsBold".GetLocalized();
            cbCellWordWrap.Content = "AutomaticLineBreak".GetLocalized();
            lblReferenceColumn.Text = "ReferenceColumnForNullRowSuppression".GetLocalized();

            
            lblRowSelectorHeader.Text = "ShowRowSelector".GetLocalized();
            cbActivateRowSelector.Content = "Activate".GetLocalized();
            cbShowRowNumbers.Content = "ShowRowNumbers".GetLocalized();

            lblHierarchyHeader.Text = "Hierarchy".GetLocalized();
            cbRowsAsVerticalHierarchy.Content = "RowsAsHierarchy".GetLocalized();
            cbRowsAsVerticalHierarchyEx.Content = "RowsAsHierarchyEx".GetLocalized();
            cbHierarchyIndentChildNodes.Content = "HierarchyIndentChildNodes".GetLocalized();
            cbShowLevelButtons.Content = "ShowLevelButtons".GetLocalized();
            cbRowsKeepHierarchy.Content = "RowsKeepHierarchy".GetLocalized();
            cbAutoExpandElementCol.Content = "AutoExpandElementCol".GetLocalized();
            cbAutoExpandElementCol.ToolTip = 
                new ToolTip { Content = "AutoExpandElementColTooltip".GetLocalized() };
            LabelIndentHierachies.Text = "HierarchyLevel".GetLocalized();

            lblHighlightingHeader.Text = "Highlighting".GetLocalized();
            lblHighlightingSubstrings.Text = "RowCaptionsWithSubstringMultipleWith".GetLocalized();
            lblHighlightingCondition.Text = "Condition".GetLocalized();
            cbSubstringsBold.Content = "Bold".GetLocalized();

            lblChangedRowHeight.Text = "RowHeightOptionRows".GetLocalized();

            lblRowKeyAliasHeader.Text = "AlternativeCaptions".GetLocalized();
            lblRowKeyAliasNr.Text = "KeyAlias".GetLocalized();

            lblTextReplacementHeader.Text = "TextReplacement".GetLocalized();
            lblReplacementSource.Text = "SubstringToBeChanged".GetLocalized();
            lblReplacementDest.Text = "NewSubstring".GetLocalized();
            lblReplacementCondition.Text = "ConditionBeginsWith".GetLocalized();
            lblReplacementSubstringDef.Text = "FromPositionLength".GetLocalized();

            lblScrollbarHeader.Text = "Scrollbar".GetLocalized();
            cbCanContentScroll.Content = "CanContentScroll".GetLocalized();
            cbShowVerticalScrollBar.Content = "ShowVerticalScrollbar".GetLocalized();

            lblOthersHeader.Text = "Others".GetLocalized();
            cbSaveShowSpecials.Content = "SaveShowSpecials".GetLocalized();
            cbShowSpecialSummary.Content = "ShowSpecialSummary".GetLocalized();
            cbShowSpecialAverage.Content = "ShowSpecialAverage".GetLocalized();
            cbShowSpecialMin.Content = "ShowSpecialMin".GetLocalized();
            cbShowSpecialMax.Content = "ShowSpecialMax".GetLocalized();
            cbShowSpecialCount.Content = "ShowSpecialCount".GetLocalized();

            
        }

        /// <summary>
        /// Copies each stored field into its control. The whole body is in one try block, so an
        /// exception is logged and every control after the failing step keeps its earlier value.
        /// </summary>
        private void FillOptions()
        {
            try
            {
                nupdRowOptionsMaxRows.Value = rtTableDef.PagerRows;
                nupdRowOptionsMaxRows.ToolTip = "Range".GetLocalized() + " 0-1000";
                nupdRowHeight.Value = rtTableDef.RowHeight;
                cbCellWordWrap.IsChecked = rtTableDef.CellWordWrap;
                nupdNumberFixedRows.Value = rtTableDef.NrFixedRows;
                cbAggregationElementsBold.IsChecked = rtTableDef.FatherElementsBold;
                nupdReferenceColumnZeroCols.Value = rtTableDef.SuppressRowColReference;
                cbActivateRowSelector.IsChecked = rtTableDef.ShowRowSelectors;
                cbShowRowNumbers.IsChecked = rtTableDef.ShowRowNumbers;

                // Hierarchy check marks are forced off when the dataset is relational or has a
                // number of row dimensions other than one. For example, a stored HierarchyEx of
                // true with two row dimensions leaves the extended box unchecked.
                bool enableHierarchy = !rtAllPowerResult.StarDataset.IsRelational &&
                           rtAllPowerResult.StarDataset.RowDimIDs.Length ==1;

                // The vertical hierarchy box is checked when the stored Hierarchie is
                // HorizontalHierarchy, and UpdateOptionsRows writes that same value back when the
                // box is checked.
                cbRowsAsVerticalHierarchy.IsChecked = (rtTableDef.Hierarchie == PresTableDef.EHierarchie.HorizontalHierarchy)
                    && enableHierarchy;
                cbRowsAsVerticalHierarchyEx.IsChecked = rtTableDef.HierarchyEx && enableHierarchy;
                cbHierarchyIndentChildNodes.IsChecked = rtTableDef.HierarchyIdentChildNodes;
                // The indent option is only usable together with an extended hierarchy that the
                // dataset allows.
                cbHierarchyIndentChildNodes.IsEnabled = rtTableDef.HierarchyEx && enableHierarchy;
                cbHierarchyIndentChildNodes.ToolTip = "HierarchyIdentChildNodesTooltip".GetLocalized();
                cbShowLevelButtons.IsChecked = rtTableDef.ShowLevelButtons && enableHierarchy;
                cbShowLevelButtons.ToolTip = "ShowLevelButtonsTooltip".GetLocalized();
                cbRowsKeepHierarchy.IsChecked = rtTableDef.RestoreExpanded && enableHierarchy;
                nupdIndentHierachies.Value = rtTableDef.HierarchieLevel;

                cbAutoExpandElementCol.IsChecked = rtTableDef.AutoExpandElementCol;
                nupdAutoExpandMaxElementColWidth.Value = rtTableDef.AutoExpandMaxElementColWidth;
                
                tbxHighlightingSubstrings.Text = rtTableDef.BoldRowSubstring;
                cbSubstringsBold.IsChecked = rtTableDef.BoldRows;
                // Rebuilds the combo items and selects the stored condition.
                FillComboBoxWithFilterConditionsLocalized(cmbHighlightingFilterCondition, rtTableDef.BoldRowFilterCondition);

                nupdChangedRowHeight.Value = rtTableDef.SpaceRows;

                nupdRowKeyNumber.Value = rtTableDef.RowKeyNr;
                nupdRowAliasNumber.Value = rtTableDef.RowAliasNr;
                // Key and alias numbers exclude each other: only a -1 in one spinner enables the
                // other. For example, RowKeyNr 3 with RowAliasNr -1 enables only the key spinner.
                // With both at -1, both are enabled.
                int nr = Convert.ToInt32(nupdRowKeyNumber.Value);
                if (nr == -1)
                    nupdRowAliasNumber.IsEnabled = true;
                else
                    nupdRowAliasNumber.IsEnabled = false;

                nr = Convert.ToInt32(nupdRowAliasNumber.Value);
                if (nr == -1)
                    nupdRowKeyNumber.IsEnabled = true;
                else
                    nupdRowKeyNumber.IsEnabled = false;

                nupdRowAliasNumber.ToolTip = "RowAliasNumber".GetLocalized();
                nupdRowKeyNumber.ToolTip = "RowKeyNumber".GetLocalized();

                tbxReplacementSource.Text = rtTableDef.OldRowSubstring;
                tbxReplacementDest.Text = rtTableDef.NewRowSubstring;
                // A null condition is shown as an empty box. UpdateOptionsRows stores the box text
                // back, so the value round-trips as an empty string.
                tbxReplacementCondition.Text = rtTableDef.RowSubStringBeginsWith ?? "";
                nupdSubstringDefStart.Value = rtTableDef.RowCaptionSubStringIndex;
                nupdSubstringDefLength.Value = rtTableDef.RowCaptionSubStringLength;

                cbCanContentScroll.IsChecked = rtTableDef.CanContentScroll;
                cbShowVerticalScrollBar.IsChecked = rtTableDef.ShowVerticalScrollbar;

                cbSaveShowSpecials.IsChecked = rtTableDef.SaveShowSpecials;
                cbShowSpecialSummary.IsChecked = rtTableDef.ShowSpecialSummary;
                cbShowSpecialAverage.IsChecked = rtTableDef.ShowSpecialAverage;
                cbShowSpecialMin.IsChecked = rtTableDef.ShowSpecialMin;
                cbShowSpecialMax.IsChecked = rtTableDef.ShowSpecialMax;
                cbShowSpecialCount.IsChecked = rtTableDef.ShowSpecialCount;

                cbSaveShowSpecials.ToolTip = "SaveShowSpecialsTooltip".GetLocalized();

            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Does nothing when Items is null. Otherwise it clears the combo, fills it with the
        /// EHighlightingFilterCondition values through GeneralHelper, and then selects
        /// eFilterCondition.
        /// </summary>
        public void FillComboBoxWithFilterConditionsLocalized(ComboBoxAdv pmComboBox,
                                                              EHighlightingFilterCondition eFilterCondition)
        {
            if (pmComboBox.Items != null)
            {
                pmComboBox.Items.Clear();
                GeneralHelper.FillComboWithEnum<EHighlightingFilterCondition>(pmComboBox, "EHighlightingFilterCondition");
                GeneralHelper.SelectItemInComboBox<EHighlightingFilterCondition>(pmComboBox, eFilterCondition);
            }
        }

        /// <summary>
        /// Reverse of FillOptions. Spinner values pass through Convert.ToInt32, which rounds to the
        /// nearest integer with ties to even (2.5 gives 2, 3.5 gives 4) and turns a null value into
        /// 0. A checkbox whose IsChecked is null leaves its stored field unchanged. An exception is
        /// logged and the fields after the failing step keep their previous values.
        /// </summary>
        private void UpdateOptionsRows()
        {
            try
            {
                rtTableDef.PagerRows = Convert.ToInt32(nupdRowOptionsMaxRows.Value);
                rtTableDef.RowHeight = Convert.ToInt32(nupdRowHeight.Value);

                if (cbCellWordWrap.IsChecked != null)
                    rtTableDef.CellWordWrap = cbCellWordWrap.IsChecked.Value;

                rtTableDef.NrFixedRows = Convert.ToInt32(nupdNumberFixedRows.Value);

                if (cbAggregationElementsBold.IsChecked != null)
                    rtTableDef.FatherElementsBold = cbAggregationElementsBold.IsChecked.Value;

                rtTableDef.SuppressRowColReference = Convert.ToInt32(nupdReferenceColumnZeroCols.Value);

                if (cbActivateRowSelector.IsChecked != null)
                    rtTableDef.ShowRowSelectors = cbActivateRowSelector.IsChecked.Value;

                if (cbShowRowNumbers.IsChecked != null)
                    rtTableDef.ShowRowNumbers = cbShowRowNumbers.IsChecked.Value;

                
                // Cleared first, so it stays false unless the vertical hierarchy box is checked
                // and the extended box has a value.
                rtTableDef.HierarchyIdentChildNodes = false;

                // Checked: HorizontalHierarchy, with the extended and indent settings copied.
                // Unchecked: Default, with HierarchyEx cleared. Null: Hierarchie and HierarchyEx
                // keep their stored values, but HierarchyIdentChildNodes is still false from the
                // reset above.
                if (cbRowsAsVerticalHierarchy.IsChecked != null)
                {
                    if (cbRowsAsVerticalHierarchy.IsChecked.Value)
                    {
                        rtTableDef.Hierarchie = PresTableDef.EHierarchie.HorizontalHierarchy;
                        if (cbRowsAsVerticalHierarchyEx.IsChecked != null ) {
                            rtTableDef.HierarchyEx = cbRowsAsVerticalHierarchyEx.IsChecked.Value;
                            rtTableDef.HierarchyIdentChildNodes = cbHierarchyIndentChildNodes.IsChecked.Value;

                        }
                                          }
                    else
                    {
                        rtTableDef.Hierarchie = PresTableDef.EHierarchie.Default;
                        rtTableDef.HierarchyEx = false;
                    }
                }

                if (cbShowLevelButtons.IsChecked != null)
                    rtTableDef.ShowLevelButtons = cbShowLevelButtons.IsChecked.Value;

                if (cbRowsKeepHierarchy.IsChecked != null)
                    rtTableDef.RestoreExpanded = cbRowsKeepHierarchy.IsChecked.Value;


                rtTableDef.HierarchieLevel = Convert.ToInt32(nupdIndentHierachies.Value);

                if (cbAutoExpandElementCol.IsChecked != null)
                    rtTableDef.AutoExpandElementCol = cbAutoExpandElementCol.IsChecked.Value;

                rtTableDef.AutoExpandMaxElementColWidth = Convert.ToInt32(nupdAutoExpandMaxElementColWidth.Value);


                rtTableDef.BoldRowSubstring = tbxHighlightingSubstrings.Text;

                if (cbSubstringsBold.IsChecked != null)
                    rtTableDef.BoldRows = cbSubstringsBold.IsChecked.Value;

                // The condition enum is read from the DataContext of the selected ComboBoxItemAdv.
                ComboBoxItemAdv mycomboboxItem = (ComboBoxItemAdv)cmbHighlightingFilterCondition.SelectedItem;
                rtTableDef.BoldRowFilterCondition = (EHighlightingFilterCondition)mycomboboxItem.DataContext;

                rtTableDef.SpaceRows = Convert.ToInt32(nupdChangedRowHeight.Value);

                rtTableDef.RowKeyNr = Convert.ToInt32(nupdRowKeyNumber.Value);
                rtTableDef.RowAliasNr = Convert.ToInt32(nupdRowAliasNumber.Value);

                rtTableDef.OldRowSubstring = tbxReplacementSource.Text;

                rtTableDef.NewRowSubstring = tbxReplacementDest.Text;


                // The text is stored as typed, so an empty box becomes an empty string rather than
                // null.
                rtTableDef.RowSubStringBeginsWith = tbxReplacementCondition.Text;

                rtTableDef.RowCaptionSubStringIndex = Convert.ToInt32(nupdSubstringDefStart.Value);
                rtTableDef.RowCaptionSubStringLength = Convert.ToInt32(nupdSubstringDefLength.Value);


                if (cbCanContentScroll.IsChecked != null)
                    rtTableDef.CanContentScroll = cbCanContentScroll.IsChecked.Value;

                if (cbShowVerticalScrollBar.IsChecked != null)
                    rtTableDef.ShowVerticalScrollbar = cbShowVerticalScrollBar.IsChecked.Value;

                if (cbSaveShowSpecials.IsChecked != null)
                    rtTableDef.SaveShowSpecials = cbSaveShowSpecials.IsChecked.Value;
                if (cbShowSpecialSummary.IsChecked != null)
                    rtTableDef.ShowSpecialSummary = cbShowSpecialSummary.IsChecked.Value;
                if (cbShowSpecialAverage.IsChecked != null)
                    rtTableDef.ShowSpecialAverage = cbShowSpecialAverage.IsChecked.Value;
                if (cbShowSpecialMin.IsChecked != null)
                    rtTableDef.ShowSpecialMin = cbShowSpecialMin.IsChecked.Value;
                if (cbShowSpecialMax.IsChecked != null)

                    rtTableDef.ShowSpecialMax = cbShowSpecialMax.IsChecked.Value;
                if (cbShowSpecialCount.IsChecked != null)
                    rtTableDef.ShowSpecialCount = cbShowSpecialCount.IsChecked.Value;
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// A key number of 0 or more resets the alias spinner to -1 and disables it. The alias
        /// handler is detached around that assignment so it cannot react and reset the key in turn.
        /// For example, setting the key to 2 yields alias -1, disabled. A value below -1, such as
        /// -3, only disables the alias spinner and leaves its value as it was.
        /// </summary>
        private void NupdRowKeyNumberOnValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            try
            {
                var index = Convert.ToInt32(nupdRowKeyNumber.Value);
                if (index == -1)
                    nupdRowAliasNumber.IsEnabled = true;
                else
                    nupdRowAliasNumber.IsEnabled = false;

                if (index >= 0)
                {
                    nupdRowAliasNumber.ValueChanged -= NupdRowAliasNumberOnValueChanged;
                    nupdRowAliasNumber.Value = Convert.ToInt32(-1);
                    nupdRowAliasNumber.ValueChanged += NupdRowAliasNumberOnValueChanged;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Mirror of the key handler. An alias number of 0 or more resets the key spinner to -1 and
        /// disables it, with the key handler detached during the reset.
        /// </summary>
        private void NupdRowAliasNumberOnValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            try
            {
                var index = Convert.ToInt32(nupdRowAliasNumber.Value);
                if (index == -1)
                    nupdRowKeyNumber.IsEnabled = true;
                else
                    nupdRowKeyNumber.IsEnabled = false;

                if (index >= 0)
                {
                    nupdRowKeyNumber.ValueChanged -= NupdRowKeyNumberOnValueChanged;
                    nupdRowKeyNumber.Value = Convert.ToInt32(-1);
                    nupdRowKeyNumber.ValueChanged += NupdRowKeyNumberOnValueChanged;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Never blocks the update; every state of the controls is accepted.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        #region IDisposable Support

        /// <summary>
        /// Standard dispose pattern: releases the owned resources, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)

        {
            // Makes repeated calls a no-op once the first call has finished.
            if (rtDisposed)
                return;

            if (pmDisposing)

            {
                // The handle and the spinners are released only on an explicit Dispose.
                rtHandle.Dispose();

                nupdRowOptionsMaxRows.Dispose();
                nupdRowHeight?.Dispose();
                nupdNumberFixedRows?.Dispose();

                nupdReferenceColumnZeroCols?.Dispose();
                nupdIndentHierachies?.Dispose();

                nupdChangedRowHeight?.Dispose();

                nupdRowKeyNumber?.Dispose();
                nupdRowAliasNumber?.Dispose();
                nupdSubstringDefStart?.Dispose();
                nupdSubstringDefLength?.Dispose();
            }

            rtDisposed = true;
        }

        #endregion

        /// <summary>
        /// Keeps the rule that a visible vertical scrollbar implies content scrolling. Unchecking
        /// content scroll also unchecks the scrollbar.
        /// </summary>
        private void cbCanContentScroll_Unchecked(object sender, RoutedEventArgs e)
        {
            cbShowVerticalScrollBar.IsChecked = false;
        }

        /// <summary>
        /// Counterpart of the rule above: checking the scrollbar turns content scrolling on.
        /// </summary>
        private void cbShowVerticalScrollBar_Checked(object sender, RoutedEventArgs e)
        {
            cbCanContentScroll.IsChecked = true;
        }

        /// <summary>
        /// Switches all six summary-row options together.
        /// </summary>
        private void EnableSummaryRowOptions(bool pmEnable)
        {
            cbSaveShowSpecials.IsEnabled = pmEnable;
            cbShowSpecialSummary.IsEnabled = pmEnable;
            cbShowSpecialAverage.IsEnabled = pmEnable;
            cbShowSpecialMin.IsEnabled = pmEnable;
            cbShowSpecialMax.IsEnabled = pmEnable;
            cbShowSpecialCount.IsEnabled = pmEnable;
        }
        /// <summary>
        /// Both controls follow the same condition from enableAutoExpandControls, which reads the
        /// current check marks of the two hierarchy boxes.
        /// </summary>
        private void enableDisableAutoExpandControls()
        {
            cbAutoExpandElementCol.IsEnabled = enableAutoExpandControls();
            nupdAutoExpandMaxElementColWidth.IsEnabled = enableAutoExpandControls();
        }


        /// <summary>
        /// A row hierarchy turns the summary options off and re-evaluates auto-expand, which now
        /// depends on this box being checked.
        /// </summary>
        private void cbRowsAsVerticalHierarchy_Checked(object sender, RoutedEventArgs e)
        {
            EnableSummaryRowOptions(false);
            enableDisableAutoExpandControls();
        }
        /// <summary>
        /// The extended hierarchy implies the basic one, so checking it also checks the vertical
        /// hierarchy box and makes the indent option usable.
        /// </summary>
        private void cbRowsAsVerticalHierarchyEx_Checked(object sender, RoutedEventArgs e)
        {
            EnableSummaryRowOptions(false);
            cbRowsAsVerticalHierarchy.IsChecked = true;

            cbHierarchyIndentChildNodes.IsEnabled = true;
            enableDisableAutoExpandControls();
        }
        /// <summary>
        /// Unchecking the basic hierarchy also clears the extended hierarchy and the indent option.
        /// UpdateOptionsRows then stores Default with HierarchyEx false.
        /// </summary>
        private void cbRowsAsVerticalHierarchy_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableSummaryRowOptions(true);
            // immer case wenn RowsAsVerticalHierarchy.IsChecked.Value =false 
            cbRowsAsVerticalHierarchyEx.IsChecked = false;
            cbHierarchyIndentChildNodes.IsChecked = false;
            cbHierarchyIndentChildNodes.IsEnabled = false;
            enableDisableAutoExpandControls();
        }

        /// <summary>
        /// Only the indent option depends on the extended hierarchy. The basic vertical hierarchy
        /// box keeps its check mark, though the summary options are enabled again.
        /// </summary>
        private void cbRowsAsVerticalHierarchyEx_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableSummaryRowOptions(true);
            cbHierarchyIndentChildNodes.IsChecked = false;
            cbHierarchyIndentChildNodes.IsEnabled = false;
            enableDisableAutoExpandControls();

        }

        private void cbHierarchyIndentChildNodes_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void cbHierarchyIndentChildNodes_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Keeps the label caption in step with the spinner. For example, moving the value to -2
        /// switches the caption to the AutoRowHeight text.
        /// </summary>
        private void nupdRowHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            lblRowHeight.Text = RowHeightToolTip;
        }
    }
}
