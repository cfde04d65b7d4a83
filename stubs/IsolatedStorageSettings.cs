// Stand-in for the phone's settings store (System.IO.IsolatedStorage.IsolatedStorageSettings): the values live
// in one file of the user's isolated store, read when ApplicationSettings is first used and written by Save.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// This stub has only the indexer, Contains, Add and Save of the phone's class; Remove,
    /// TryGetValue, Clear and the rest are absent here.
    /// </summary>
    public class IsolatedStorageSettings
    {
        const string FileName = "ApplicationSettings.xml";
        static IsolatedStorageSettings applicationSettings;
        static DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
        Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (store.FileExists(FileName))
                            using (Stream stream = store.OpenFile(FileName, FileMode.Open))
                                applicationSettings.values = (Dictionary<string, object>)serializer.ReadObject(stream);
                    }
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FileName))
                serializer.WriteObject(stream, values);
        }
    }
}
