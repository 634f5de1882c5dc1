/*
 * Holds MaxLanguage, a public, writable static field set to 5 and shared across the whole process.
 */
namespace CalvoVia.Project
{
    public static class TalveTroCommon
    {
        public static int MaxLanguage = 5;
    }
}
