/*
 * Contract for the designer view that edits the column and row definitions of a designed star
 * object and previews the result. It exposes the data source, the object type, the column and row
 * collections with their selected items, shared state flags, preview and import or export
 * operations, dialogs, and a large set of setters. Many setters take a trailing bool that picks
 * the column or the row side, so one member serves both collections.
 */
using BelveRio.ViewModels;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Map;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using System;
using System.Threading.Tasks;
using PresInterfaces = VelnoNia.PresInterfaces;

namespace BelveRio.CommonControls
{
    public interface IUltimateDesignerView
    {
        /// <summary>
        /// DataContext is typed as object, while ViewModel gives typed access through
        /// IUltimateDesignerViewModel.
        /// </summary>
        object DataContext { get; }
        StarDataSource DataSource { get; }
        PresInterfaces.IStarObj DesignerStarObj { get; }
        /// <summary>
        /// StarCols and StarRows are settable, so callers can swap whole collections;
        /// SelectedStarCol and SelectedStarRow hold the current item of each.
        /// </summary>
        StarUltimateColRows StarCols { get; set; }
        StarUltimateColRows StarRows { get; set; }
        EObjectType ObjType { get; }
        IUltimateDesignerViewModel ViewModel { get; }
        StarUltimateColRow SelectedStarCol { get; set; }
        StarUltimateColRow SelectedStarRow { get; set; }
        Infrastructure.IDialogService DialogService { get; }
        /// <summary>
        /// These flags are settable from outside, so the view and its callers share this state
        /// through the interface.
        /// </summary>
        bool TableDefChanged { get; set; }
        bool TableHasTextCube { get; set; }
        bool UseUltimateCols { get; set; }
        bool UseUltimateRows { get; set; }
        bool KeysModifiedCols { get; set; }
        bool KeysModifiedRows { get; set; }

        /// <summary>
        /// ShowPreview completes with a bool, and UpdatePreview completes with the AllPowerResult
        /// it produces.
        /// </summary>
        Task<bool> ShowPreview(bool showPreviewIn);
        Task<AllPowerResult> UpdatePreview();

        void ExportDefinition();
        void ImportDefinition();

        /// <summary>
        /// This overload returns the converted collections through out parameters together with a
        /// bool; the void overload below takes no collections and adds useOldDefIn instead.
        /// </summary>
        bool ConvertSubsetForColOrRow(PresInterfaces.IStarObj starObjIn, bool isColIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, bool convertAlwaysIn, out StarUltimateColRows newStarColsIn, out StarUltimateColRows newStarRowsIn);
        void ConvertSubsetForColOrRow(PresInterfaces.IStarObj starObjIn, bool isColIn, bool convertAlwaysIn, bool useOldDefIn);
        void DeleteAllColsOrRows(bool isColIn);
        PresTableDef GetPresTableDef();
        void ShowPlannerDialog(bool isColIn);
        void ShowActionsDialog(bool isColIn);
        void ShowTrafficDialog(bool isColIn, bool isForMaps);
        Task<string> ShowPlaceHolderAsync();
        Task ShowEditCaptionAsync(StarUltimateColRow starUltimateColRow, bool useSecond);

        /// <summary>
        /// Formatting setters: each takes the new value and a flag for the column or row side.
        /// </summary>
        void SetCopyFormatToChilds(bool isCheckedIn, bool isColsIn);
        void SetIgnoreRowFormatInThisCol(bool isCheckedIn, bool isColsIn);
        void SetNonPrintable(bool isCheckedIn, bool isColsIn);
        void SetShowNegativeValuesRed(bool isCheckedIn, bool isColsIn);
        void SetShowPositiveValuesRed(bool isCheckedIn, bool isColsIn);
        void SetNegativeValuesColor(ArgbColor pmColor, bool isColsIn);
        void SetPositiveValuesColor(ArgbColor pmColor, bool isColsIn);
        void SetSuppressInputColors(bool isCheckedIn, bool isColsIn);
        /// <summary>
        /// Declared as Action&lt;object, EventArgs&gt; rather than EventHandler, so handlers must
        /// match that delegate type.
        /// </summary>
        event Action<object, EventArgs> CellSelectionChanged;
        void SetStarLightColType(EStarLightColType typeIn, bool isColsIn);
        void SetSparkLineType(ESparkLineType typeIn, bool isColsIn);
        void SetSparkLineColStart(string captionIn, bool isColsIn);
        void SetSparkLineColEnd(string captionIn, bool isColsIn);
        void SetChartType(EChartType typeIn, bool isColsIn);
        void SetFormatWidth(int widthIn, bool isColsIn);
        void SetFormatHidden(bool hiddenIn, bool isColsIn);
        void SetFormatReadOnly(bool readOnlyIn, bool isColsIn);
        void SetGroupId(string keyIn, bool isColsIn);
        void SetFixedKey(string keyIn, bool isColsIn);
        void SetRowSpacingBefore(int valueIn, bool isColsIn);
        void SetRowSpacingAfter(int valueIn, bool isColsIn);
        void SetCalcColsFirst(bool calcColsFirst);

        void SetUseKeysForFormulas(bool useFormularIn, bool isColsIn);
        /// <summary>
        /// Unlike the setters around them, these two take a dimension and an int ebeneIn instead of
        /// a side flag.
        /// </summary>
        void SetDimFurtherSubset(StarDim dimIn, int ebeneIn);
        void ShowSubsetOneDimFormDialog(StarDim dimIn, int ebeneIn);

        /// <summary>
        /// Input limit setters: enable flags, warning-only flags and the limit values, each applied
        /// to the column or row side.
        /// </summary>
        void SetCheckMaxInputVal(bool isCheckedIn, bool isColsIn);
        void SetCheckMinInputVal(bool isCheckedIn, bool isColsIn);
        void SetMaxInputValCheckOnlyWarning(bool isCheckedIn, bool isColsIn);
        void SetMaxInputVal(double valueIn, bool isColsIn);
        void SetMinInputValCheckOnlyWarning(bool isCheckedIn, bool isColsIn);
        void SetMinInputVal(double valueIn, bool isColsIn);

        void SetDatasetElement(StarElement elementIn, bool isColsIn);
        void SetPeriodElement(StarElement elementIn, bool isColsIn);
        void SetVariableElement(StarElement elementIn, bool isColsIn);
        /// <summary>
        /// Takes the varying element, the side flag and the currently selected id, and returns a
        /// string.
        /// </summary>
        string ShowVaryingElementSelectDialog(StarElement varyingStarElementIn, bool isColsIn, string selectedId);

        void ShowSingleDatafieldDialog(bool isColIn, bool showViewCombobox);
        void SetUseUltimate(bool checkFirstIn, bool isColsIn, bool useUltimateIn);
        void ClearSubsetForColOrRow(bool isColIn, bool confirm);
        void ShowInfoGrid(bool isColsIn);
        void ClearPreviewWindow();
        void ClearUltimateWindow();
        void RefreshUltimateDesignerMain(object selectedItem);
        void SetFormatAppearance(PresAppearance presApp, bool isCol, bool isHeaderApperance);
        void ShowLevelFormatDialog();
        /// <summary>
        /// From here on the setters take no column or row flag.
        /// </summary>
        void SetUseAlternateTrafficLight(bool v);
        void SetDisableColTrafficLight(bool isCheckedIn);
        void SetYearOffset(int value);
        void SetPeriodOffset(int value);
        void SetCaption(string c);
        void SetCaption2(string c);
        void SetToolTip(string tooltip);
        void SetPeriodSettings(StarAnalysisOptions.EPLanravanPeriodOption option);
        void SetCellFormat(ECellFormat format);
        void SetScaleType(StarAnalysisOptions.EScaleType typ);
        void SetCaptionType1(StarUltimateColRow.EStarCaptionType typ);
        void SetCaptionType2(StarUltimateColRow.EStarCaptionType typ);
        void SetWidth(int width);
        void SetActionName(string name);
        void SetDecimals(int decimals);

        /// <summary>
        /// SetStarDim puts the side flag first, unlike the setters above.
        /// </summary>
        void SetStarDim(bool isCol, StarDim starDim);

        void Close();
    }
}
