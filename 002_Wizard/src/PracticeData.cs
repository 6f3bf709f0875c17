using LitJson;

/// <summary>
/// One practice opponent of the practice info reply. Reply keys: class_id, practice_id,
/// difficulty, is_clear.
/// </summary>
public class PracticeData
{
	public int ClassId { get; private set; }
	public int PracticeId { get; private set; }
	public int Difficulty { get; private set; }
	public bool IsClear { get; private set; }

	public PracticeData(JsonData json)
	{
		ClassId = json["class_id"].ToInt();
		PracticeId = json["practice_id"].ToInt();
		Difficulty = json["difficulty"].ToInt();
		IsClear = json["is_clear"].ToBoolean();
	}
}
