namespace Wizard
{
	/// <summary>
	/// An emote the AI may show: its category (keys under 1000 are the AI's own occasions) and what
	/// the leader plays.
	/// </summary>
	public class AIEmoteCmd
	{
		/// <summary>The AI thinks long.</summary>
		public const int CATEGORY_THINKING = 1;
		/// <summary>The AI's board is well ahead at a decision.</summary>
		public const int CATEGORY_ADVANTAGE = 2;
		/// <summary>The AI's board is well behind at a decision.</summary>
		public const int CATEGORY_DISADVANTAGE = 3;
		/// <summary>The AI attacks the opponent's leader.</summary>
		public const int CATEGORY_ATTACK_LEADER = 4;
		/// <summary>The AI ends its turn.</summary>
		public const int CATEGORY_TURN_END = 5;

		public AIEmoteCmd(AIEmoteDataAsset asset)
		{
			CategoryKey = asset.CategoryKey;
			emoteType = (ClassCharaPrm.EmotionType)asset.EmoteType;
			motionID = asset.MotionID;
			faceID = asset.FaceID;
			voiceID = asset.VoiceID;
			textID = asset.TextID;
		}

		public int CategoryKey { get; private set; }

		public ClassCharaPrm.EmotionType emoteType;

		public int motionID;

		public int faceID;

		public string voiceID;

		public string textID;
	}
}
