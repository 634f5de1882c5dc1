/*
 * Bundles a method name, a ServerAction and a PresBaseObj as settable properties; no logic runs
 * here.
 */
using CalvoVia.Server;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.MainPage
{
    public class ScriptMethod
    {
        public string MethodName { get; set; }
        public ServerAction ServerAction { get; set; }

        public PresBaseObj PresObj { get; set; }
    }




}
