/*
 * Start accepts a file name but only writes a log entry; it launches nothing.
 */
using PrinoVia.Helpers;

namespace GalmeVo.WPF.Presentation.Compatible
{
    public static class CompatibleProcess
    {
        public static void Start(string filename)
        {
            Logger.Log("Obsolete function 'Start'. Using StartFileWithRegisteredProgram");
        }
    }

}
