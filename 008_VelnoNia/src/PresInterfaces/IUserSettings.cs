/*
 * Holds per-user client settings: login page appearance and images, favorite pages, performance
 * and animation toggles, graph look, saved server connections with the active one, window
 * position, theme and preview layout, export paths, and pending dirty-save data. Only the designer
 * toolbar setting has a change event here, so listeners can react when it is toggled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalvoVia.Appearance;
using CalvoVia.Project;
using System;

namespace VelnoNia.PresInterfaces
{
    public interface IUserSettings
    {
        bool ShowDeveloperInfos { get; set; }

        bool UserAutoScale { get; set; }

        PresAppearance LoginPageAppearance { get; set; }

        /// <summary>
        /// Each of the two login images has its own width and height, and these pair with the
        /// LoginImage1 and LoginImage2 byte arrays below.
        /// </summary>
        int LoginImageWidth1 { get; set; }
        int LoginImageHeight1 { get; set; }
        int LoginImageWidth2 { get; set; }
        int LoginImageHeight2 { get; set; }
        int SelectedLoginLanguages { get; set; }
        List<string> FavoritePages { get; set; }
        bool AllowMultithreading1 { get; set; }
        bool AllowMultithreading2 { get; set; }
        bool AllowPageAnimation { get; set; }
        int ServerCheckRefresh { get; set; }
        bool UseHyperPanel { get; set; }
        bool AllowOtherAnimation { get; set; }
        bool GraphFlatFrame { get; set; }
        bool GraphUniColors { get; set; }
        bool AllowOptimize1 { get; set; }
        bool AllowOptimize2 { get; set; }
        bool AllowBorderShadow { get; set; }
        bool AllowLanravanBackground { get; set; }
        bool CacheAsked { get; set; }
        bool ShowProgress { get; set; }
        /// <summary>
        /// The active connection is exposed in three ways: as the object, as its index in
        /// Connections, and as a name. Nothing in this interface ties these together, so code that
        /// sets one may need to keep the others matching.
        /// </summary>
        ObservableCollection<IConnection> Connections { get; set; }
        IConnection ActConnection { get; set; }
        int ActConnectionIndex { get; set; }
        string ActiveConnectionName { get; set; }
        string ConnectionName { get; set; }
        string PassWord { get; set; }
        double WindowPosLeft { get; set; }
        double WindowPosTop { get; set; }
        double WindowPosWidth { get; set; }
        double WindowPosHeight { get; set; }
        string MachineUid { get; set; }
        byte[] LoginImage1 { get; set; }
        byte[] LoginImage2 { get; set; }
        ESyreVoStyle SyreVoStyle { get; set; }
        bool ShowDesignerToolbar { get; set; }
        /// <summary>
        /// The bool argument carries the new value and mirrors ShowDesignerToolbar. IStarSettings
        /// declares its change events the same way.
        /// </summary>
        event EventHandler<bool> ShowDesignerToolbarChanged;
        /// <summary>
        /// Dirty-save state is a main list plus three numbered lists. It also records the save
        /// time, parameters, a forced flag, and the project id and user it belongs to.
        /// </summary>
        List<SaveStarLight> DirtySaveList { get; set; }
        DateTime DirtySaveTime { get; set; }
        string DirtySaveParams { get; set; }
        bool DirtySaveForced { get; set; }
        List<SaveStarLight> DirtySaveList1 { get; set; }
        List<SaveStarLight> DirtySaveList2 { get; set; }
        List<SaveStarLight> DirtySaveList3 { get; set; }
        string DirtyProjectUid { get; set; }
        string DirtyProjectUser { get; set; }
        ObservableCollection<WcfInfos> OldWcfInfos { get; set; }
        StarElementFavorites ElementFavorites { get; set; }
        double ThemeWidth { get; set; }
        bool ThemesAreExpanded { get; set; }
        double UltimatePreviewHeigt { get; set; }
        bool UltimateShowPreview { get; set; }
        double UltimateInfoGridWidth { get; set; }
        double UltimateInfoGridHeight { get; set; }
        bool AllowDocumentsCache { get; set; }
        string ExcelPath { get; set; }
        int ThemesFirstOverflowIndex { get; set; }
        string XlreportPath { get; set; }
        /// <summary>
        /// String and string are the same System.String type.
        /// </summary>
        String XylonaSeparator { get; set; }
        bool UseSaveAsDialogExcelExport { get; set; }
        /// <summary>
        /// This list is separate from FavoritePages, so the two favorite lists are read and written
        /// independently.
        /// </summary>
        List<string> FavoritePagesForAllProjects { get; set; }
        bool AllowSyreVoStyle { get; set; }
        bool PrivateThemesFirst { get; set; }
        int ThemesOrder { get; set; }
        string LastCulture { get; set; }
        
        bool ShowOtherDocTypes { get; set; }
        string LastUserName { get; set; }
        bool RememberLastUserName { get; set; }
        bool DisableZoom { get; set; }
        bool DisableSave { get; set; }
        bool AskSavePrivate { get; set; }
    }
}
