using LitJson;

/// <summary>
/// The user's currencies: crystals (bought and free), red ether and rupies.
/// </summary>
public class UserCrystalCount
{
	public int total_crystal;
	public int free_crystal;
	/// <summary>Crystals bought (the server's "crystal").</summary>
	public int charge_crystal;
	public int red_ether;
	public int rupy;

	/// <summary>Product id and count of the last purchase, for the purchase dialogs.</summary>
	public string _lastPaymentId;
	public int _lastPaymentItemBuyNumber;

	/// <summary>
	/// Reads a user_crystal_count object; keys that are absent keep their values.
	/// </summary>
	public void SetUserCrystalCount(JsonData json)
	{
		if (json == null || !json.IsObject)
		{
			return;
		}
		total_crystal = Read(json, "total_crystal", total_crystal);
		free_crystal = Read(json, "free_crystal", free_crystal);
		charge_crystal = Read(json, "crystal", charge_crystal);
		red_ether = Read(json, "red_ether", red_ether);
		rupy = Read(json, "rupy", rupy);
	}

	private static int Read(JsonData json, string key, int current)
	{
		return json.Keys.Contains(key) ? json[key].ToInt() : current;
	}
}
