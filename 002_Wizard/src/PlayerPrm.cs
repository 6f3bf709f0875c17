/// <summary>
/// Exposes the inherited character type and makes shallow memberwise copies.
/// </summary>
public class PlayerPrm : CardBasePrm {

    public PlayerPrm()
    {
    }


	public CharaType GetCharaType()
	{
		return m_CharType;
	}

	public PlayerPrm Clone()
	{
		return (PlayerPrm)this.MemberwiseClone();
	}
}
