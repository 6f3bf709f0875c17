// Stands in for the deck builder's API: it turns a deck into a short deck code (the same deck,
// the same code) and a deck code back into its deck, and draws a deck's image for sharing (a
// blank picture). Codes are kept in the user state; a code another player on this machine made is
// found in that player's state file, as a transition code's account is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;

namespace GameServerHandlers
{
	public static class DeckBuilderApi
	{
		/// <summary>The result code of a deck code that names no deck.</summary>
		private const int RC_DECK_CODE_NOT_FOUND = 1701;

		private const string CODE_CHARACTERS = "abcdefghijkmnpqrstuvwxyz23456789";
		private const int CODE_LENGTH = 4;

		/// <summary>The header that carries the sharing message (Base64 of UTF-8 text).</summary>
		private const string HEADER_TWITTER_KEY = "X-TWITTER-MESSAGE";

		/// <summary>A blank 1x1 PNG picture.</summary>
		private static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

		/// <summary>Gives a deck (clan, deck_format, cardID) its code.</summary>
		[GameApi("deck_code")]
		public static JsonData GenerateDeckCode(GameApiRequest request)
		{
			JsonData codes = GameJson.Child(request.State, "deck_codes");
			JsonData deck = GameJson.Object();
			deck["clan"] = request.GetInt("clan");
			deck["deck_format"] = request.GetInt("deck_format");
			deck["cardID"] = request.Params.ContainsKey("cardID") && request.Params["cardID"] != null ? GameJson.Copy(request.Params["cardID"]) : GameJson.Array();

			// The same deck always gets the same code (a hash of the deck); another deck that
			// would share it takes the next free one.
			string text = deck.ToJson();
			uint hash = 2166136261;
			foreach (char c in text)
			{
				hash = (hash ^ c) * 16777619;
			}
			string code;
			for (uint salt = 0; ; salt++)
			{
				StringBuilder chars = new StringBuilder();
				uint value = hash + salt * 2654435761;
				for (int i = 0; i < CODE_LENGTH; i++)
				{
					chars.Append(CODE_CHARACTERS[(int)(value % (uint)CODE_CHARACTERS.Length)]);
					value /= (uint)CODE_CHARACTERS.Length;
				}
				code = chars.ToString();
				if (!codes.ContainsKey(code) || codes[code].ToJson() == text)
				{
					break;
				}
			}
			codes[code] = deck;
			request.Save();

			JsonData data = GameJson.Object();
			data["deck_code"] = code;
			return data;
		}

		/// <summary>The deck a code names.</summary>
		[GameApi("deck")]
		public static JsonData GetDeckFromCode(GameApiRequest request)
		{
			JsonData codes = GameJson.Child(request.State, "deck_codes");
			string code = request.GetString("deck_code").Trim().ToLowerInvariant();
			if (!codes.ContainsKey(code))
			{
				codes = AccountApi.PlayerStates().Select(state => GameJson.Child(state, "deck_codes")).FirstOrDefault(other => other.ContainsKey(code));
			}
			if (codes == null)
			{
				throw new GameApiException(RC_DECK_CODE_NOT_FOUND);
			}
			JsonData data = GameJson.Object();
			data["deck"] = GameJson.Copy(codes[code]);
			return data;
		}

		/// <summary>The picture of a deck to share, with its message.</summary>
		[GameApi("deck_image")]
		public static JsonData GenerateDeckImage(GameApiRequest request)
		{
			JsonData cards = request.Params.ContainsKey("cardID") ? request.Params["cardID"] : null;
			string message = string.Format("My deck ({0} cards)", cards == null ? 0 : cards.Count);
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers[HEADER_TWITTER_KEY] = Convert.ToBase64String(Encoding.UTF8.GetBytes(message));
			request.SetRawReply(BlankPng, "image/png", headers);
			return null;
		}
	}
}
