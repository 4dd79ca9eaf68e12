/*
 * Converts objects to and from XML bytes with XmlSerializer. Serialisation failures yield a null
 * buffer, and deserialisation failures yield default(T) instead of an exception.
 */
using UnityEngine;
using System.IO;  
using System.Xml.Serialization;


public class SerialiseHelper: MonoBehaviour
{
	public static byte[] Serialise<T>(T input)
	{
		byte[] buffer = null;
		// The serializer is built outside the try, so a type XmlSerializer cannot handle still
		// throws to the caller.
		XmlSerializer serialiser = new XmlSerializer(typeof(T));
		try
		{
			
			using (MemoryStream stream = new MemoryStream())
			{
				serialiser.Serialize(stream, input);
				buffer = stream.ToArray();
			}
		}
		catch
		{
		}
 
		return buffer;
	}
 
	public static T DeSerialise<T>(Stream input)
	{
		T deserialised = default(T);
		XmlSerializer serialiser = new XmlSerializer(typeof(T)); //Define what type to deserialize.
		try
		{
		deserialised = (T)serialiser.Deserialize(input);

		}
		catch
		{
		}
		return deserialised;
	}
	
	public static T DeSerialise<T>(byte[] input)
	{
		T deserialised = default(T);
		XmlSerializer serialiser = new XmlSerializer(typeof(T)); //Define what type to deserialize.
		try
		{
				// A null input array throws inside the try and so yields default(T).
				using(MemoryStream stream = new MemoryStream(input)) {
		deserialised = (T)serialiser.Deserialize(stream);
				}

		}
		catch
		{
		}
		return deserialised;
	}
	
	
	
	
}
