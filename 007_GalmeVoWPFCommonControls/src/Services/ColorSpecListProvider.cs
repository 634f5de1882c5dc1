/*
 * Keeps an in-memory list of color specs kept unique by their hex string, and stores it as XML in
 * the user's per-assembly isolated storage, one file per list name. Append replaces any entry with
 * the same hex, ReadAsync replaces the whole list with what the file holds, and WriteAsync
 * overwrites the file with the current list. Read and write errors are logged instead of thrown,
 * and a write reports them through its returned message. Dispose clears the list and releases a
 * handle, and only its first call has any effect.
 */
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace GalmeVo.WPF.CommonControls.Services
{
    /// <summary>
    /// Helper class
    /// </summary>
    public class ColorSpecListProvider : IColorSpecListProvider, IDisposable
    {
        private bool rtDisposed;
        /// <summary>
        /// Created around a zero pointer; it is only released in Dispose.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Name of config file
        /// </summary>
        private const string FileName = "ColorSpecList.cfg";
        /// <summary>
        /// List of color specs
        /// </summary>
        public List<ColorSpec> List { get; private set; }
        /// <summary>
        /// conctructor
        /// </summary>
        public ColorSpecListProvider()
        {
            List = new List<ColorSpec>();
        }
        /// <summary>
        /// Add element
        /// </summary>
        /// <param name="pmColorSpec"></param>
        public void Append(ColorSpec pmColorSpec)
        {
            // Removing first keeps hex values unique: appending a spec whose Hex is already
            // present drops the old entry and adds the new one at the end.
            Remove(pmColorSpec.Hex);
            List.Add(pmColorSpec);
        }
        /// <summary>
        /// Remove element
        /// </summary>
        /// <param name="pmHex"></param>
        public void Remove(string pmHex)
        {
            // Walks backward so RemoveAt does not shift entries not yet checked; every match is
            // removed, not just the first.
            for (int i = List.Count - 1; i > -1; i--)
            {
                // String.Equals compares ordinally and is case-sensitive, so hex values differing
                // only in letter case are kept as separate entries.
                if (List[i].Hex.Equals(pmHex))
                    List.RemoveAt(i);
            }
        }
        /// <summary>
        /// Read file
        /// </summary>
        /// <param name="pmListName"></param>
        /// <returns></returns>
        public async Task<IEnumerable<ColorSpec>> ReadAsync(string pmListName)
        {
            try
            {
                var store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null); // https://www.geeksforgeeks.org/isolated-storage-in-c-sharp/
                // OpenOrCreate creates a missing file empty, so the XmlSerializer cannot find a
                // root element and throws; the exception is logged and List keeps its previous
                // contents.
                using (var stream = new IsolatedStorageFileStream(FullFileName(pmListName), System.IO.FileMode.OpenOrCreate, store))
                {
                    var serializer = new XmlSerializer(typeof(List<ColorSpec>));
                    List = (List<ColorSpec>)serializer.Deserialize(stream);
                }
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
            // Ensures the caller always gets a list back, even if deserialization yielded null.
            if (List == null)
                List = new List<ColorSpec>();
            // Returns the same instance held in List, so changes made by the caller show up in the
            // provider.
            return List;
        }
        /// <summary>
        /// Save file
        /// </summary>
        /// <param name="pmListName"></param>
        /// <returns></returns>
        public async Task<string> WriteAsync(string pmListName)
        {
            var Message = string.Empty;
            try
            {
                var store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
                // FileMode.Create truncates an existing file, so the file ends up holding only the
                // current list.
                using var stream = new IsolatedStorageFileStream(FullFileName(pmListName), System.IO.FileMode.Create, store);
                var serializer = new XmlSerializer(typeof(List<ColorSpec>));
                serializer.Serialize(stream, List);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
                Message = exc.Message;
            }
            // An empty string means the write succeeded; otherwise it is the exception message.
            return Message;
        }
        /// <summary>
        /// Full name
        /// </summary>
        /// <param name="pmListName"></param>
        /// <returns></returns>
        private static string FullFileName(string pmListName)
        {
            // For the list name Default this yields Default.ColorSpecList.cfg.
            return $"{ pmListName}.{FileName}";
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Actual disposing
        /// </summary>
        /// <param name="pmDisposing"></param>
        private void Dispose(bool pmDisposing)
        {
            // After the first call, repeated Dispose calls return here without doing anything.
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
                List?.Clear();
            }

            rtDisposed = true;
        }
    }
}
