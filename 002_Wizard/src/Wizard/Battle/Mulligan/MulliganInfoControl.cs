using System;
using UnityEngine;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The mulligan screen: the title, the player's keep and abandon zones, the opponent's zones
	/// and the decide button.
	/// </summary>
	public class MulliganInfoControl : MonoBehaviour
	{
		public enum ViewType
		{
			Normal,
			Watch,
			Tutorial,
		}

		[SerializeField]
		public GameObject MulliganTitle;
		[SerializeField]
		public GameObject CenterUI;
		[SerializeField]
		public GameObject OpponentCenterUI;
		[SerializeField]
		public GameObject KeepZone;
		[SerializeField]
		public GameObject AbandonZone;
		[SerializeField]
		public GameObject OpponentKeepZone;
		[SerializeField]
		public GameObject OpponentAbandonZone;
		[SerializeField]
		public GameObject DecideButton;

		/// <summary>Raised when the player presses the decide button.</summary>
		public event Action OnDecide;

		public ViewType CurrentViewType { get; private set; }

		/// <summary>Set once the player's exchange is decided.</summary>
		public bool IsPlayerReady { get; private set; }

		private void Awake()
		{
			if (DecideButton != null)
			{
				UIEventListener.Get(DecideButton).onClick = go => Decide();
			}
		}

		public void Show(ViewType viewType)
		{
			CurrentViewType = viewType;
			IsPlayerReady = false;
			gameObject.SetActive(true);
			SetActive(MulliganTitle, true);
			SetActive(CenterUI, true);
			SetActive(OpponentCenterUI, true);
			SetActive(DecideButton, viewType != ViewType.Watch);
		}

		/// <summary>Decides the exchange as it stands, as the decide button does.</summary>
		public void Decide()
		{
			if (IsPlayerReady || CurrentViewType == ViewType.Watch)
			{
				return;
			}
			if (OnDecide != null)
			{
				OnDecide();
			}
		}

		/// <summary>The player's exchange is decided: the decide button goes away.</summary>
		public void SetPlayerReady()
		{
			IsPlayerReady = true;
			SetActive(DecideButton, false);
		}

		/// <summary>The whole mulligan screen goes away.</summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void HideMulliganTitle()
		{
			SetActive(MulliganTitle, false);
		}

		public void HideMulliganCenterUI()
		{
			SetActive(CenterUI, false);
			SetActive(DecideButton, false);
		}

		public void HideMulliganOpponentCenterUI()
		{
			SetActive(OpponentCenterUI, false);
		}

		/// <summary>Keep or abandon zone of one side.</summary>
		public GameObject GetZone(bool isPlayer, bool isAbandon)
		{
			if (isPlayer)
			{
				return isAbandon ? AbandonZone : KeepZone;
			}
			return isAbandon ? OpponentAbandonZone : OpponentKeepZone;
		}

		private static void SetActive(GameObject obj, bool isActive)
		{
			if (obj != null)
			{
				obj.SetActive(isActive);
			}
		}
	}
}
