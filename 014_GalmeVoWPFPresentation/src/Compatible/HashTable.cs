/*
 * Thin wrappers over string-keyed dictionaries, exposed through a settable ItemArray that callers
 * may replace. HashTable holds objects and answers missing keys with null; HashTableString holds
 * strings and lets missing-key lookups throw.
 */
using System;
using System.Collections.Generic;

namespace GalmeVo.WPF.Presentation.Compatible
{
    public class HashTable
    {
        public HashTable()
        {
            ItemArray = new Dictionary<string, object>();
        }

        public Dictionary<string, object> ItemArray { get; set; }

        public object this[string key]
        {
            get
            {
                // A missing or null key throws inside the dictionary and is caught here, so a
                // stored null looks the same as an absent key.
                try
                {
                    return ItemArray[key];
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set { ItemArray[key] = value; }
        }

        /// <summary>
        /// Writing through the indexer means a duplicate key replaces the old value; a null key's
        /// exception is swallowed and nothing is stored.
        /// </summary>
        public void Add(string key, object obj)
        {
            try
            {
                ItemArray[key] = obj;
            }
            catch (Exception)
            {
            }
        }

        public List<string> Keys
        {
            get
            {
                // A new list is built on each read, so editing it leaves the stored keys
                // untouched.
                var keys = new List<string>();
                foreach (var item in ItemArray.Keys)
                {
                    keys.Add(item.ToString());
                }
                return keys;
            }
        }

        public bool Contains(string key)
        {
            return ItemArray.ContainsKey(key);
        }
    }

    public class HashTableString
    {
        public HashTableString()
        {
            ItemArray = new Dictionary<string, string>();
        }

        public Dictionary<string, string> ItemArray { get; set; }

        public string this[string key]
        {
            // Unlike HashTable, a missing key throws KeyNotFoundException here.
            get { return ItemArray[key]; }
            set { ItemArray[key] = value; }
        }

        public void Add(string key, string obj)
        {
            ItemArray[key] = obj;
        }

        public bool Contains(string key)
        {
            return ItemArray.ContainsKey(key);
        }
    }
}
