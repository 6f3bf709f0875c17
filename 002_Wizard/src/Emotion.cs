/// <summary>
/// One emote of a leader, a row of its emotion master (emotion_id, voice_id, text): which emote,
/// the voice played and the text shown.
/// </summary>
public class Emotion
{
	public readonly int emotion_id;
	public readonly string voice_id;
	public readonly string text;

	public Emotion(string[] rec)
	{
		int id;
		emotion_id = rec.Length > 0 && int.TryParse(rec[0], out id) ? id : 0;
		voice_id = rec.Length > 1 ? rec[1] : string.Empty;
		text = rec.Length > 2 ? rec[2] : string.Empty;
	}
}
