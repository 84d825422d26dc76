/*
 * Loads the module definitions from XML and indexes them by EModule name for lookup. Assigning
 * Modules rebuilds the index, and XmlSerializer assigns the deserialized array through that
 * setter, so a loaded instance is ready for the indexer. Instance loads the file from a fixed
 * relative path the first time it is read and returns the same object afterwards.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Chicken.Environment;
using System.Xml;

namespace Chicken.Modules
{
	public class ModulesData
	{
		private ModuleData[] _modules;
		private Dictionary<EModule, ModuleData> _byName;

		public static ModulesData FromXml(string path)
		{
			XmlReader xmlReader = XmlReader.Create(path, new XmlReaderSettings());
			XmlSerializer ser = new XmlSerializer(typeof(ModulesData));
			// The reader is closed after deserialising; the stream overload below leaves closing
			// to the caller.
			var result = (ModulesData)ser.Deserialize(xmlReader);
			xmlReader.Close();
			return result;
		}

		private static ModulesData _instance;

		public static ModulesData Instance
		{
			get
			{
				if (_instance != null) return _instance;
				_instance = FromXml("Modules/ModulesData.xml");
				_instance.StartFilesystemMonitor();
				return _instance;
			}
		}

		private void StartFilesystemMonitor()
		{
		}

		public ModuleData[] Modules
		{
			get { return _modules; }
			// Rebuilding the dictionary here keeps it matched to the array; Dictionary.Add throws
			// if two modules share a Name.
			set
			{
				_modules = value;
				_byName = new Dictionary<EModule, ModuleData>();
				foreach (var item in _modules)
				{
					_byName.Add(item.Name, item);
				}
			}
		}

		public ModuleData this[EModule name]
		{
			// Throws KeyNotFoundException for a name not present in Modules.
			get { return _byName[name]; }
		}

		public static ModulesData FromXml(Stream inp)
		{
			XmlSerializer ser = new XmlSerializer(typeof(ModulesData));
			return (ModulesData)ser.Deserialize(inp);
		}
	}
}
