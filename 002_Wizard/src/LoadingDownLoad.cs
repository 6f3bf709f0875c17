/*
 * Runs a swipeable gallery on a loading screen in one of two modes, chosen at Start from the
 * tutorial step. Card mode shows pages built from fixed parallel arrays, and character mode shows
 * class pages whose textures are loaded from Resources. Start fills the chosen mode's data, wires
 * the left and right cursor buttons and shows the first entry. Each frame, onMove calls
 * slideMoveUpdate, which turns a horizontal drag of more than 50 pixels into the same step
 * coroutine the buttons start. isAnimatingNow and isSlide together limit one drag to one step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingDownLoad : LoadingBase {

	/// <summary>
	/// Texture name that gets an "_0" suffix when loaded; the character setup in Start compares
	/// each class path against it.
	/// </summary>
	private const string PREFIX_FILE_TARGET = "class_03_base";
	/// <summary>
	/// Resources folder prefix shared by card sprites and character textures.
	/// </summary>
	private const string loadPrefix = "Images/Loading/";
	/// <summary>
	/// Duration in seconds of the character slide and fade tweens, and also the wait before
	/// ChangeCharacterAnm clears isAnimatingNow.
	/// </summary>
	private const float CHARACTER_TWEEN_TIME = 0.1f;

	private const int CHARACTER_MAX = 8;

	/// <summary>
	/// Inclusive range of class IDs used as m_DicPack keys; ChangeCharacterAnm wraps between the
	/// literals 1 and 7, which match it.
	/// </summary>
	private const int CHARACTER_ID_START = 1;
	private const int CHARACTER_ID_END = 7;

	/// <summary>
	/// Names up to this many characters use the short-name layout in ChangeLoadCardInfo, and longer
	/// ones use the long-name layout.
	/// </summary>
	private const int CARD_NAME_LIMIT_LENGTH = 5;

	/// <summary>
	/// Label width and local position for each name layout: a 6-character name sits at x 18.6 with
	/// width 314, while a 5-character one sits at x 0 with width 415.
	/// </summary>
	private const int LONG_NAME_WIDTH = 314;
	private const int SHORT_NAME_WIDTH = 415;
	private static readonly Vector3 LONG_NAME_POSITION = new Vector3(18.6f, 1.85f, 0f);
	private static readonly Vector3 SHORT_NAME_POSITION = new Vector3(0f, 1.85f, 0f);

	/// <summary>
	/// Selects which gallery Start builds; the default CardDetail is kept only when the tutorial
	/// step equals 100.
	/// </summary>
	private enum eType
	{
		CardDetail,
		CharacterDetail
	}

	/// <summary>
	/// Indexes into CardSelectCircle.labels, so this order must match the label array set on the
	/// object.
	/// </summary>
	private enum eCardLabel
	{
		Name,

		NormalDetail,
		NormalParamAtk,
		NormalParamLife,

		EvoName,

		EvoDetail,
		EvoParamAtk,
		EvoParamLife,
	}
	
	/// <summary>
	/// Used as an index into both CursorButton and LoadingEffects, where Right selects effect 1.
	/// </summary>
	private enum eSide
	{
		Left,
		Right
	}

	private enum eCharacterObjsIndex
	{
		Character
	}

	[SerializeField] private NguiObjs CardSelectCircle;

	/// <summary>
	/// Card transform moved by ChangeCardAnm; it also carries the TweenPosition and TweenRotation
	/// that are disabled during that move.
	/// </summary>
	[SerializeField] protected Transform CardSprite;

	/// <summary>
	/// Effects 0 and 1 are recolored per card, effect 1 is hidden during a card change, and effects
	/// 2 to 4 are toggled off and on at steps of the change.
	/// </summary>
	[SerializeField] private ParticleSystem[] LoadingEffects;

	[SerializeField] private UIPanel CardDetailPanel;
	[SerializeField] private UILabel _cardNameLabel;
	[SerializeField] protected SpriteRenderer _cardSpriteRenderer;

	/// <summary>
	/// Created only in card mode and stays null in character mode.
	/// </summary>
	private LoadSceneCardData m_LoadSceneCardData;
	
	[SerializeField] private NguiObjs CharacterDetailObjs;
	[SerializeField] private TweenPosition TweenPosCloseUpTexture;
	[SerializeField] private TweenAlpha TweenAlphaName;
	[SerializeField] private TweenAlpha TweenAlphaDescription;
	[SerializeField] private UILabel LabelClassName;
	[SerializeField] private UILabel LabelClassDesc;
	[SerializeField] private NguiObjs CharacterSelectCircle;

	/// <summary>
	/// Maps class ID to pack; built once in character mode, with each pack holding its loaded
	/// texture and name.
	/// </summary>
	private Dictionary<int, ClassPack> m_DicPack;

	// 1 ~ 7
	private int m_SelectCharacterIndex;

	/// <summary>
	/// Left and right step buttons, indexed by eSide.
	/// </summary>
	[SerializeField] private UIButton[] CursorButton;

	private class ClassDetail
	{
		public Texture TextureBase;

		public string strName;
	}

	/// <summary>
	/// ID stays -1 until Start assigns the class ID.
	/// </summary>
	private class ClassPack
	{
		public ClassDetail Detail;
		public int ID = -1;
	}

	/// <summary>
	/// Parallel arrays with one entry per card, all indexed by LoadTextureIndex; their seven
	/// entries line up with LoadingTexturesPath. Stats are strings that are written straight into
	/// labels.
	/// </summary>
	private class LoadSceneCardData {
		public string[] CardName = {
			Wizard.Data.SystemText.Get("LoadCard_0001"),
			Wizard.Data.SystemText.Get("LoadCard_0002"),
			Wizard.Data.SystemText.Get("LoadCard_0003"),
			Wizard.Data.SystemText.Get("LoadCard_0004"),
			Wizard.Data.SystemText.Get("LoadCard_0005"),
			Wizard.Data.SystemText.Get("LoadCard_0006"),
			Wizard.Data.SystemText.Get("LoadCard_0007")
		};
		public string[] CardNormalAtk = { "0", "6", "6", "5", "4", "6", "5" };
		public string[] CardNormalLife = { "4", "10", "6", "6", "4", "7", "5" };
		public string[] CardNormalDesc = {
			Wizard.Data.SystemText.Get("CardDescN_0001"),
			Wizard.Data.SystemText.Get("CardDescN_0002"),
			Wizard.Data.SystemText.Get("CardDescN_0003"),
			Wizard.Data.SystemText.Get("CardDescN_0004"),
			Wizard.Data.SystemText.Get("CardDescN_0005"),
			Wizard.Data.SystemText.Get("CardDescN_0006"),
			Wizard.Data.SystemText.Get("CardDescN_0007")
		}; 
		public string[] CardEvolAtk = { "2", "8", "6", "7", "4", "8", "7" };
		public string[] CardEvolLife = { "6", "12", "6", "8", "4", "9", "7" };
		public string[] CardEvolDesc = {
			Wizard.Data.SystemText.Get("CardDescE_0001"),
			Wizard.Data.SystemText.Get("CardDescE_0002"),
			Wizard.Data.SystemText.Get("CardDescE_0003"),
			Wizard.Data.SystemText.Get("CardDescE_0004"),
			Wizard.Data.SystemText.Get("CardDescE_0005"),
			Wizard.Data.SystemText.Get("CardDescE_0006"),
			Wizard.Data.SystemText.Get("CardDescE_0007")
		};
		/// <summary>
		/// Particle start color for each card, applied to every child particle system of effects 0
		/// and 1.
		/// </summary>
		public Color[] CardParColor = {
			new Color(0.2f, 1f, 0.8f),
			new Color(1f, 0.9f, 0.5f),
			new Color(0.7f, 0.5f, 1f),
			new Color(1f, 0.5f, 0f),
			new Color(0.2f, 0.1f, 1f),
			new Color(1f, 0.2f, 0.2f), 
			new Color(0.5f,0.7f,1f) 
		};
	}

	private eType Type;

	/// <summary>
	/// Rest poses keyed by name: "DetailPanel" is stored in Start and "CardSprite" on the first
	/// card change. The exit and return moves are offset from these.
	/// </summary>
	IDictionary<string, Vector3> DefaultPosList = new Dictionary<string, Vector3>();
	IDictionary<string, Quaternion> DefaultRotList = new Dictionary<string, Quaternion>();

	/// <summary>
	/// Pointer position at press, at release or at the last triggered step; drag distance is
	/// measured from it.
	/// </summary>
	private Vector3 TouchPoint;

	/// <summary>
	/// Set when a swipe starts a step and cleared when the step coroutine finishes; while it is
	/// set, slideMoveUpdate does not re-arm isSlide.
	/// </summary>
	private bool isAnimatingNow = false;

	/// <summary>
	/// Current card, 0 to 6; it wraps in ChangeCardAnm and stays 0 in character mode.
	/// </summary>
	private int LoadTextureIndex = 0;

	private readonly string[] LoadingTexturesPath = {
		"pre_0001",
		"pre_0002",
		"pre_0003",
		"pre_0004",
		"pre_0005",
		"pre_0006",
		"pre_0007",
	};
	
	/// <summary>
	/// Entry i belongs to class ID i + 1.
	/// </summary>
	private readonly string[] CharacterTexturePath = {
		"class_01_base",
		"class_02_base",
		"class_03_base",
		"class_04_base",
		"class_05_base",
		"class_06_base",
		"class_07_base"
	};

	/// <summary>
	/// Close-up texture rest position and the points it slides in from: a step right starts at +50
	/// and a step left at -50.
	/// </summary>
	private Vector3 m_CharacterDefaultPos = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 m_CharacterLeftFromPos = new Vector3(-50.0f, 0.0f, 0.0f);
	private Vector3 m_CharacterRightFromPos = new Vector3 (50.0f, 0.0f, 0.0f);

	/// <summary>
	/// Allows one swipe step; cleared when a step starts and set again only once the pointer is up
	/// and no animation runs.
	/// </summary>
	private bool isSlide = true;

	protected override void Start () {
		base.Start ();

		// Any tutorial step other than 100 shows the character gallery; otherwise Type keeps its
		// default, CardDetail.
		if (Wizard.Data.Load.data.user_tutorial.tutorial_step != 100) {
			Type = eType.CharacterDetail;
		}

		isLabelUpdate = false;

		LoadTitleLabel.text = Wizard.Data.SystemText.Get("Load_0001");
		LoadTextLabel.text = Wizard.Data.SystemText.Get("Load_0002");

		if (Type == eType.CardDetail) {
			// Card Detail
			CardSelectCircle.gameObject.SetActive(true);
			CharacterDetailObjs.gameObject.SetActive(false);
			CardSelectCircle.labels[(int)eCardLabel.EvoName].text = Wizard.Data.SystemText.Get("Card_0038");

			// The panel's rest position must be stored before the first ChangeCardAnm, which
			// offsets its moves from it.
			DefaultPosList ["DetailPanel"] = CardDetailPanel.transform.localPosition;

			LoadingEffects[2].gameObject.SetActive(false);
			LoadingEffects[3].gameObject.SetActive(false);
			LoadingEffects[4].gameObject.SetActive(false);

			// Makes the card fully opaque at once, with zero duration.
			TweenAlpha.Begin(CardSprite.gameObject, 0.00f, 1.0f);

			m_LoadSceneCardData = new LoadSceneCardData();

			ChangeLoadCardInfo ();

			EventDelegate onClick = new EventDelegate (this, "CursorButtonClickFromCardDetail");
			// The delegate's first parameter is isRight: false for the left button, true for the
			// right.
			onClick.parameters [0].value = false;
			CursorButton[(int)eSide.Left].onClick.Add(onClick);
			onClick = new EventDelegate (this, "CursorButtonClickFromCardDetail");
			onClick.parameters [0].value = true;
			CursorButton[(int)eSide.Right].onClick.Add(onClick);

		} else {
			// Character Detail
			CardSelectCircle.gameObject.SetActive(false);
			CharacterDetailObjs.gameObject.SetActive(true);

			m_SelectCharacterIndex = CHARACTER_ID_START;

			List<int> randList = new List<int> ();
			
			for (int i = CHARACTER_ID_START; i < CHARACTER_ID_END + 1; i++) {
				randList.Add (i);
			}

			// Packs are built only once; if m_DicPack already exists, no texture is reloaded.
			if (m_DicPack == null) {
				m_DicPack = new Dictionary<int, ClassPack>();

				foreach (var it in randList) {
					ClassPack pack = new ClassPack();
					pack.ID = it;
					pack.Detail = null;

					m_DicPack.Add(it, pack);
				}

				foreach (KeyValuePair<int, ClassPack> kvp in m_DicPack) {
					ClassPack pack = kvp.Value;
					ClassDetail detail = new ClassDetail();
					
					detail.TextureBase = null;
					detail.strName = null;
					
					int index  = kvp.Key;

					// クラス3の素材だけ特殊処理
					string resourcePath = CharacterTexturePath [index - 1];
					// For example, index 3 loads "Images/Loading/class_03_base_0", while index 2
					// loads "Images/Loading/class_02_base".
					if (resourcePath == PREFIX_FILE_TARGET) {
						resourcePath = resourcePath + "_0";
					}

					detail.TextureBase = Resources.Load<Texture>(loadPrefix + resourcePath);

					detail.strName = getTextCharacterName (index);
					
					pack.Detail = detail;
				}
			}
			
			// CursorButton
			EventDelegate onClick = new EventDelegate (this, "CursorButtonClickFromCharacterDetail");
			onClick.parameters [0].value = false;
			CursorButton [(int)eSide.Left].onClick.Add (onClick);
			
			onClick = new EventDelegate (this, "CursorButtonClickFromCharacterDetail");
			onClick.parameters [0].value = true;
			CursorButton [(int)eSide.Right].onClick.Add (onClick);

			// SetCharacterDisp reads m_SelectCharacterIndex, which was set to 1 above, so the
			// marker and description match this pack.
			SetCharacterDisp(m_DicPack [CHARACTER_ID_START]);
		}
	}

	public override void onMove() {
		// Swipe handling runs before the base update each frame.
		slideMoveUpdate ();
		base.onMove ();
	}

	public override void fadeOutLoading() {
		base.fadeOutLoading ();
		// Fades the card out over one second, then stops and clears every loading effect,
		// including particles already emitted.
		TweenAlpha.Begin(CardSprite.gameObject, 1.0f, 0.0f);
		for(int i = 0; i < LoadingEffects.Length; i++) {
			LoadingEffects[i].Stop();
			LoadingEffects[i].Clear();
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}

	private void slideMoveUpdate()
	{
		// Re-arms swiping only when no step is animating and the pointer is not held.
		if (!isAnimatingNow && ! Input.GetMouseButton (0))
		{
			isSlide = true;
		}

		// Press and release both reset the origin, so a drag is measured from where it began.
		if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonUp (0)) {
			TouchPoint = Input.mousePosition;
		} else if (Input.GetMouseButton (0)) {
			// Dragging right by more than 50 pixels steps back (isRight false) and dragging left
			// steps forward. TouchPoint is reset after the step, so any further move is measured
			// from there.
			if (Input.mousePosition.x > (TouchPoint.x + 50.0f)) {
				if (LoadTextureIndex >= 0 && isSlide) {
					isAnimatingNow = true;
					isSlide = false;
					if(this.Type == eType.CardDetail){
						StartCoroutine (ChangeCardAnm (false));
					}else{
						StartCoroutine (ChangeCharacterAnm (false));
					}
					TouchPoint = Input.mousePosition;
				}
			} else if (Input.mousePosition.x < (TouchPoint.x - 50.0f)) {
				if ((LoadTextureIndex < LoadingTexturesPath.Length) && isSlide) {
					isAnimatingNow = true;
					isSlide = false;
					if(this.Type == eType.CardDetail){
						StartCoroutine (ChangeCardAnm (true));
					}else{
						StartCoroutine (ChangeCharacterAnm (true));
					}
					TouchPoint = Input.mousePosition;
				}
			} 
		}
	}

	private void ChangeLoadCardInfo () {
		// Every value below reads the same LoadTextureIndex, which must already be in 0 to 6.
		_cardSpriteRenderer.sprite = Resources.Load<Sprite>(loadPrefix + LoadingTexturesPath[LoadTextureIndex]);
		
		_cardNameLabel.text = m_LoadSceneCardData.CardName[LoadTextureIndex];
		// Compares the label's text length after assignment to pick the layout.
		if (_cardNameLabel.text.Length <= CARD_NAME_LIMIT_LENGTH) {
			_cardNameLabel.transform.localPosition = SHORT_NAME_POSITION;
			_cardNameLabel.width = SHORT_NAME_WIDTH;
		} else {
			_cardNameLabel.transform.localPosition = LONG_NAME_POSITION;
			_cardNameLabel.width = LONG_NAME_WIDTH;
		}
		CardSelectCircle.labels[(int)eCardLabel.Name].text = m_LoadSceneCardData.CardName[LoadTextureIndex];

		CardSelectCircle.labels[(int)eCardLabel.NormalParamAtk].text = m_LoadSceneCardData.CardNormalAtk[LoadTextureIndex];
		CardSelectCircle.labels[(int)eCardLabel.NormalParamLife].text = m_LoadSceneCardData.CardNormalLife[LoadTextureIndex];
		CardSelectCircle.labels[(int)eCardLabel.NormalDetail].SetWrapText(m_LoadSceneCardData.CardNormalDesc[LoadTextureIndex]);

		CardSelectCircle.labels[(int)eCardLabel.EvoParamAtk].text = m_LoadSceneCardData.CardEvolAtk[LoadTextureIndex];
		CardSelectCircle.labels[(int)eCardLabel.EvoParamLife].text = m_LoadSceneCardData.CardEvolLife[LoadTextureIndex];
		CardSelectCircle.labels[(int)eCardLabel.EvoDetail].SetWrapText(m_LoadSceneCardData.CardEvolDesc[LoadTextureIndex]);

		// Each child particle system of effects 0 and 1 gets the card's color and is stopped and
		// played again.
		ParticleSystem[] pars = LoadingEffects[0].gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem a in pars) {
			a.startColor = m_LoadSceneCardData.CardParColor[LoadTextureIndex];
			a.Stop();
			a.Play();
		}
		
		ParticleSystem[] pars2 = LoadingEffects[1].gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem a in pars2) {
			a.startColor = m_LoadSceneCardData.CardParColor[LoadTextureIndex];
			a.Stop();
			a.Play();
		}

		// Hides every circle marker and then shows only the current card's marker; objs needs an
		// entry at LoadTextureIndex.
		for (int i = 0, len = CardSelectCircle.objs.Count; i < len; i++) {
			CardSelectCircle.objs [i].SetActive (false);
		}
		CardSelectCircle.objs[LoadTextureIndex].SetActive(true);
	}

	private void CursorButtonClickFromCardDetail(bool isRight)
	{
		StartCoroutine (ChangeCardAnm (isRight));
	}

	private IEnumerator ChangeCardAnm(bool isRight)
	{
		// Wraps the index: stepping left from 0 gives 6, and stepping right from 6 gives 0.
		if (!isRight) 
		{
			if (LoadTextureIndex > 0)
			{
				LoadTextureIndex--;
			}
			else
			{
				LoadTextureIndex = LoadingTexturesPath.Length - 1;
			}
		}
		else {
			if (LoadTextureIndex < LoadingTexturesPath.Length -1)
			{
				LoadTextureIndex++;
			}
			else
			{
				LoadTextureIndex = 0;
			}
		}
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

		TweenPosition tp = CardSprite.GetComponent<TweenPosition>();
		TweenRotation tr = CardSprite.GetComponent<TweenRotation>();
		
		// The card's rest pose is captured here on the first change. It is the target of both the
		// exit move and the return move.
		if (!DefaultPosList.ContainsKey ("CardSprite")) {
			DefaultPosList ["CardSprite"] = CardSprite.transform.localPosition;
			DefaultRotList ["CardSprite"] = CardSprite.transform.localRotation;
		}
		
		// The card's NGUI tweens stay off while iTween moves it and are turned back on at the end.
		tp.enabled = false;
		tr.enabled = false;
		
		// Effect 1 is hidden until the new card appears; effect 2 is turned off and then on again.
		LoadingEffects [(int)eSide.Right].gameObject.SetActive (false);
		LoadingEffects [2].gameObject.SetActive (false);
		
		LoadingEffects [2].gameObject.SetActive (true);

		TweenAlpha.Begin(CardSprite.gameObject, 0.2f, 0.0f);
		TweenAlpha.Begin(_cardNameLabel.gameObject, 0.2f, 0.0f);
		// The card leaves opposite to the step, fading out over 0.2 seconds; a step right moves it
		// 50 units left of its rest position.
		if (isRight) 
		{
			iTween.MoveTo (CardSprite.gameObject, iTween.Hash(
				"position", DefaultPosList ["CardSprite"]  + Vector3.left * 50,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}
		else
		{
			iTween.MoveTo (CardSprite.gameObject, iTween.Hash(
				"position", DefaultPosList ["CardSprite"]  + Vector3.right * 50,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}

		// -20
		TweenAlpha.Begin(CardDetailPanel.gameObject, 0.2f, 0.0f);
		if (isRight) 
		{
			iTween.MoveTo (CardDetailPanel.gameObject, iTween.Hash(
				"position", DefaultPosList ["DetailPanel"]  + Vector3.left * 20,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}
		else
		{
			iTween.MoveTo (CardDetailPanel.gameObject, iTween.Hash(
				"position", DefaultPosList ["DetailPanel"]  + Vector3.right * 20,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}

		// Card data is swapped only after the exit move has had its 0.2 seconds.
		yield return new WaitForSeconds (0.2f);

		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_DL_CARD_APPEAR);

		LoadingEffects [(int)eSide.Right].gameObject.SetActive (true);
		// Labels and sprite change while the card and panel are faded out.
		ChangeLoadCardInfo ();
		
		LoadingEffects [3].gameObject.SetActive (false);
		LoadingEffects [3].gameObject.SetActive (true);
		LoadingEffects [4].gameObject.SetActive (false);
		LoadingEffects [4].gameObject.SetActive (true);

		// +20 
		TweenAlpha.Begin(CardSprite.gameObject, 0.2f, 1.0f);
		TweenAlpha.Begin(_cardNameLabel.gameObject, 0.2f, 1.0f);
		// The new card starts 20 units below rest, turned 90 degrees about y and 10 about z, and
		// eases back to its stored rest pose.
		CardSprite.transform.localPosition = DefaultPosList ["CardSprite"]  + Vector3.down * 20;
		CardSprite.transform.localRotation = Quaternion.Euler(new Vector3( 0, 90, 10 ) );
		
		iTween.MoveTo (CardSprite.gameObject, iTween.Hash(
			"position", DefaultPosList ["CardSprite"],
			"time", 0.2f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutQuad
		));
		iTween.RotateTo( CardSprite.gameObject, iTween.Hash(
			"rotation", DefaultRotList["CardSprite"].eulerAngles,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutQuad 
		));

		// +20 
		TweenAlpha.Begin(CardDetailPanel.gameObject, 0.2f, 1.0f);
		// The panel enters from the side opposite its exit: on a step right it left 20 units to
		// the left, so it now starts 20 units to the right.
		if (isRight) 
		{
			CardDetailPanel.transform.localPosition = DefaultPosList ["DetailPanel"]  + Vector3.right * 20;
			iTween.MoveTo (CardDetailPanel.gameObject, iTween.Hash(
				"position", DefaultPosList ["DetailPanel"],
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}
		else
		{
			CardDetailPanel.transform.localPosition = DefaultPosList ["DetailPanel"]  + Vector3.left * 20;
			iTween.MoveTo (CardDetailPanel.gameObject, iTween.Hash(
				"position", DefaultPosList ["DetailPanel"],
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}
		
		// Waits for the return move before giving the card back to its tweens and allowing the
		// next swipe.
		yield return new WaitForSeconds (0.2f);

		tp.enabled = true;
		tr.enabled = true;
		isAnimatingNow = false;
	}

	private void CursorButtonClickFromCharacterDetail(bool isRight)
	{
		StartCoroutine (ChangeCharacterAnm (isRight));
	}

	private IEnumerator ChangeCharacterAnm(bool isRight = true) {

		float time = 0.0f;

		// Wraps over class IDs: left from 1 gives 7, and right from 7 gives 1.
		if (!isRight) 
		{
			// Left
			if (m_SelectCharacterIndex > 1)
			{
				m_SelectCharacterIndex--;
			}
			else
			{
				m_SelectCharacterIndex = 7;
			}
		}
		else {
			// Right
			if (m_SelectCharacterIndex < 7)
			{
				m_SelectCharacterIndex++;
			}
			else
			{
				m_SelectCharacterIndex = 1;
			}
		}

		ClassPack pack = m_DicPack[m_SelectCharacterIndex];

		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

		// SetCharacterDisp runs after m_SelectCharacterIndex changes, since it reads that field
		// for the marker and description.
		SetCharacterDisp(pack);
		
		// Slides the close-up in from +50 on a step right or from -50 on a step left, to 0 over
		// 0.1 seconds.
		TweenPosition tweenPos = TweenPosCloseUpTexture;
		if (isRight) 
		{
			tweenPos.from = m_CharacterRightFromPos;
		} 
		else 
		{
			tweenPos.from = m_CharacterLeftFromPos;
		}
		
		tweenPos.to = m_CharacterDefaultPos;
		tweenPos.duration = CHARACTER_TWEEN_TIME;
		// ResetToBeginning lets the same tween replay from its start on each step.
		tweenPos.ResetToBeginning ();
		tweenPos.PlayForward();
		
		{
			TweenAlpha twAlpha = TweenAlphaName;
			twAlpha.from = 0.0f;
			twAlpha.to = 1.0f;
			twAlpha.duration = CHARACTER_TWEEN_TIME;
			twAlpha.ResetToBeginning ();
			twAlpha.PlayForward();
		}
		
		{
			TweenAlpha twAlpha = TweenAlphaDescription;
			twAlpha.from = 0.0f;
			twAlpha.to = 1.0f;
			twAlpha.duration = CHARACTER_TWEEN_TIME;
			twAlpha.ResetToBeginning ();
			twAlpha.PlayForward();
		}

		// assetSetting runs as its own coroutine and this one does not wait for it.
		StartCoroutine (assetSetting ());

		yield return null;
		
		// Counts frame time until CHARACTER_TWEEN_TIME has passed, then allows the next swipe.
		while (true) {
			time += Time.deltaTime;
			
			if (time >= CHARACTER_TWEEN_TIME) {
				break;
			}
			yield return null;
		}

		isAnimatingNow = false;
	}
	
	/// <summary>
	/// The marker and description come from m_SelectCharacterIndex, while the texture and name come
	/// from the pack, so callers set the index to the pack's ID first. CharacterSelectCircle.objs
	/// is indexed by ID - 1.
	/// </summary>
	private void SetCharacterDisp(ClassPack in_Pack) {
		
		for (int j = 0, len = CharacterSelectCircle.objs.Count; j < len; j++) {
			CharacterSelectCircle.objs [j].SetActive (false);
		}
		
		CharacterSelectCircle.objs [m_SelectCharacterIndex - 1].SetActive (true);
		
		UITexture texture = CharacterDetailObjs.textures[0];
		texture.mainTexture = in_Pack.Detail.TextureBase;
		
		LabelClassName.text = in_Pack.Detail.strName;
		LabelClassDesc.SetWrapText( getTextClassDescription( m_SelectCharacterIndex ) );
	}

	/// <summary>
	/// Maps class IDs 1 to 7 to description text; any other ID gives null.
	/// </summary>
	private string getTextClassDescription(int classID)
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;

		switch (classID) {
		case 1:
			return systemText.Get("Load_0010");
		case 2:
			return systemText.Get("Load_0011");
		case 3:
			return systemText.Get("Load_0012");
		case 4:
			return systemText.Get("Load_0013");
		case 5:
			return systemText.Get("Load_0014");
		case 6:
			return systemText.Get("Load_0015");
		case 7:
			return systemText.Get("Load_0016");

		}
		return null;
	}

	/// <summary>
	/// Maps class IDs 1 to 7 to class names; any other ID gives null.
	/// </summary>
	private string getTextCharacterName( int classID )
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;

		switch (classID) {
		case 1:
			return systemText.Get("Load_0003");
		case 2:
			return systemText.Get("Load_0004");

		case 3:
			return systemText.Get("Load_0005");

		case 4:
			return systemText.Get("Load_0006");

		case 5:
			return systemText.Get("Load_0007");

		case 6:
			return systemText.Get("Load_0008");

		case 7:
			return systemText.Get("Load_0009");

		}
		return null;
	}
}
