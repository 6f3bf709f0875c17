/*
 * Shows a card that the player can tilt by dragging, and opens or closes a detail window for the
 * current card when tapped. The banner is hidden while the window is open and shown again when it
 * closes. Start creates the window, turns off parts the page does not use and hooks up the touch
 * events. A drag sets the rotation directly. Releasing it tweens the card back to zero, and Update
 * snaps it to exactly zero once it is close.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle.View;

public class MyPageCardDetail : MonoBehaviour {
	private const float POSITION_Y				 =		-80f;

	[SerializeField]
	private GameObject prefabCardDetailWindow = null;
	public MyPageBanner MyPageBannerClass;
	
	[SerializeField]
	private GameObject m_CardObj		 = null;
	[SerializeField]
	private UIEventListener	m_TouchEventListener		= null;
	[SerializeField]
	private UIEventListener _touchColliderBG = null;
	private bool			m_IsDrag				= false;
	private	Vector3			m_CardViewPortPoint		= Vector3.zero;
	private int _cardId = 0;
	/// <summary>
	/// Multiplier from viewport offset to degrees. The limits below clamp each axis.
	/// </summary>
	private	const float		CARD_ROTATION			= 100.0f;
	private	const float CARD_ROTATION_MIN_X = -65f;
	private	const float CARD_ROTATION_MAX_X = 35f;
	private	const float CARD_ROTATION_MIN_Y = -50f;
	private	const float CARD_ROTATION_MAX_Y = 50f;

	public SimpleCardDetail CardDetailWindow { get; private set; }
	public bool IsCardObjRotateTween { get; private set; }

	void Start() {
		CardDetailWindow = NGUITools.AddChild(gameObject, prefabCardDetailWindow).GetComponent<SimpleCardDetail>();
		CardDetailWindow.SetLocalOffset(new Vector3(0f, POSITION_Y, 0f));
		// ゲームで利用しないボタンを非表示
		CardDetailWindow.ActiveEvoButton(false);
		CardDetailWindow.ActiveCraftPanel(false);
		CardDetailWindow.ActiveCloseCollider(false);
		CardDetailWindow.ActiveFirstLightFrame(false);
		CardDetailWindow.ActiveEvoLightFrame(false);

		CardDetailWindow.OnClickSkillInfo += (param, label) => BattlePlayerView.CreateKeyPanel(param, label);


		SetTouchEvent();
	}

	void Update() {
		// Once the return tween brings the angles close to zero, the card is snapped to exactly
		// zero and checking stops.
		if (IsCardObjRotateTween) {
			if (m_CardObj.transform.localEulerAngles.magnitude < 3f) {
				ResetAngleCardObj();
				IsCardObjRotateTween = false;
			}
		}
	}

	/// <summary>
	/// Stores the card id. An open window is updated at once; otherwise the id is used on the next
	/// tap.
	/// </summary>
	public void UpdateCardData(int cardId) {
		_cardId = cardId;

		if (CardDetailWindow.IsVisible) {
			CardDetailWindow.ChangeDetail(_cardId);
		}
	}

	public void ResetAngleCardObj() {
		iTween.Stop(m_CardObj);
		m_CardObj.transform.localEulerAngles = Vector3.zero;
	}

	private void SetTouchEvent() {
		_touchColliderBG.onClick += OnClickBG;
		m_TouchEventListener.onClick			+= OnClick;
		m_TouchEventListener.onDrag				+= OnDrag;
		m_TouchEventListener.onDragStart		+= OnDragStart;
		m_TouchEventListener.onDragEnd			+= OnDragEnd;
	}

	private void OnClickBG(GameObject gameObj) {
		if (CardDetailWindow.IsVisible) {
			CardDetailWindow.HideDetail();
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CARD_INFO_CANCEL);
			MyPageBannerClass.Show();
		}
	}
	
	/// <summary>
	/// Toggles the detail window and the banner's visibility in opposite directions. The background
	/// collider can only close the window.
	/// </summary>
	private void OnClick(GameObject gameObj) {
		if (CardDetailWindow.IsVisible) {
			CardDetailWindow.HideDetail();
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CARD_INFO_CANCEL);
			MyPageBannerClass.Show();
		} else {
			CardDetailWindow.ChangeDetail(_cardId);
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CARD_INFO_SMALL);
			MyPageBannerClass.Hide();
		}
	}

	private void OnDrag(GameObject g, Vector2 delta) {
		if (m_IsDrag == false) {
			return;
		}
		// Rotation comes from the pointer's offset from the card's viewport position at drag
		// start, scaled and clamped. For example, the pointer 0.2 to the right gives y = -20, and
		// 0.5 up gives x = 50, which is clamped to 35.
		Vector3 axis = m_CardViewPortPoint - UICamera.currentCamera.ScreenToViewportPoint(UICamera.lastEventPosition);
		Vector3 cardRotation = new Vector3(-axis.y, axis.x, 0f) * CARD_ROTATION;
		cardRotation = new Vector3(Mathf.Clamp(cardRotation.x, CARD_ROTATION_MIN_X, CARD_ROTATION_MAX_X), Mathf.Clamp(cardRotation.y, CARD_ROTATION_MIN_Y, CARD_ROTATION_MAX_Y), 0f);
		m_CardObj.transform.localEulerAngles = cardRotation;
	}

	private void OnDragStart(GameObject gameObj) {
		// The running iTween is paused so it cannot fight the manual rotation during the drag.
		var tween =m_CardObj.GetComponent<iTween>();
		if ((null != tween)) {
			tween.enabled = false;
		}
		m_CardViewPortPoint = UICamera.currentCamera.WorldToViewportPoint(m_CardObj.transform.position);
		m_IsDrag = true;
	}

	private void OnDragEnd(GameObject gameObj) {
		var tween =m_CardObj.GetComponent<iTween>();
		if ((null != tween)) {
			tween.enabled = true;
		}
		// Re-enables the tween and starts a half-second rotation back to zero. Update watches for
		// its end.
		IsCardObjRotateTween = true;
		iTween.RotateTo(m_CardObj, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", 0.5f));
		m_IsDrag = false;
	}
	
	private void OnApplicationPause(bool paused) {
		// On resume, any tween is stopped and the card is set flat.
		if (paused == false) {
			ResetAngleCardObj();
		}
	}
}
