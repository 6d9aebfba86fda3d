using Newtonsoft.Json;

/// <summary>
/// The game's JSON calls, handed on to Newtonsoft.Json (public fields and properties, enum and int
/// dictionary keys).
/// </summary>
public static class MimicJson
{
	public static string SerializeObject(object value)
	{
		return JsonConvert.SerializeObject(value);
	}

	public static T DeserializeObject<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json);
	}
}
