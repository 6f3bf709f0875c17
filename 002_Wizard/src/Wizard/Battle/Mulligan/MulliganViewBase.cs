using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// Where one side's opening cards stand during the mulligan: in a row in the keep zone, or in
	/// the abandon zone once chosen for the exchange.
	/// </summary>
	public class MulliganViewBase
	{
		/// <summary>Distance between two cards of a zone.</summary>
		public const float CARD_INTERVAL = 220f;
		public const float CARD_MOVE_TIME = 0.3f;
		private static readonly Vector3 CARD_SCALE = Vector3.one;

		protected readonly MulliganInfoControl _mulliganInfo;
		protected readonly bool _isPlayer;

		public MulliganViewBase(MulliganInfoControl mulliganInfo, bool isPlayer)
		{
			_mulliganInfo = mulliganInfo;
			_isPlayer = isPlayer;
		}

		/// <summary>Raised when a dragged card lands in a zone.</summary>
		public event Action OnMulliganDragSuccess;

		/// <summary>Local position of place index in a zone of three.</summary>
		public static Vector3 GetZonePosition(int index)
		{
			return new Vector3(CARD_INTERVAL * (index - 1), 0f, 0f);
		}

		/// <summary>Moves the card to place index of the zone, face up.</summary>
		public static VfxBase MoveCardToMulliganZone(BattleCardBase card, GameObject zone, int index, MulliganInfoControl mulliganUI)
		{
			return InstantVfx.Create(() =>
			{
				var cardObject = card.BattleCardView.GameObject;
				if (cardObject == null || zone == null)
				{
					return;
				}
				if (cardObject.transform.parent != zone.transform)
				{
					cardObject.transform.parent = zone.transform;
				}
				var position = GetZonePosition(index);
				iTween.Stop(cardObject);
				if (BattleMgrBase.GetIns().IsRecovery)
				{
					cardObject.transform.localPosition = position;
					cardObject.transform.localRotation = Quaternion.identity;
					cardObject.transform.localScale = CARD_SCALE;
					return;
				}
				iTween.MoveTo(cardObject, iTween.Hash("position", position, "time", CARD_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
				iTween.RotateTo(cardObject, iTween.Hash("rotation", Vector3.zero, "time", CARD_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
				iTween.ScaleTo(cardObject, iTween.Hash("scale", CARD_SCALE, "time", CARD_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			});
		}

		/// <summary>Lines the opening cards up in the keep zone.</summary>
		public VfxBase SortFirstDrawsToKeepZone(IList<BattleCardBase> firstDraws)
		{
			return new PlayerMulliganCardSortOutVfx(_mulliganInfo.GetZone(_isPlayer, false), firstDraws, _mulliganInfo);
		}

		/// <summary>Moves the card to place index of the keep or the abandon zone.</summary>
		public VfxBase MoveCardToZone(BattleCardBase card, int index, bool isAbandon)
		{
			return MoveCardToMulliganZone(card, _mulliganInfo.GetZone(_isPlayer, isAbandon), index, _mulliganInfo);
		}

		public void NotifyDragSuccess()
		{
			if (OnMulliganDragSuccess != null)
			{
				OnMulliganDragSuccess();
			}
		}
	}
}
