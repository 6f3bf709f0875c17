using System;
using System.Collections.Generic;
using Wizard.Battle.View;

namespace Wizard.Battle.Player.Emotion
{
	/// <summary>
	/// The opponent leader's emotes, from the opponent's emotion master.
	/// </summary>
	public class EnemyEmotion : EmotionBase
	{
		public EnemyEmotion(IClassBattleCardView classCardView, Func<Dictionary<ClassCharaPrm.EmotionType, global::Emotion>> getEmotionData)
			: base(classCardView, getEmotionData)
		{
		}
	}
}
