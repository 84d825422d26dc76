// Stands in for the phone's System.IO.IsolatedStorage.IsolatedStorageSettings: the application's settings
// dictionary, which holds the whole save game. Save writes every entry into .NET's isolated store, each value with
// its type's name and serialized by a DataContractSerializer of that type, so the next start reads each value back
// as the type it was saved as.
namespace System.IO.IsolatedStorage
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml;

    public class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";

        private static IsolatedStorageSettings _applicationSettings;

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (_applicationSettings == null)
                {
                    _applicationSettings = new IsolatedStorageSettings();
                    _applicationSettings.Load();
                }
                return _applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        /// <summary>
        /// Entries reach the isolated store only when Save is called: this stub saves nothing on
        /// its own when the game closes or is switched away from, unlike the phone's class, which
        /// also saves its settings when the application exits.
        /// </summary>
        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FileName))
            using (XmlWriter writer = XmlWriter.Create(stream))
            {
                writer.WriteStartElement("Settings");
                foreach (KeyValuePair<string, object> entry in _values)
                {
                    Type type = entry.Value == null ? typeof(object) : entry.Value.GetType();
                    writer.WriteStartElement("Entry");
                    writer.WriteAttributeString("Key", entry.Key);
                    writer.WriteAttributeString("Type", type.AssemblyQualifiedName);
                    new DataContractSerializer(type).WriteObject(writer, entry.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private void Load()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                {
                    return;
                }
                using (Stream stream = store.OpenFile(FileName, FileMode.Open))
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    reader.ReadStartElement("Settings");
                    while (reader.IsStartElement("Entry"))
                    {
                        string key = reader.GetAttribute("Key");
                        Type type = Type.GetType(reader.GetAttribute("Type"), true);
                        reader.ReadStartElement("Entry");
                        _values[key] = new DataContractSerializer(type).ReadObject(reader);
                        reader.ReadEndElement();
                    }
                }
            }
        }
    }
}
