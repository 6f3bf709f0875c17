using static Wizard.Data;
using UnityEngine;
using Wizard.Battle.Operation;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
	/// <summary>
	/// シミレーション用。前衛カード 仮想の仮のベースクラス
	/// </summary>
	public class VirtualFieldBattleCard : FieldBattleCard, IVirtualBattleCard
	{
		/// <summary>
		/// SkillTargetInfoQueue
		/// </summary>
		readonly System.Collections.Generic.Queue<SkillTargetInfo> _skillTargetInfoQueue = new System.Collections.Generic.Queue<SkillTargetInfo>();

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="buildInfo">Build info.</param>
		public VirtualFieldBattleCard(BattleCardBase.BuildInfo buildInfo)
			: base(buildInfo)
		{
		}

		/// <summary>
		/// スキルをランダムで使用したかどうか
		/// スキル説明の書き方の問題
		/// </summary>
		/// <value><c>true</c> if use random skill; otherwise, <c>false</c>.</value>
		public bool UsedRandomSkill { get; set; }

		/// <summary>
		/// Creates the view.
		/// </summary>
		/// <returns>The view.</returns>
		/// <param name="buildInfo">Build info.</param>
		/// <param name="isNullView">If set to <c>true</c> is null view.</param>
		protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
		{
			// The simulated card always gets a null view, even when isNullView is false, so it
			// never builds visuals.
			return new NullFieldBattleCardView(buildInfo);
		}

		/// <summary>
		/// Creates the vfx creator.
		/// </summary>
		/// <returns>The vfx creator.</returns>
		/// <param name="isPlayer">カードのplayerかどうか</param>
		/// <param name="battleCardView">Card view.</param>
		/// <param name="isNullView">If set to <c>true</c> is null view.</param>
		protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
		{
			// All simulated cards share one null creator, so they spawn no effects.
			return NullCardVfxCreator.GetInstance();
		}

		/// <summary>
		/// リソースマネージャをもとに、スキルクリエータを生成
		/// リソースマネージャはキャッシュ、エミュしかないので、直接はもたない
		/// </summary>
		/// <param name="selfBattlPlayer"></param>
		/// <param name="opponentBattlePlayer"></param>
		/// <param name="resourceMgr"></param>
		/// <returns></returns>
		public override SkillCreator CreateSkillCreator(BattlePlayerBase selfBattlPlayer, BattlePlayerBase opponentBattlePlayer, Resource.IBattleResourceMgr resourceMgr)
		{
			// The skill creator takes the resource manager from the build info this card was built
			// with.
			return new SimulateSkillCreator(this, selfBattlPlayer, opponentBattlePlayer, _buildInfo.resourceMgr);
		}

		#region SkillTargetInfoQueue

		/// <summary>
		/// ランダム時振幅したカードの対象者情報追加
		/// </summary>
		/// <param name="targetInfo">対象者情報.</param>
		public void AddRandomTargetInfo(SkillTargetInfo targetInfo)
		{
			// Targets are kept first in, first out, in the order they are added.
			_skillTargetInfoQueue.Enqueue(targetInfo);
		}
		#endregion  // SkillTargetInfoQueue
	}
}
