/*
 * Lays out forty character textures in a horizontal row under texBase, 100 units apart, and uses
 * them as centering targets for an NGUI scroll view. Each frame, Update maps the scroll view's x
 * position to a selected card index and to a Y rotation of CardMainObj. Drag events on the
 * collider record time and position samples. On release, a flick speed is derived from those
 * samples, and Update decays it until it reaches zero, then snaps to the current card. The
 * evolution button's visibility and label follow the selected index through cardManager, and the
 * index is restored from player prefs in Start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メニュー画面管理.
/// </summary>
public class MyPageCharaMenu : MonoBehaviour
{
	/// <summary>
	/// CardMax fixes how many centering anchors exist, and ScrollXSize is both their spacing and
	/// the divisor that turns scroll x into a card index.
	/// </summary>
	private	const	int	CardMax	= 40;
	private const	float	ScrollXSize	= 100.0f;

	private const string LABEL_BUTTON_EVO_TEXT = "Card_0030";
	private const string LABEL_BUTTON_RETURN_TEXT = "Card_0067";

	[UnityEngine.SerializeField] private	UIButton				sinkaButton			= null;
	[UnityEngine.SerializeField] private	UILabel				labelSinkaButton	= null;
	[UnityEngine.SerializeField] private	GameObject			CostArrow			= null;
	[UnityEngine.SerializeField] private	MyPageCostList		costList			= null;
	[UnityEngine.SerializeField] private	UITexture				originalTex			= null;
	[UnityEngine.SerializeField] private	GameObject				texBase			= null;
	/// <summary>
	/// Texture i sits at local x = i * ScrollXSize, so CenterOn(caharaTex[i]) brings card i to the
	/// middle.
	/// </summary>
	UITexture[] caharaTex = null; //キャラテクスチャ

	[UnityEngine.SerializeField] private MyPageCardMoveNew cardManager = null;

	[UnityEngine.SerializeField] private	GameObject	CardMainObj			= null;

	[UnityEngine.SerializeField] private	UIScrollView	scroll				= null;
	[UnityEngine.SerializeField] private	GameObject	scrollColliderObj	= null;
	[UnityEngine.SerializeField] private	UICenterOnChild	scrollCenterOnChild	= null;

	/// <summary>
	/// Last rotation applied to CardMainObj, kept so the card transforms are rebuilt only when the
	/// scroll actually moved.
	/// </summary>
	private float m_beforeCircleAngle; //前の円周
	
	/// <summary>
	/// InitialSpeed scales the measured drag speed into a flick speed; the deceleration starts at
	/// DecelerationBase and grows by DecelerationAdd every second.
	/// </summary>
	[UnityEngine.SerializeField] private	float	InitialSpeed		= 22.0f;
	[UnityEngine.SerializeField] private	float	DecelerationBase	= 3.5f;
	[UnityEngine.SerializeField] private	float	DecelerationAdd	= 10.0f;
	/// <summary>
	/// DragSpeed is the minimum average speed over the whole drag, and DragSpeed2 is the minimum
	/// over the last two samples, both in world units per second.
	/// </summary>
	[UnityEngine.SerializeField] private	float	DragSpeed			= 2.1f;
	[UnityEngine.SerializeField] private	float	DragSpeed2			= 0.1f;

	/// <summary>
	/// Direction of the current drag: true while the drag delta x is negative; Update scrolls by +1
	/// or -1 times the speed accordingly.
	/// </summary>
	private	bool	isClockwise			= false;
	private float	currentSpeed		= 0f;
	private float	currentDeceleration	= 0f;
	/// <summary>
	/// Set by OnEnable so the next Update refreshes the evolution button after re-activation.
	/// </summary>
	private bool	isOnEnable			= false;

	private	struct	DragInfo
	{
		public	float	time;
		public	float	posX;
		public	DragInfo(float time, float posX)
		{
			this.time = time;
			this.posX = posX;
		}
	}
	private	System.Collections.Generic.IList<DragInfo>	dragInfoList	= null;

	/// カードインデックス管理用
	private int now_index = 0;
	/// <summary>
	/// Starts at -1 so the first index computed in Update always counts as a change.
	/// </summary>
	private int oldIndex = -1; // 更新時のみ使用

	public bool IsForceActive { get; set; }
	/// <summary>
	/// 起動処理.
	/// </summary>
	private bool isFirstUpdate = true;
	/// 再生するSEを制限するための変数
	private float soundTime = 0.0f;

	public UIButton EvolutionButton { get { return sinkaButton; } }

	private	void	Start()
	{
		// 変換を作る
		caharaTex = new UITexture[CardMax];
		for( int i = 0; i < CardMax; i++)
		{
			caharaTex[i] = GameObject.Instantiate(originalTex) as UITexture;
			caharaTex[i].transform.parent = texBase.transform;
			caharaTex[i].transform.localScale = new Vector3( 0.35f, 0.35f, 1.0f);
			caharaTex[i].transform.transform.localPosition = new Vector3( i * ScrollXSize, 0.0f, 0.0f);
			caharaTex[i].gameObject.name = i.ToString();
		}

		// オリジナルは消す
		originalTex.gameObject.SetActive( false);

		// The saved index must be loaded before the button state and the first-frame centering use
		// now_index.
		LoadCenterCardIndex();

		sinkaButton.onClick.Clear();
		sinkaButton.onClick.Add(new EventDelegate(()=>{
			// Clicks are ignored while the card is still playing its rotation tween.
			if (cardManager.CardDetail.IsCardObjRotateTween) 
				return;

			cardManager.ChangeEvoDisplay(now_index);
			cardManager.PlayCardRotationAnime(now_index, cardManager.IsAfterEvolution(now_index));
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_MYPAGE_EVOLVE);
			GameMgr.EffectMgrIns().Stop(EffectMgr.EffectType.CMN_MYPAGE_EVO_1);
			GameMgr.EffectMgrIns().Start(EffectMgr.EffectType.CMN_MYPAGE_EVO_1, new Vector3(0f,0.3f,0f));
			ChangeStateSinkaButton(now_index);
		}));
		ChangeStateSinkaButton(now_index);


		if (dragInfoList == null)
		{
			dragInfoList = new System.Collections.Generic.List<DragInfo>();
		}
		// A tap on the collider cancels any flick still in progress.
		UIEventListener.Get(scrollColliderObj).onClick += (g)=>{
			currentSpeed = 0f;
		};
		UIEventListener.Get(scrollColliderObj).onDragStart += (g)=>{
			dragInfoList.Clear();
			dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
		};
		UIEventListener.Get(scrollColliderObj).onDrag += (g, delta)=>{
			// Samples accumulate only while the drag keeps its direction; a reversal stops the
			// flick, flips isClockwise and restarts sampling from the current point.
			if (isClockwise == (delta.x < 0f))
			{
				dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
			}else{
				currentSpeed = 0f;
				isClockwise = !isClockwise;
				dragInfoList.Clear();
				dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
			}
		};
		// Releases count as a flick only if both the average speed over the whole drag and, with
		// three or more samples, the speed over the last two intervals reach their thresholds, so
		// a drag that stops before release does not flick. Example: 300 units in 0.5 s gives 600,
		// and currentSpeed = 22 * 600 * 0.1 = 1320.
		UIEventListener.Get(scrollColliderObj).onDragEnd += (g)=>{
			dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
			int cnt = dragInfoList.Count;
			int lastIndex = cnt - 1;
			currentSpeed = 0f;
			float time = Mathf.Abs(dragInfoList[lastIndex].time - dragInfoList[0].time);
			if (time <= float.Epsilon)
			{
				return;
			}
			float posX = Mathf.Abs(dragInfoList[lastIndex].posX - dragInfoList[0].posX);
			if (posX <= float.Epsilon)
			{
				return;
			}
			float dragSpeed = posX / time;
			if (dragSpeed < DragSpeed)
			{
				return;
			}
			int checkNum = 2;
			if (lastIndex >= checkNum)
			{
				time = Mathf.Abs(dragInfoList[lastIndex].time - dragInfoList[lastIndex - checkNum].time);
				if (time <= float.Epsilon)
				{
					return;
				}
				posX = Mathf.Abs(dragInfoList[lastIndex].posX - dragInfoList[lastIndex - checkNum].posX);
				if (posX <= float.Epsilon)
				{
					return;
				}
				dragSpeed = posX / time;
				if (dragSpeed < DragSpeed2)
				{
					return;
				}
			}
			currentSpeed = InitialSpeed * dragSpeed * 0.1f;
			currentDeceleration = DecelerationBase;
		};
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private bool IsAbleUpdate()
	{
		// Scrolling logic waits until the card manager has finished creating cards, the page scene
		// is above 1, and cards are allowed to move.
		if (UIManager.GetInstance().getUIBase_CardManager().getCreateEndFlag() == false) { return false; }
		if (MyPageUINew.GetInstance().getScene() <= 1) { return false; }
		if (cardManager.canMyPageCardMove() == false) { return false; }
		return true;
	}
	private	void Update()
	{
		if(IsAbleUpdate() == false) {
			return;
		}

		// 初回のみポジションを合わせてreturn
		if(isFirstUpdate == true) {
			isFirstUpdate = false;

			// A spring strength of 100 makes the first centering effectively instant.
			ScrollCenterOn(this.now_index, ScrollXSize);	//引数高めで一瞬でスクロールバーの生成完了

			return;
		}

		// カードポジションのリセット
		if(MyPageUINew.IsResetCardPosition) {
			MyPageUINew.IsResetCardPosition = false;

			now_index = 0;
			this.ScrollCenterOn(this.now_index, 30f);	//マイページ開いた直後は±0からスタートさせる
		}

		// soundTimeをdelta分減らす
		if(soundTime > 0f) {
			soundTime -= Time.deltaTime;
		}

		if (isOnEnable)
		{
			isOnEnable = false;
			ChangeStateSinkaButton(this.now_index);
		}

		// スクロール位置からcardをRotation
		Vector3 scrollPos = scroll.gameObject.transform.localPosition;
		// c is the width of one full turn (-4000), so gapAngle turns scroll x into degrees; scroll
		// x = -1000 gives -1000 / (-11.11) = 90 degrees.
		float c = -4000f; //横一列スクロール幅↓
		float circleAngle = c / 360.0f;
		float gapAngle = scrollPos.x / circleAngle;

		// The 50-unit offset moves the switch point to halfway between anchors. The two loops wrap
		// x into the range from -4000 up to 0, for example scroll x = -230 gives x = -280 and
		// index 2, and scroll x = 120 gives x = 70, then -3930, then index 39.
		float x = scrollPos.x - 50f;
		while(x >= 0f) {
			x += c;
		}
		for(; x < c; x -= c) {
			// NOP.
		}
		int index = (int)Mathf.Abs(x / ScrollXSize);



		if( oldIndex != index)
		{	
			// 効果音もコントロールします
			if( !UIManager.GetInstance().isFading() && this.soundTime <= 0.0f) {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_CARD_SCROLL);
				this.soundTime = 0.1f;
			}
			this.now_index = index;
			oldIndex = now_index;
			this.cardManager.mypageCardMove();

			ChangeStateSinkaButton(this.now_index);

			GameMgr.EffectMgrIns().Stop(EffectMgr.EffectType.CMN_MYPAGE_EVO_1);
		}

		// 前回とスライド幅が違ったから回転させる
		if(this.m_beforeCircleAngle != gapAngle) {
			this.m_beforeCircleAngle = gapAngle;
			CardMainObj.transform.eulerAngles = new Vector3(0.0f, gapAngle, 0.0f);
			
			// カードを回転させる
			this.cardManager.SetCardTransform();
		}

		// Deceleration grows every frame, so the flick slows faster over time. Once speed drops to
		// zero or below, a soft spring of 1 settles on the current card.
		if (currentSpeed > 0f)
		{
			var deltaTime = Time.deltaTime;
			currentDeceleration += DecelerationAdd * deltaTime;
			currentSpeed -= currentDeceleration * deltaTime;
			if (currentSpeed > 0f)
			{
				var dragAmount = currentSpeed * deltaTime * ((isClockwise) ? 1f : -1f);
				scroll.Scroll(dragAmount);
			}else{
				ScrollCenterOn(index, 1f);
			}
		}
	}

	/// <summary>
	/// The button is hidden for cards that cannot evolve; otherwise its label switches between the
	/// evolve text and the return text, depending on whether the card is already in its evolved
	/// form.
	/// </summary>
	private void ChangeStateSinkaButton(int index)
	{
		if (!cardManager.isEvo(index)) {
			sinkaButton.gameObject.SetActive(false);
		}else{
			sinkaButton.gameObject.SetActive(true);
			if (cardManager.IsAfterEvolution(index)) {
				labelSinkaButton.text = Wizard.Data.SystemText.Get(LABEL_BUTTON_RETURN_TEXT);
			}else{
				labelSinkaButton.text = Wizard.Data.SystemText.Get(LABEL_BUTTON_EVO_TEXT);
			}
		}
	}

	private	void	OnEnable()
	{
		currentSpeed = 0f;
		isOnEnable = true;
		cardManager.CardDetail.ResetAngleCardObj();
		// With IsForceActive set, the drag collider is disabled, so the carousel cannot be
		// dragged.
		scrollColliderObj.SetActive(!IsForceActive);
	}

	private void OnDisable()
	{
		if (cardManager.CardDetail.CardDetailWindow == null)
			return;

		cardManager.CardDetail.CardDetailWindow.HideDetail();
	}

	private	void	LoadCenterCardIndex()
	{
		now_index = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.HOME_CENTER_CARD_INDEX);
	}

	public	void	SaveCenterCardIndex()
	{
		// The index is written to prefs only when this is called; Start reads it back through
		// LoadCenterCardIndex.
		Wizard.PlayerPrefsWrapper.SetValue(Wizard.PlayerPrefsWrapper.HOME_CENTER_CARD_INDEX, now_index);
	}

	public	int	getNowSelIndex()
	{
		return now_index;
	}

	private	Vector2	GetLastTouchPos()
	{
		// Positions are in world space, so the drag speed thresholds are in world units per
		// second.
		return UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition); 
	}

	private	void	ScrollCenterOn( int index)
	{
		scrollCenterOnChild.CenterOn(caharaTex[ index].transform);
	}

	/// <summary>
	/// The spring started by this call uses the given strength; the old value is restored right
	/// after, so later centering is unaffected.
	/// </summary>
	private	void	ScrollCenterOn( int index, float springStrength)
	{
		float	oldSpringStrength	= scrollCenterOnChild.springStrength;
		scrollCenterOnChild.springStrength	= springStrength;
		scrollCenterOnChild.CenterOn(caharaTex[ index].transform);
		scrollCenterOnChild.springStrength	= oldSpringStrength;
	}
}
