/*
 * Requests a rendered deck image from the deck builder server: the constructor routes the finished
 * WWW to HandleResponseData instead of a JSON parse, which reads an optional message header, keeps
 * the image as PNG bytes and then reports success.
 */
using UnityEngine;
using System;
using System.Text;

namespace Wizard
{
	public class GenerateDeckImageTask : BaseTask
	{
		const string HEADER_TWITTER_KEY = "X-TWITTER-MESSAGE";

		/// <summary>
		/// The ApiList entry is a format string whose {0} is filled with system text System_0045
		/// before it is appended to the deck builder server URL.
		/// </summary>
		public override string Url
		{
			get
			{
				var param = Data.SystemText.Get( "System_0045" );
				var apipath = string.Format( ApiType.ApiList[ type ], param );
				string url = string.Format
				(
					"{0}{1}", Cute.CustomPreference.GetDeckBuilderServerURL(), apipath
				);
				
				return url;
			}
		}
			
		public byte[] ImageBytes{ get; private set; }
		public string TwitterMessage{ get; private set; }

		public GenerateDeckImageTask()
		{
			type = ApiType.Type.GenerateDeckImage;

			CallbackOnWwwDone = HandleResponseData;
		}

		public void SetParameter( 
			int clan_id, 
			GenerateDeckCodeTask.SubmitDeckType type, 
			int[] card_id_array
		)
		{
			var param = new GenerateDeckCodeTaskParam();
			param.clan = clan_id;
			param.deck_format = (int)type;
			param.cardID = card_id_array;
			Params = param;
		}

		private void HandleResponseData( WWW www )
		{
			string tag;
			if( www.responseHeaders.TryGetValue( HEADER_TWITTER_KEY , out tag ) )
			{
				var json_bytes = Convert.FromBase64String( tag );
				TwitterMessage = Encoding.UTF8.GetString( json_bytes );
			}

			SaveImageToBytes( www );

			// Success is reported even when the header is missing; TwitterMessage then keeps its
			// previous value, null on a new task.
			if( CallbackOnSuccess != null )
			{
				CallbackOnSuccess( Cute.NetworkTask.ResultCode.Success );
			}
		}

		private void SaveImageToBytes( WWW www )
		{
			// A texture of the downloaded image's size receives the pixels, is encoded to PNG and
			// is destroyed at once, so only the byte array outlives this call.
			Texture2D texture = new Texture2D( www.texture.width, www.texture.height );
			www.LoadImageIntoTexture( texture );
			ImageBytes = texture.EncodeToPNG();
			UnityEngine.Object.Destroy( texture );
		}

		public class GenerateDeckCodeTaskParam : BaseParam
		{
			public int clan;
			public int deck_format;
			public int[] cardID;
		}
	}
}
