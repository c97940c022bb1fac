// Stand-in for MiniJSON, the JSON helper that ships with the Prime31 plug-ins: the parsing and
// writing are handed to System.Text.Json. Decoding gives Hashtable, ArrayList, string, double, bool
// or null, and null for text that is not JSON.
using System.Collections;
using System.Linq;
using System.Text.Json;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		try
		{
			using (var doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			var table = new Hashtable();
			foreach (var p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
			return table;
		case JsonValueKind.Array:
			return new ArrayList(e.EnumerateArray().Select(Convert).ToList());
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			return e.GetDouble();
		case JsonValueKind.True:
		case JsonValueKind.False:
			return e.GetBoolean();
		default:
			return null;
		}
	}

	public static string jsonEncode(object json) { return JsonSerializer.Serialize(json); }
}
