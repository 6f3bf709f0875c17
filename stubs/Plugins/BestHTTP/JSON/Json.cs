// Stands in for BestHTTP's JSON helper (BestHTTP.JSON.Json), which the Socket.IO client uses to
// read and write packet payloads. It uses the MiniJSON stand-in's reader and writer.
namespace BestHTTP.JSON
{
	public static class Json
	{
		/// <summary>Parses JSON text into dictionaries, lists, strings, long/double, bool and null.</summary>
		public static object Decode(string json)
		{
			return MiniJSON.Json.Deserialize(json);
		}

		/// <summary>Writes a value as JSON text.</summary>
		public static string Encode(object value)
		{
			return MiniJSON.Json.Serialize(value);
		}
	}
}
