namespace Wizard
{
	/// <summary>
	/// One row of an AI emote file: category key, emotion type, motion, face, voice and text ids.
	/// </summary>
	public class AIEmoteDataAsset
	{
		public AIEmoteDataAsset(string[] columns)
		{
			int index = 0;
			CategoryKey = AIScriptParser.ParseInt(columns[index++]);
			EmoteType = AIScriptParser.ParseInt(columns[index++]);
			MotionID = AIScriptParser.ParseInt(columns[index++]);
			FaceID = AIScriptParser.ParseInt(columns[index++]);
			VoiceID = index < columns.Length ? columns[index++] : string.Empty;
			TextID = index < columns.Length ? columns[index++] : string.Empty;
		}

		public int CategoryKey { get; private set; }
		public int EmoteType { get; private set; }
		public int MotionID { get; private set; }
		public int FaceID { get; private set; }
		public string VoiceID { get; private set; }
		public string TextID { get; private set; }
	}
}
