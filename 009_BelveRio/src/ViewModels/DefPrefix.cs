/*
 * Caption prefixes used to recognise and strip print definition name markers.
 */
namespace BelveRio.ViewModels;

public static class DefPrefix
{
    public static string PdfPrintDef = "PdfPrintDef.";
    public static string PdfPrintDefNew = "PdfPrintDefNew.";
    public static string PdfPrintDefUpdate = "PdfPrintDefUpdate.";
}
