/*
 * Resolves a deck code into a clan id and card ids on the deck builder server, replacing
 * Data.DeckDataFromDeckCode with a new object on each result of 1.
 */
using UnityEngine;
using Wizard;

namespace Wizard
{
	public class GetDeckDataFromCodeTask : BaseTask
	{
		public GetDeckDataFromCodeTask()
		{
			this.type = ApiType.Type.GetDeckInfoFromDeckCode;
		}
		
		/// <summary>
		/// The URL is the deck builder server address followed by the ApiList path for this type.
		/// </summary>
		public override string Url
		{
			get
			{
				string url = string.Format( "{0}{1}", Cute.CustomPreference.GetDeckBuilderServerURL(), ApiType.ApiList[ this.type ] );
				
				return url;
			}
		}
		
		public void SetParameter( string deck_code )
		{
			GetDeckDataFromCodeTaskParam param = new GetDeckDataFromCodeTaskParam();
			param.deck_code = deck_code;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			Data.DeckDataFromDeckCode = new DeckBuilder.GetDeckDataFromCode();
			
			LitJson.JsonData deck = ResponseData[ "data" ][ "deck" ];
			
			// clan is read through its string form and int.Parse, which throws FormatException if
			// that text is not an integer.
			int clan_id = int.Parse( deck[ "clan" ].ToString() );
			Data.DeckDataFromDeckCode.clan_id = clan_id;
			
			LitJson.JsonData card_id = deck[ "cardID" ];
			int num = card_id.Count;
			// The array is sized to the cardID count, so an empty list gives a zero-length array
			// and three entries fill indexes 0 to 2 in order.
			Data.DeckDataFromDeckCode.card_ids = new int[ num ];
			
			for( int i = 0 ; i < num ; i++ )
			{
				Data.DeckDataFromDeckCode.card_ids[ i ] = card_id[ i ].ToInt();
			}
			
			return result;
		}
		
		public class GetDeckDataFromCodeTaskParam : BaseParam
		{
			public string deck_code;
		}
	}
}
