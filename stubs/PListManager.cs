// Stand-in for the PListManager plug-in script: a plain replacement that hands the parsing to the
// plist-cil package and converts its objects (dict to Hashtable, array to ArrayList, integer to int,
// real to float, string to string, true/false to bool). The plist's DOCTYPE is never fetched.
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;
using Claunia.PropertyList;

public static class PListManager
{
	public static bool ParsePListFile(XmlDocument xmlDoc, ref Hashtable hashtable)
	{
		if (!(Root(xmlDoc) is NSDictionary dict)) return false;
		hashtable = (Hashtable)Convert(dict);
		return true;
	}

	public static bool ParsePListFile(XmlDocument xmlDoc, ref ArrayList arrayList)
	{
		if (!(Root(xmlDoc) is NSArray array)) return false;
		arrayList = (ArrayList)Convert(array);
		return true;
	}

	static NSObject Root(XmlDocument xmlDoc)
	{
		if (xmlDoc.DocumentElement == null) return null;
		try { return XmlPropertyListParser.Parse(Encoding.UTF8.GetBytes(xmlDoc.DocumentElement.OuterXml)); }
		catch (System.Exception) { return null; }
	}

	static object Convert(NSObject value)
	{
		switch (value)
		{
			case NSDictionary dict:
				var table = new Hashtable();
				foreach (var pair in dict) table[pair.Key] = Convert(pair.Value);
				return table;
			case NSArray array:
				return new ArrayList(array.Select(Convert).ToList());
			case NSNumber number:
				if (number.isBoolean()) return number.ToBool();
				if (number.isInteger()) return number.ToInt();
				return number.floatValue();
			default:
				return value.ToString();
		}
	}
}
