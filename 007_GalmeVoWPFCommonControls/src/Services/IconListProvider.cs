using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace GalmeVo.WPF.CommonControls.Services
{
    /// <summary>
    /// Helper class
    /// </summary>
    public class IconListProvider : IIconListProvider, IDisposable
    {
        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Name of config file
        /// </summary>
        private const string FileName = "IconList.cfg";
        /// <summary>
        /// Current List of iconManager
        /// </summary>
        public List<Icon> CurrentList { get; private set; }
        public Dictionary<string, List<Icon>> IconsDictionary { get; private set; }
        /// <summary>
        /// conctructor
        /// </summary>
        public IconListProvider()
        {
            CurrentList = new List<Icon>();
            IconsDictionary = new Dictionary<string, List<Icon>>();
        }
        /// <summary>
        /// Add elmnt
        /// </summary>
        /// <param name="pmIcon"></param>
        public void Append(Icon pmIcon)
        {
            // Keeps one icon per Code, and a re-added icon moves to the end.
            Remove(pmIcon.Code);
            CurrentList.Add(pmIcon);
        }
        /// <summary>
        /// Remove element by code
        /// </summary>
        /// <param name="pmCode"></param>
        public void Remove(string pmCode)
        {
            for (int i = CurrentList.Count - 1; i > -1; i--)
            {
                if (CurrentList[i].Code == pmCode)
                    CurrentList.RemoveAt(i);
            }
        }
        /// <summary>
        /// Read from isalatedstorage
        /// </summary>
        /// <param name="pmListName"></param>
        /// <returns></returns>
        public async Task<IEnumerable<Icon>> ReadAsync(string pmListName)
        {
            try
            {
                // Starting from a new list means a failed read returns an empty list, while a
                // list already stored in IconsDictionary keeps its icons.
                CurrentList = new List<Icon>();
                var store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null); // https://www.geeksforgeeks.org/isolated-storage-in-c-sharp/
                using (var stream = new IsolatedStorageFileStream(FullFileName(pmListName), System.IO.FileMode.OpenOrCreate, store))
                {
                    var serializer = new XmlSerializer(typeof(List<Icon>));
                    CurrentList = (List<Icon>)serializer.Deserialize(stream);
                    // Only the first successful read of a name is cached, so later reads replace
                    // CurrentList but leave the dictionary pointing at the older list.
                    if (!IconsDictionary.ContainsKey(pmListName))
                        IconsDictionary.Add(pmListName, CurrentList);
                }
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
                // Stops in the debugger only when one is attached. In normal runs the error is
                // just logged.
                if (Debugger.IsAttached) Debugger.Break();
            }
            return CurrentList;
        }
        /// <summary>
        /// Write to isolatedstorage
        /// </summary>
        /// <param name="pmListName"></param>
        /// <returns></returns>
        public async Task<string> WriteAsync(string pmListName)
        {
            var Message = string.Empty;
            try
            {
                var store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
                using var stream = new IsolatedStorageFileStream(FullFileName(pmListName), System.IO.FileMode.Create, store);
                var serializer = new XmlSerializer(typeof(List<Icon>));
                serializer.Serialize(stream, CurrentList);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
                Message = exc.Message;
            }
            return Message;
        }
        /// <summary>
        /// File name
        /// </summary>
        /// <param name="pmListName">plist name, new or what</param>
        /// <returns></returns>
        private static string FullFileName(string pmListName)
        {
            // For example, "Main" becomes "Main.IconList.cfg", the same pattern as FileName.
            return pmListName + ".IconList.cfg";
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
        /// Dispose
        /// </summary>
        /// <param name="pmDisposing"></param>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
                CurrentList?.Clear();
                // Clearing CurrentList first also empties any dictionary entry that shares the
                // same instance.
                IconsDictionary?.Clear();
            }
            rtDisposed = true;
        }
    }
}
