using System.Collections.ObjectModel;
using System.Data;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace VelnoNia.PresInterfaces
{
	/// <summary>
	/// based on assumption taht every analysisobject field has aspecific datatable
	/// </summary>
	public interface ISuperDataset
    {
        /// <summary>
        /// Back reference to the owning LanravanObj
        /// </summary>
        IStarLightLanravanObj LanravanObj { get; }

        /// <summary>
        /// While set, the data is not filled.
        /// </summary>
        bool BlockForFill { get; set; }

        /// <summary>
        /// The datatable of this superdataset
        /// </summary>
        DataTable Table { get; }

        /// <summary>
        /// The Datatables , for compatibilitiy each LanravanObj has at least One Table
        /// </summary>
        DataTable[] Tables { get; set; }

        /// <summary>
        /// The total structure to be calculated (before the calcultion is done )
        /// 
        /// </summary>
        ColRowDefinition[] Cols { get; set; }

        /// <summary>
        ///Attribute Row (for Table)
        /// </summary>
        ColRowDefinition[] Rows { get; set; }

        /// <summary>
        /// Data options are flags: set, clear, toggle, test, and clear all.
        /// </summary>
        void ClearAllDataOptions();
        void ToggleDataOption(ELanravanDataOption option);

        /// <summary>
        /// the root itemstree
        /// </summary>
        ObservableCollection<ITableItem> HierarchieTableItems { get; set; }

        /// <summary>
        /// DataSet of this superdataset, apart from the Table and Tables arrays.
        /// </summary>
        DataSet DataSet { get; set; }

        void SetDataOption(ELanravanDataOption option);

        void ClearDataOption(ELanravanDataOption option);

        bool HasDataOption(ELanravanDataOption option);
        /// <summary>
        /// Sets the period option.
        /// </summary>
        void SetPeriodOption(ELanravanPeriodOption option);
        /// <summary>
        /// index picks the slicer; the overloads that return bool report whether the change took
        /// effect.
        /// </summary>
        void ChangeSlicerElementByCaption(int index, string elementcaption, bool calc);
        bool ChangeSlicerElementByCaption(int index, string dimcaption, string elementcaption, bool calc);
        /// <summary>
        /// doalwys applies the change even when the element seems unchanged.
        /// </summary>
        bool ChangeSlicerElementByCaption(int indexIn, string dimorviewcaptionIn, string elementcaptionIn,
            bool calcIn, bool doalwys);
        bool ChangeFreeComparisonByCaption(string caption, bool recalc);
        bool MoveSlicerMemToAxis(StarElement toaxismem, int type, int subset, bool replacesubset);
        /// <summary>
        /// Fills the compatibility tables from an analysis result.
        /// </summary>
        void FillCompatibleStructures(AllPowerResult allpowerresult);
        /// <summary>
        /// Stop and resume come in two pairs; each stop should be paired with the resume of the
        /// same number.
        /// </summary>
        void StopCalculations();
        void ResumeCalculations();
        void StopCalculations2();
        void ResumeCalculations2();
    }
}
