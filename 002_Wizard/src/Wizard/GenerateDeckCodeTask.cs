namespace Wizard
{
	/// <summary>
	/// Asks the deck builder server for the code of a deck; the code lands in
	/// Data.GenerateDeckCode.
	/// </summary>
	public class GenerateDeckCodeTask : BaseTask
	{
		/// <summary>The deck's format, as the deck builder numbers it.</summary>
		public enum SubmitDeckType
		{
			NORMAL = 1,
			TWO_PICK = 2,
		}

		public GenerateDeckCodeTask()
		{
			type = ApiType.Type.GenerateDeckCode;
		}

		public override string Url
		{
			get
			{
				return string.Format("{0}{1}", Cute.CustomPreference.GetDeckBuilderServerURL(), ApiType.ApiList[type]);
			}
		}

		public void SetParameter(int clan_id, SubmitDeckType deck_type, int[] card_id_array)
		{
			GenerateDeckCodeTaskParam param = new GenerateDeckCodeTaskParam();
			param.clan = clan_id;
			param.deck_format = (int)deck_type;
			param.cardID = card_id_array;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultCode.SUCCESS)
			{
				return result;
			}

			Data.GenerateDeckCode = new DeckBuilder.GenerateDeckCode();
			Data.GenerateDeckCode.deck_code = ResponseData["data"]["deck_code"].ToString();

			return result;
		}

		public class GenerateDeckCodeTaskParam : BaseParam
		{
			public int clan;
			public int deck_format;
			public int[] cardID;
		}
	}
}
