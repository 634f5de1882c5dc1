/*
 * Wraps a StarDataset, taking over its column and row definitions, and holds a table array whose
 * getter warns when the array is read before it is filled. Data-option and free-comparison calls
 * go to the underlying analysis object. Only ShowFreeComparison can be set or cleared, and only
 * ShowHierarchy and ShowFreeComparison can be queried. Other options, period options and slicer
 * caption changes are passed to PresHelper.NotYetImplemented.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using CalvoVia.AllPower;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using static CalvoVia.AllPower.StarAnalysisOptions;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.Controls;
using CalvoVia.Controls;
using GalmeVo.WPF.StaticHelpers;
using System.ComponentModel;
using Unity;


namespace GalmeVo.WPF.Presentation.MainPage
{
    public class SuperDataset : StarDataset, ISuperDataset
    {
        private readonly StarDataset _starDataset;
        private System.Data.DataTable[] _tables;
        private IStarLightLanravanObj _lanravanObj;

        private static IStarSettings _starSettings;



        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Tables starts as a one-slot array holding null, so reading Tables raises the warning
        /// check until a table is stored or BlockForFill is set; Cols and Rows are taken from
        /// stardatasetIn only when it is given.
        /// </summary>
        public SuperDataset(IStarLightLanravanObj mikobjIn, StarDataset stardatasetIn = null)
        {
            DialogService = PresentationInstances.Container.Resolve<IDialogService>();
            Tables = new DataTable[1];
            _starDataset = stardatasetIn;
            if (stardatasetIn != null)
            {
                Cols = stardatasetIn.Cols;
                Rows = stardatasetIn.Rows;
            }
            // Anything that is not a StarLightLanravanObj is stored as null, and the option methods
            // that cast LanravanObj then fail.
            _lanravanObj = mikobjIn as StarLightLanravanObj;
        }

        public IStarLightLanravanObj LanravanObj
        {
            get
            {
                return _lanravanObj;
            }
        }

        public bool BlockForFill { get; set; }

        /// <summary>
        /// Reads _tables directly and skips the checks in Tables; it throws when the array is unset
        /// or empty.
        /// </summary>
        public System.Data.DataTable Table
        {
            get
            {
                return _tables[0];
            }
        }

        public static IStarSettings StarSettings
        {
            get
            {
                if (_starSettings == null)
                {
                    _starSettings = PresentationInstances.Container.Resolve<IStarSettings>();
                }
                return _starSettings;
            }
        }

        /// <summary>
        /// When BlockForFill is false, the getter checks for two cases: an empty array, and an
        /// array whose first slot is null. In either case, if the project flag for the deferred
        /// activated script is not set and ShowWarnings is on, it starts a dialog without awaiting
        /// it. The array is still returned. A null array is returned without any warning.
        /// </summary>
        public System.Data.DataTable[] Tables
        {
            get
            {
                if (!BlockForFill && _tables != null && _tables.Length == 0)
                {
                    if (!ProjectGloableSettings.DeferredPageActivatedScriptHandledByScript)
                    {
                        if (StarSettings.ShowWarnings) DialogService.ShowContentDialogWithResultAsync("DataTable ist leer. Bitte auf der aktuellen Seite die Option 'DeferActivatedScript' setzen!");
                    }
                }
                else if (!BlockForFill && _tables != null && _tables.Length > 0 && _tables[0] == null)
                {
                    if (!ProjectGloableSettings.DeferredPageActivatedScriptHandledByScript)
                    {
                        if (StarSettings.ShowWarnings) DialogService.ShowContentDialogWithResultAsync("DataTable[0] ist leer. Bitte auf der aktuellen Seite die Option 'DeferActivatedScript' setzen!");
                    }
                }
                return _tables;

            }
            set
            {
                _tables = value;

            }

        }
        public void ClearAllDataOptions()
        {
            PresHelper.NotYetImplemented("ClearAllDataOptions");
        }

        public void ToggleDataOption(VelnoNia.PresInterfaces.ELanravanDataOption option)
        {
            PresHelper.NotYetImplemented("ToggleAllDataOption");
        }

        public ObservableCollection<ITableItem> HierarchieTableItems { get; set; }

        public System.Data.DataSet DataSet { get; set; }

        /// <summary>
        /// Adds ShowFreeComparison to the underlying LanravanObjBaseObj's analysis options only if
        /// it is absent, so repeated calls leave one entry. Other options are only reported. The
        /// cast throws when LanravanObj is null or not a LanravanObjBaseObj.
        /// </summary>
        public void SetDataOption(VelnoNia.PresInterfaces.ELanravanDataOption option)
        {
            if (option == VelnoNia.PresInterfaces.ELanravanDataOption.ShowFreeComparison)
            {
                if (!((LanravanObjBaseObj)LanravanObj).DataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.ShowFreeComparison))
                {
                    ((LanravanObjBaseObj)LanravanObj).DataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.ShowFreeComparison);
                }
            }
            else
            {
                PresHelper.NotYetImplemented("SetDataOption");
            }
        }

        /// <summary>
        /// Counterpart of SetDataOption: removes ShowFreeComparison only when it is present; any
        /// other option is reported together with its name.
        /// </summary>
        public void ClearDataOption(VelnoNia.PresInterfaces.ELanravanDataOption option)
        {
            if (option == VelnoNia.PresInterfaces.ELanravanDataOption.ShowFreeComparison)
            {
                if (((LanravanObjBaseObj)LanravanObj).DataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.ShowFreeComparison))
                {
                    ((LanravanObjBaseObj)LanravanObj).DataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.ShowFreeComparison);
                }
            }
            else PresHelper.NotYetImplemented("ClearDataOption " + option.ToString());
        }

        /// <summary>
        /// Maps the two supported interface options to their EPLanravanDataOption counterparts. Any
        /// exception, such as a failed cast or a null DataSource, is caught and reported, and the
        /// method then returns false, as it does for unsupported options.
        /// </summary>
        public bool HasDataOption(VelnoNia.PresInterfaces.ELanravanDataOption option)
        {
            try
            {
                if (option == VelnoNia.PresInterfaces.ELanravanDataOption.ShowHierarchy)
                {
                    return ((LanravanObjBaseObj)LanravanObj).DataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.ShowHierarchy);
                }
                else if (option == VelnoNia.PresInterfaces.ELanravanDataOption.ShowFreeComparison)
                {
                    return ((LanravanObjBaseObj)LanravanObj).DataSource.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.ShowFreeComparison);
                }
                else
                {
                    PresHelper.NotYetImplemented("HasDataOption");
                }
            }
            catch (Exception)
            {
                PresHelper.NotYetImplemented("HasDataOption");
            }
            return false;
        }

        public void SetPeriodOption(VelnoNia.PresInterfaces.ELanravanPeriodOption option)
        {
            PresHelper.NotYetImplemented("SetPeriodOption");
        }


        /// <summary>
        /// Every overload ends in the five-argument version, which only reports and returns false;
        /// this form passes an empty dimension caption and discards the result.
        /// </summary>
        public void ChangeSlicerElementByCaption(int index, string elementcaption, bool calc)
        {
            ChangeSlicerElementByCaption(index, "", elementcaption, calc);
        }

        public bool ChangeSlicerElementByCaption(int index, string dimcaption, string elementcaption, bool calc)
        {
            return ChangeSlicerElementByCaption(index, dimcaption, elementcaption, calc, false);
        }

        public bool ChangeSlicerElementByCaption(int indexIn, string dimorviewcaptionIn, string elementcaptionIn, bool calcIn, bool doalwys)
        {
            PresHelper.NotYetImplemented("ChangeSlicerCaption");
            return false;
        }
        /// <summary>
        /// Passes straight through to the Lanravan object; this and MoveSlicerMemToAxis throw when
        /// LanravanObj is null.
        /// </summary>
        public bool ChangeFreeComparisonByCaption(string caption, bool recalc)
        {
            return LanravanObj.ChangeFreeComparisonByCaption(caption, recalc);
        }
        public bool MoveSlicerMemToAxis(StarElement toaxismem, int type, int subset, bool replacesubset)
        {
            return LanravanObj.MoveSlicerMemToAxis(toaxismem, type, subset, replacesubset);
        }


        /// <summary>
        /// Takes Cols and Rows from the result's StarDataset, replacing any taken from the
        /// constructor argument.
        /// </summary>
        public void FillCompatibleStructures(AllPowerResult allpowerresult)
        {
            this.Cols = allpowerresult.StarDataset.Cols;
            this.Rows = allpowerresult.StarDataset.Rows;
        }


        public void StopCalculations()
        {
        }

        public void ResumeCalculations()
        {
        }

        public void StopCalculations2()
        {
        }

        public void ResumeCalculations2()
        {
        }

        /// <summary>
        /// The explicit interface members route ISuperDataset's Cols and Rows to the members
        /// inherited from StarDataset.
        /// </summary>
        ColRowDefinition[] ISuperDataset.Cols { get { return this.Cols; } set { this.Cols = value; } }
        ColRowDefinition[] ISuperDataset.Rows { get { return this.Rows; } set { this.Rows = value; } }
    }
}
