using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.ChatMapper {

    /// <summary>
    /// Static methods for loading and saving a ChatMapperProject.
    /// </summary>
    public static class ChatMapperTools {

        /// <summary>
        /// Loads a project from an XML TextAsset.
        /// </summary>
        /// <param name="xmlFile">XML TextAsset.</param>
        /// <returns>Project object.</param>
        public static ChatMapperProject Load(TextAsset xmlFile) {
            // Deserialize throws if the root element does not match ChatMapperProject, so the
            // as-cast does not turn mismatched XML into null.
            XmlSerializer serializer = new XmlSerializer(typeof(ChatMapperProject));
            return serializer.Deserialize(XmlReader.Create(new StringReader(xmlFile.text), CreateReaderSettings())) as ChatMapperProject;
        }

        /// <summary>
        /// Loads a project from a file.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <returns>Project object.</param>
        public static ChatMapperProject Load(string filename) {
            XmlSerializer serializer = new XmlSerializer(typeof(ChatMapperProject));
            // Uses the same reader settings as the TextAsset overload, so both paths parse the XML
            // the same way.
            using (StreamReader streamReader = new StreamReader(filename))
            using (XmlReader xmlReader = XmlReader.Create(streamReader, CreateReaderSettings())) {
                return serializer.Deserialize(xmlReader) as ChatMapperProject;
            }
        }

        /// <summary>
        /// Saves a project to an XML file.
        /// </summary>
        /// <param name="chatMapperProject">Project object.</param>
        /// <param name="filename">Filename.</param>
        public static void Save(ChatMapperProject chatMapperProject, string filename) {
            XmlSerializer serializer = new XmlSerializer(typeof(ChatMapperProject));
            // false overwrites any existing file. Encoding.Unicode writes UTF-16 little-endian
            // with a byte order mark, and the XML declaration will say utf-16.
            StreamWriter streamWriter = new StreamWriter(filename, false, Encoding.Unicode);
            serializer.Serialize(streamWriter, chatMapperProject);
            streamWriter.Close();
        }

        private static XmlReaderSettings CreateReaderSettings() {
            XmlReaderSettings settings = new XmlReaderSettings();
            // With no resolver, DTDs and external entities named in the XML are not fetched from
            // disk or network while loading.
            settings.XmlResolver = null;
            return settings;
        }

    }

}
