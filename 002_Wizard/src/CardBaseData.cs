/// <summary>
/// Empty class with only a parameterless constructor; it holds no data or behavior.
/// </summary>
public class CardBaseData {
	public CardBaseData() {
	}
}
