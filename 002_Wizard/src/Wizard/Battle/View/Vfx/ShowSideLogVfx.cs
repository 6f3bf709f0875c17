using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Shows a line in the side log of the card's owner (what the card does, or its evolved text)
	/// for displayTime seconds; with no time the line stays until StopSideLogVfx takes it away.
	/// </summary>
	public class ShowSideLogVfx : VfxBase
	{
		private readonly BattleCardBase _card;
		private readonly string _message;
		private readonly float _displayTime;
		private readonly bool _isEvol;
		private GameObject _line;
		private float _elapsed;

		public ShowSideLogVfx(BattleCardBase card, string message, float displayTime, bool isEvol = false)
		{
			_card = card;
			_message = message;
			_displayTime = displayTime;
			_isEvol = isEvol;
		}

		/// <summary>Name of the side log line of a card.</summary>
		public static string GetLineName(BattleCardBase card)
		{
			return "SideLog_" + (card.IsPlayer ? "P" : "E") + card.Index;
		}

		/// <summary>The side log of the card's owner.</summary>
		public static SideLogControl GetSideLogControl(BattleCardBase card)
		{
			var battleMgr = BattleMgrBase.GetIns();
			return card.IsPlayer ? battleMgr.m_PSideLogControl : battleMgr.m_ESideLogControl;
		}

		public override void Play()
		{
			base.Play();
			var control = GetSideLogControl(_card);
			if (control == null || BattleMgrBase.GetIns().IsRecovery)
			{
				IsEnd = true;
				return;
			}
			var lineName = GetLineName(_card);
			var old = control.transform.FindChild(lineName);
			if (old != null)
			{
				Object.Destroy(old.gameObject);
			}
			_line = new GameObject(lineName);
			_line.transform.parent = control.transform;
			var label = _line.AddComponent<UILabel>();
			label.text = (_isEvol ? "[" + _card.GetName() + "] " : string.Empty) + _message;
			IsEnd = _displayTime <= 0f;
		}

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);
			if (IsEnd || !IsPlayed)
			{
				return;
			}
			_elapsed += dt;
			if (_elapsed >= _displayTime)
			{
				if (_line != null)
				{
					Object.Destroy(_line);
				}
				IsEnd = true;
			}
		}
	}
}
