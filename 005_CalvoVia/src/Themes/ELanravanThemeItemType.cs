namespace CalvoVia.Themes
{
    /// <summary>
    /// Members from Theme (0) to FileLocal (56) take implicit sequential values. A member appended
    /// after FileLocal would get 57, which stays clear of the 1000 used below. Reordering changes
    /// the stored values of every later item type.
    /// </summary>
    public enum ELanravanThemeItemType
    {
        Theme,
        DatabaseConnection,
        Graphic,
        Report,
        Presentation,
        PresentationPage,
        PresProject,
        XlsSheet,
        XlrSheet,
        XlrTable,
        File,
        Dataset,
        Subset,
        InputFile,
        SlideShow,
        Html,
        Word,
        Ppt,
        Image,
        Rtf,
        Url,
        Table,
        Pdf,
        Map,
        SingleField,
        Tacho,
        MultiDoc,
        Comment,
        Pcc,
        Pfc,
        Pdv,
        SqlView,
        SqlQuery,
        AccessDB,
        AgentWatchedItem,
        CompositeTable,
        Attributes,
        XmlDoc,
        XlrSheetLocal,
        AgentDef,
        SyreVoMessage,
        ReplicationDefinition,
        Object,
        SyreVoPlaningModule,
        Diagram,
        Planning,
        XylonaTable,
        XylonaSheet,
        XylonaSheetLocal,
        PdfNoTheme,
        StarUltimateColsOrRowsDefinition,
        TimeLine,
        Gantt,
        SparkLine,
        BulletGraph,
        StarMultiDoc,
        FileLocal,
        /// <summary>
        /// TableRelational is pinned to 1000 explicitly, so it keeps its value however the sequence
        /// above grows. Code that loops from 0 to the highest value will meet the gap between 57
        /// and 999.
        /// </summary>
        TableRelational = 1000
    }
}
