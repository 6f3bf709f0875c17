/// <summary>
/// Values set by FinishTaskBase.SettingFinishBattleParameter before a battle finish is sent.
/// </summary>
public class BattleFinishParam : Wizard.BaseParam
{
	public int class_id;		//自分のクラスID.
	public int total_turn;		//ターン数.
	public int evolve_count;	//自分の進化回数.
	public int enemy_evolve_count;//相手の進化回数.
}
