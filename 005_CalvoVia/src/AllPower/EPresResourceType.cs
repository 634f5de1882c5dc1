using System;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// Stored by position, so new resource types must go at the end to keep saved values valid.
    /// </summary>
    public enum EPresResourceType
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
        XlrTable,		//XlrTable must not be used directly, but only via EPresResourceType.Dataset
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
        XlrSheetLocal,		//XlrSheetLocal must not be used directly, but only via EPresResourceType.Dataset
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
        FileLocal
    }
}
