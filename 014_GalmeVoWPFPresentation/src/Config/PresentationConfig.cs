/*
 * User settings for the presentation layer, kept as XML in per-user, per-assembly isolated storage
 * under one fixed file name. The static ReadAsync returns a loaded instance, or a default one
 * whenever reading fails; WriteAsync serialises the current instance over the previous file.
 * Neither method awaits anything, so each runs to completion before its task is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using System.Xml.Serialization;
using PrinoVia.Helpers;
using GalmeVo.WPF.Presentation.Helpers;
namespace GalmeVo.WPF.Presentation.Config
{
    public sealed class PresentationConfig
    {
        public bool LogIntoBar { get; set; }

        public List<string> OpenDocs { get; set; }

        public bool ReOpenDocs { get; set; }

        public bool ShowInfoLog { get; set; }

        public int MaxRowsInfoLog { get; set; }

        public int MaxDocs { get; set; }

        public bool DoOpenToolbox { get; set; }

        #region IO

        private const string FileName = "Presentation.cfg";

        public static async Task<PresentationConfig> ReadAsync()
        {
            PresentationConfig adhocConfig = null;
            try
            {
                var iso = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
                // OpenOrCreate leaves a missing file empty; deserialising an empty stream throws,
                // which lands in the catch and yields the defaults below.
                using (var isoStream = new IsolatedStorageFileStream(FileName, FileMode.OpenOrCreate, iso))
                {
                    XmlSerializer xml = new XmlSerializer(typeof(PresentationConfig));
                    adhocConfig = (PresentationConfig)xml.Deserialize(isoStream);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                PresHelper.WriteToDebug(ex);
            }
            // Defaults mean false flags, zero counts and a null OpenDocs list.
            return adhocConfig ?? new PresentationConfig { };
        }

        public async Task<string> WriteAsync()
        {
            var error="";
            try
            {
                var iso = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
                // Create truncates an existing file, so no old XML remains after a shorter
                // document.
                using (var isoStream = new IsolatedStorageFileStream(FileName, FileMode.Create, iso))
                {
                    XmlSerializer xml = new XmlSerializer(typeof(PresentationConfig));
                    xml.Serialize(isoStream, this);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                PresHelper.WriteToDebug(ex);
            }

            // An empty string signals success; otherwise the caught exception's message is
            // returned.
            return error;
        }

        #endregion IO
    }
}
