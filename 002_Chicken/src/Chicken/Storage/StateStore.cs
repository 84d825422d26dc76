/*
 * Saves a string-keyed object dictionary to isolated storage as two XML files written with
 * DataContractSerializer, and reads it back. Save first writes the assembly-qualified names of the
 * distinct value types. Only if that succeeds does it write the dictionary's model, passing those
 * types as known types. Load reverses the order and returns an empty dictionary when the type file
 * is missing or unreadable or a name cannot be resolved. Errors are caught and turned into false,
 * null or an empty result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using Chicken.Extensions;

namespace Chicken.Storage
{
	public class StateStore
	{
		private const string DataPath = "TombstonedData.bytes";
		private const string TypesPath = "TombstonedTypes.bytes";

		/// <summary>
		/// The data file is written only after the type list is saved, because Load needs those
		/// types to read it back.
		/// </summary>
		public void Save(IDictionary<string, object> state)
		{
			Type[] types = GetUniqueTypes(state);

			bool typesSaved = SaveTypes( types );

			if (typesSaved)
				SaveData(state, types);
		}

		/// <summary>
		/// Duplicates are dropped, so the values "a", "b" and 3 give just the two types String and
		/// Int32.
		/// </summary>
		private Type[] GetUniqueTypes(IDictionary<string, object> state)
		{
			Set<Type> uniqueTypes = new Set<Type>();

			foreach( Type t in state.Values.Select( o => o.GetType() ) )
			{
				if (!uniqueTypes.Contains(t))
					uniqueTypes.Add(t);
			}

			return uniqueTypes.ToArray();
		}

		/// <summary>
		/// Assembly-qualified names let Type.GetType in Load resolve types from other assemblies.
		/// Returns false if the file cannot be created or the list cannot be serialized.
		/// </summary>
		private bool SaveTypes( Type[] types )
		{
			using (Stream stream = CreateFile(TypesPath))
			{
				if (stream == null)
					return false;

				var typeNames = new List<string>( types.Length );
				
				foreach( var type in types )
				{
					typeNames.Add( type.AssemblyQualifiedName );
				}

				return SerializeData(stream, typeNames, null);
			}
		}

		/// <summary>
		/// CloseOutput is false, so the caller's using block still owns and disposes the stream.
		/// Any serializer or writer exception becomes a false return.
		/// </summary>
		private static bool SerializeData<T>( Stream stream, T data, Type[] extraTypes )
		{
			extraTypes = extraTypes ?? new Type[] { };	//We need to prevent passing a null type array because it throws errors
			//Note: Indenting the serialized xml data isn't really required on the phone but is useful for debugging purposes as you 
			//can examine the persisted data
			var settings = new XmlWriterSettings { Encoding = System.Text.Encoding.UTF8, Indent = false, CloseOutput = false };

			try
			{
				using (var writer = XmlWriter.Create(stream, settings))
				{
					var serializer = new DataContractSerializer(typeof(T), extraTypes);
					serializer.WriteObject(writer, data);
					writer.Flush();
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool SaveData(IDictionary<string, object> state, Type[] types)
		{
			using (Stream stream = CreateFile(DataPath))
			{
				if (stream == null)
					return false;

				// The stored value types are passed as known types so that the object-typed values
				// can be serialized.
				return SerializeData(stream, state.GetModel(), types);
			}
		}

		public Dictionary<string, object> Load()
		{
			string[] typeNames = ReadData<string[]>( TypesPath, new Type[0] );

			Type[] types;

			try
			{
				// If the type file could not be read, typeNames is null, Select throws, and the
				// catch returns an empty state.
				types = typeNames.Select( x => Type.GetType( x ) ).ToArray();
			}
			catch( Exception )
			{
				return new Dictionary<string, object>();
			}

			// Type.GetType returns null for a name it cannot find. Without those types the data
			// file cannot be deserialized.
			if( types.Any( t => t == null ) )
				return new Dictionary<string, object>();

			if( types != null )
			{
				var loadedState = new Dictionary<string, object>();

				var model = ReadData<DictionaryModel<string, object>>(DataPath, types);

				if (model != null)
					loadedState.PopulateFromModel(model);

				return loadedState;
			}

			return new Dictionary<string, object>();
		}

		/// <summary>
		/// Returns null when the file is absent or cannot be opened, or when its content does not
		/// deserialize as T.
		/// </summary>
		private T ReadData<T>( string fileName, Type[] extraTypes ) where T : class
		{
			using( Stream stream = OpenFile( fileName ) )
			{
				if( stream == null )
					return null;

				try
				{
					var settings = new XmlReaderSettings();
					settings.CloseInput = false;

					using( var reader = XmlReader.Create( new StreamReader( stream, System.Text.Encoding.UTF8 ), settings ) )
					{
						var serializer = new DataContractSerializer( typeof( T ), extraTypes );
						return (T)serializer.ReadObject( reader );	

					}
				}
				catch( Exception ex )
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Each delete has its own try, so a failure on the type file still lets the data file be
		/// removed.
		/// </summary>
		public void DeleteData()
		{
			using (var store = IsolatedStorageFile.GetUserStoreForApplication())
			{
				try
				{
					if (store.FileExists(TypesPath))
						store.DeleteFile(TypesPath);
				}
				catch (Exception)
				{

				}

				try
				{
					if (store.FileExists(DataPath))
						store.DeleteFile(DataPath);
				}
				catch (Exception)
				{

				}
			}
		}

		/// <summary>
		/// Any existing file is deleted and recreated, so each save starts from empty. Returns null
		/// on any storage error.
		/// </summary>
		private static IsolatedStorageFileStream CreateFile( string path )
		{
			try
			{
				using( var store = IsolatedStorageFile.GetUserStoreForApplication() )
				{

					if( store.FileExists( path ) )
					{
						store.DeleteFile( path );
						return store.CreateFile( path );
					}
					else
					{
						return store.CreateFile( path );
					}
				}
			}
			catch( Exception ex )
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null when the file is missing or cannot be opened.
		/// </summary>
		private static IsolatedStorageFileStream OpenFile( string path )
		{
			try
			{
				using( var store = IsolatedStorageFile.GetUserStoreForApplication() )
				{

					if( store.FileExists( path ) )
					{
						var fs = store.OpenFile( path, FileMode.Open );
						return fs;
					}

					return null;
				}
			}
			catch( Exception ex )
			{
				return null;
			}
		}
	}
}
