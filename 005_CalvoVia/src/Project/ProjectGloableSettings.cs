/*
 * Keeps language-index values, a deferred page-activated flag and a free Tag object as statics
 * shared by all code, with no locking and defaults of zero, false and null.
 */
namespace CalvoVia.Project
{
    public static class ProjectGloableSettings
    {
        public static int LanguageIndex { get; set; }

        public static bool DeferredPageActivatedScriptHandledByScript { get; set; }

        public static object Tag { get; set; }

        public static int MaxLanguageIndex { get; set; }
    }

}
