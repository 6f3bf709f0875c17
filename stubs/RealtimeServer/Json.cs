// Part of the realtime battle server stand-in: JSON text to and from plain objects
// (Dictionary<string, object>, List<object>, string, long, double, bool, null), and the node
// message codec the client uses (JSON, AES-encrypted as text, packed as a MessagePack string).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

/// <summary>
/// Converts between JSON text and plain objects: parsed numbers come back as long when they fit and
/// as double otherwise, any dictionary is written as an object with its keys turned to text, and
/// any other sequence is written as an array.
/// </summary>
internal static class Json
{
	public static string Serialize(object value)
	{
		using (var stream = new MemoryStream())
		{
			using (var writer = new Utf8JsonWriter(stream))
			{
				Write(writer, value);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	public static object Deserialize(string text)
	{
		using (JsonDocument document = JsonDocument.Parse(text))
		{
			return ToObject(document.RootElement);
		}
	}

	/// <summary>A deep copy of plain objects.</summary>
	public static object Copy(object value)
	{
		var table = value as Dictionary<string, object>;
		if (table != null)
		{
			var copy = new Dictionary<string, object>();
			foreach (var pair in table)
			{
				copy[pair.Key] = Copy(pair.Value);
			}
			return copy;
		}
		var list = value as List<object>;
		if (list != null)
		{
			return list.ConvertAll(Copy);
		}
		return value;
	}

	private static object ToObject(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
			{
				var table = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = ToObject(property.Value);
				}
				return table;
			}
			case JsonValueKind.Array:
			{
				var list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ToObject(item));
				}
				return list;
			}
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
			{
				long whole;
				if (element.TryGetInt64(out whole))
				{
					return whole;
				}
				return element.GetDouble();
			}
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	private static void Write(Utf8JsonWriter writer, object value)
	{
		switch (value)
		{
			case null:
				writer.WriteNullValue();
				return;
			case string text:
				writer.WriteStringValue(text);
				return;
			case bool flag:
				writer.WriteBooleanValue(flag);
				return;
			case int number:
				writer.WriteNumberValue(number);
				return;
			case long number:
				writer.WriteNumberValue(number);
				return;
			case double number:
				writer.WriteNumberValue(number);
				return;
			case float number:
				writer.WriteNumberValue(number);
				return;
			case IDictionary table:
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in table)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
				return;
			case IEnumerable list:
				writer.WriteStartArray();
				foreach (object item in list)
				{
					Write(writer, item);
				}
				writer.WriteEndArray();
				return;
			default:
				if (value is IConvertible)
				{
					writer.WriteNumberValue(Convert.ToDecimal(value));
					return;
				}
				writer.WriteStringValue(value.ToString());
				return;
		}
	}

	public static int GetInt(Dictionary<string, object> table, string key, int fallback = 0)
	{
		object value;
		if (table == null || !table.TryGetValue(key, out value) || value == null)
		{
			return fallback;
		}
		if (value is long || value is int || value is double)
		{
			return Convert.ToInt32(value);
		}
		int number;
		return int.TryParse(value.ToString(), out number) ? number : fallback;
	}

	public static string GetString(Dictionary<string, object> table, string key, string fallback = "")
	{
		object value;
		if (table == null || !table.TryGetValue(key, out value) || value == null)
		{
			return fallback;
		}
		return value.ToString();
	}
}

/// <summary>
/// The node message format: the client packs the encrypted JSON text of a message as a
/// MessagePack string and sends it as the binary attachment of a "msg" event; the server answers
/// the same way with "synchronize" events.
/// </summary>
internal static class NodeCodec
{
	/// <summary>The pass phrase the client's Cute.CryptAES shares; the key is its SHA-256.</summary>
	private const string NODE_PASS_PHRASE = "Wizard realtime battle node";

	private static readonly byte[] s_key = SHA256.HashData(Encoding.UTF8.GetBytes(NODE_PASS_PHRASE));

	public static Dictionary<string, object> Decode(byte[] packed)
	{
		string cipherText = UnpackString(packed);
		byte[] all = Convert.FromBase64String(cipherText);
		byte[] iv = new byte[16];
		Buffer.BlockCopy(all, 0, iv, 0, 16);
		using (Aes aes = Aes.Create())
		{
			aes.Key = s_key;
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), iv);
			return Json.Deserialize(Encoding.UTF8.GetString(plain)) as Dictionary<string, object>;
		}
	}

	public static byte[] Encode(Dictionary<string, object> message)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = s_key;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(Json.Serialize(message)), aes.IV);
			byte[] all = new byte[16 + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, all, 0, 16);
			Buffer.BlockCopy(cipher, 0, all, 16, cipher.Length);
			return PackString(Convert.ToBase64String(all));
		}
	}

	private static byte[] PackString(string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		using (var stream = new MemoryStream())
		{
			int n = bytes.Length;
			if (n < 32)
			{
				stream.WriteByte((byte)(0xa0 | n));
			}
			else if (n <= 0xff)
			{
				stream.WriteByte(0xd9);
				stream.WriteByte((byte)n);
			}
			else if (n <= 0xffff)
			{
				stream.WriteByte(0xda);
				stream.WriteByte((byte)(n >> 8));
				stream.WriteByte((byte)n);
			}
			else
			{
				stream.WriteByte(0xdb);
				stream.WriteByte((byte)(n >> 24));
				stream.WriteByte((byte)(n >> 16));
				stream.WriteByte((byte)(n >> 8));
				stream.WriteByte((byte)n);
			}
			stream.Write(bytes, 0, n);
			return stream.ToArray();
		}
	}

	/// <summary>Reads a MessagePack string (or bin) value.</summary>
	private static string UnpackString(byte[] data)
	{
		int head = data[0];
		int offset;
		int length;
		if ((head & 0xe0) == 0xa0)
		{
			length = head & 0x1f;
			offset = 1;
		}
		else if (head == 0xd9 || head == 0xc4)
		{
			length = data[1];
			offset = 2;
		}
		else if (head == 0xda || head == 0xc5)
		{
			length = (data[1] << 8) | data[2];
			offset = 3;
		}
		else if (head == 0xdb || head == 0xc6)
		{
			length = (data[1] << 24) | (data[2] << 16) | (data[3] << 8) | data[4];
			offset = 5;
		}
		else
		{
			throw new InvalidDataException("not a MessagePack string");
		}
		return Encoding.UTF8.GetString(data, offset, length);
	}
}
