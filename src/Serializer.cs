/*
 * Converts objects to and from XML strings with XmlSerializer, building it from the type parameter
 * T rather than the object's runtime type.
 */
using System.IO;
using System.Xml.Serialization;

public static class Serializer
{
    public static string SerializeObject<T>(T value)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringWriter writer = new StringWriter())
        {
            serializer.Serialize(writer, value);
            return writer.ToString();
        }
    }

    public static T DeserializeObject<T>(string text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(text))
        {
            // XmlSerializer throws InvalidOperationException when the text is not valid XML for T.
            return (T)serializer.Deserialize(reader);
        }
    }
}
