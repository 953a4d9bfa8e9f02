/*
 * Turns an XML string into an object of type T by encoding it as UTF-8 and reading it with
 * XmlSerializer.
 */
using System.IO;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

public class FileUtils
{
    public static T DeSerialXML<T>(string content)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(content)))
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are skipped and no resolver is set, so the reader fetches no external entities.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(ms, settings))
            {
                return (T)xs.Deserialize(reader);
            }
        }
    }
}
