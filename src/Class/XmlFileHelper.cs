using System.IO;
using System.Xml.Serialization;

namespace EvviZo.Class
{
    /// <summary>
    /// Reads and writes one object as an XML file under the given root element name.
    /// </summary>
    public class XmlFileHelper<T>
    {
        private readonly XmlSerializer _serializer;

        public XmlFileHelper(string rootElementName)
        {
            _serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootElementName));
        }

        public T LoadFromFile(string fileName)
        {
            using (TextReader reader = new StreamReader(fileName))
            {
                return (T)_serializer.Deserialize(reader);
            }
        }

        public void SaveToFile(string fileName, T value)
        {
            using (TextWriter writer = new StreamWriter(fileName))
            {
                _serializer.Serialize(writer, value);
            }
        }
    }
}
