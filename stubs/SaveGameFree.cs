// Stand-in for the Save Game Free package (BayatGames.SaveGameFree): one file per identifier in
// Application.persistentDataPath, written by the chosen serializer (binary XML by default).
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;

namespace BayatGames.SaveGameFree.Encoders
{
    public interface ISaveGameEncoder
    {
        string Encode(string input, string password);
        string Decode(string input, string password);
    }
}

namespace BayatGames.SaveGameFree.Serializers
{
    public interface ISaveGameSerializer
    {
        void Serialize<T>(T obj, Stream stream, Encoding encoding);
        T Deserialize<T>(Stream stream, Encoding encoding);
    }

    /// <summary>
    /// DataContractSerializer over the framework's binary XML format. Handles [Serializable]
    /// classes (fields, no constructor needed) and dictionaries.
    /// </summary>
    public class SaveGameBinarySerializer : ISaveGameSerializer
    {
        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            // The data is binary XML from DataContractSerializer. The package's own binary
            // serializer writes with BinaryFormatter, so neither can read the other's save files.
            var serializer = new DataContractSerializer(typeof(T));
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false))
            {
                serializer.WriteObject(writer, obj);
                writer.Flush();
            }
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            {
                return (T)serializer.ReadObject(reader);
            }
        }
    }
}

namespace BayatGames.SaveGameFree
{
    public enum SaveGamePath
    {
        PersistentDataPath,
        DataPath
    }

    public delegate void LoadEventHandler(object loadedObj, string identifier, bool encode, string password, ISaveGameSerializer serializer, ISaveGameEncoder encoder, Encoding encoding, SaveGamePath path);

    public static class SaveGame
    {
        private static ISaveGameSerializer serializer = new SaveGameBinarySerializer();

        /// <summary>Raised after every Load, also when the default value was returned.</summary>
        public static event LoadEventHandler OnLoaded;

        public static ISaveGameSerializer Serializer
        {
            get { return serializer; }
            set { serializer = value; }
        }

        public static void Save<T>(string identifier, T obj)
        {
            string path = GetFilePath(identifier);
            ISaveGameSerializer s = serializer ?? new SaveGameBinarySerializer();
            byte[] data;
            using (var stream = new MemoryStream())
            {
                s.Serialize(obj, stream, Encoding.UTF8);
                data = stream.ToArray();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        /// <summary>
        /// Returns the saved value, or defaultValue when there is no file or it cannot be read.
        /// </summary>
        public static T Load<T>(string identifier, T defaultValue)
        {
            string path = GetFilePath(identifier);
            ISaveGameSerializer s = serializer ?? new SaveGameBinarySerializer();
            T result = defaultValue;
            if (File.Exists(path))
            {
                try
                {
                    using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                    {
                        result = s.Deserialize<T>(stream, Encoding.UTF8);
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("SaveGame: could not load '" + identifier + "': " + e.Message);
                    result = defaultValue;
                }
            }
            LoadEventHandler handler = OnLoaded;
            if (handler != null)
                handler(result, identifier, false, "", s, null, Encoding.UTF8, SaveGamePath.PersistentDataPath);
            return result;
        }

        public static bool Exists(string identifier)
        {
            return File.Exists(GetFilePath(identifier));
        }

        /// <summary>Restores the default serializer and drops all OnLoaded subscribers.</summary>
        public static void Reset()
        {
            serializer = new SaveGameBinarySerializer();
            OnLoaded = null;
        }

        private static string GetFilePath(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
                throw new ArgumentException("identifier is empty", "identifier");
            // Files always go under persistentDataPath. The package can also save under DataPath
            // through SaveGamePath, which this stub never uses.
            return Path.Combine(UnityEngine.Application.persistentDataPath, identifier);
        }
    }
}
