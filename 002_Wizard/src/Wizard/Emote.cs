/// <summary>
/// One entry of the emote master: an emote a player can send in battle and its text key.
/// Columns: emote id, text key.
/// </summary>
public class Emote
{
	public readonly int emote_id;
	public readonly string text_id;

	public Emote(string[] rec)
	{
		emote_id = int.Parse(rec[0]);
		text_id = rec.Length > 1 ? rec[1].Trim() : string.Empty;
	}
}
