/*
 * Adds a fixed damage bonus, read from the add_damage option, to the battle player of each target
 * card, and removes it again later. Start records the amount and the targets, registers Stop on
 * the owner card's one-time skill-loss event, and returns the skill effect VFX. Stop subtracts the
 * same amount from the same players and clears that state.
 */
using CardDataListAccess;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// SkillBase の実装クラス
/// </summary>
public class Skill_add_damage : SkillBase
{
	#region コンストラクタ

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Skill_add_damage( SkillParameter skillPrm, string option ) : base( skillPrm, option ) { }
	#endregion

	#region パブリックメソッド

	/// <summary>
	/// 発動初回のみ必要な各種処理をここで記述する
	/// 映像の再生が必要な場合はVFXクラスのインスタンスを返す
	/// </summary>
	public override VfxBase Start( CallParameter parameter ) {
		//ダメージ加算
		string strDamage	= OptionValue.GetString(SkillFilterCreator.ContentKeyword.add_damage, null);
		// int.Parse throws if the option is missing, because the default is null, or if the value
		// is not an integer.
		_addDamage			= int.Parse(strDamage);

		_targetCards		= parameter.targetCards.ToList();
		for ( int i = 0 ; i < _targetCards.Count ; i++ ) {
			// Two targets that share a battle player give that player the bonus twice, and Stop
			// takes it off twice to match.
			_targetCards[i].SelfBattlePlayer.AddDamage += _addDamage;
		}

		var vfxPlayer = SequentialVfxPlayer.Create();
		vfxPlayer.Register( CreateSkillEffect( SkillPrm.resourceMgr, parameter.targetCards ) );

		//発動ログ
		if( !SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle )
		{
			BattleLogManager.GetInstance().AddLogSkillGain( _targetCards, this, SkillGainType.AddDamage, _addDamage );
		}

		//発動後効果消滅時の処理を登録
		SkillPrm.ownerCard.OnLoseSkillOneTime += Stop;

		return vfxPlayer;
	}

	/// <summary>
	/// 付与したダメージ加算を元に戻す
	/// </summary>
	public override VfxBase Stop() {
		//ダメージを減算
		for ( int i = 0 ; i < _targetCards.Count ; i++ ) {
			_targetCards[i].SelfBattlePlayer.AddDamage -= _addDamage;
		}
		// Zeroing the amount after clearing means a second Stop subtracts nothing.
		_addDamage = 0;

		_targetCards.Clear();

		return base.Stop();
	}

	#endregion

	#region プライベートメンバ変数

	int						_addDamage;
	List<BattleCardBase>	_targetCards;

	#endregion	// プライベートメンバ変数
}
