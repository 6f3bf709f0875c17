/*
 * Drives the card display on the home screen. It lays the card list out in a ring around a parent
 * object and builds up to three detail templates (unit, spell, field) by cloning the first
 * selected card of each type. Whenever the centre index reported by the chara menu changes, it
 * refreshes the labels and LOD materials of the shown template. initCard must run first: it copies
 * each card's text into parallel lists, drops the old templates and lays out the ring. The
 * DetailInit coroutine then builds the templates and opens the view. mypageCardMove,
 * ChangeEvoDisplay and PlayCardRotationAnime work on the objects those two set up.
 */
using Cute;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard;

public class MyPageCardMoveNew : MonoBehaviour {
	/// <summary>
	/// Yaw in degrees that the detail card starts from before RunCardRotationAnime turns it back to
	/// 0; the sign follows the direction.
	/// </summary>
	private const float CARD_ROTATION_ANIM_ANGLE_Y = 90.0f;
	private const float CARD_ROTATION_ANIM_TIME = 1.5f;
    /// <summary>
    /// Delay passed to Stop_Play_BGM when the home BGM starts on the first DetailInit.
    /// </summary>
    private const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;

    /// <summary>
    /// Ring parent: InstantiateCards reparents every list card under it, places it around its
    /// origin and turns it to face it.
    /// </summary>
    public GameObject CardOyaObj;
	public GameObject CardDetailOya;
	/// <summary>
	/// Parent of the cloned detail templates, and the object RunCardRotationAnime turns; Start
	/// parks it at local y 800.
	/// </summary>
	[SerializeField]
	private GameObject CardDetailTweenObj;

	/// <summary>カード詳細の表示を管理するクラス</summary>
	[SerializeField]
	private MyPageCardDetail m_CardDetail;
	public MyPageCardDetail CardDetail{
		get { return m_CardDetail; }
	}

	/// <summary>
	/// Card data fetched from UIManager in initCard; an index into it matches the same index in the
	/// parallel lists below and the index from cardMoveManager.
	/// </summary>
	List<UIBase_CardManager.CardObjData> cardList;
	/// <summary>
	/// Detail templates. Each is cloned in DetailInit only while it is null, so at most one exists
	/// per type, and a type with no selected card stays null.
	/// </summary>
	private GameObject UnitCardObj;		//エリート
	private GameObject SpellCardObj;	//呪文
	private GameObject FieldCardObj;	//地形
	private Transform UnitCardNormal;
	private Transform SpellCardNormal;
	private Transform FieldCardNormal;
	/// <summary>
	/// Labels cached from inside the templates and written by settingCard and ChangeEvoDisplay;
	/// they stay unset until a template of their type has been built.
	/// </summary>
	private UILabel CostLabels;
	private UILabel LifeLabels;
	private UILabel Skill_Labels;
	private UILabel AtkLabels;
	private UILabel NameLabels;
	private UILabel Spel_Skill_Labels;
	private UILabel Spel_NameLabels;
	private UILabel Spel_CostLabels;
	private UILabel Field_Skill_Labels;
	private UILabel Field_NameLabels;
	private UILabel Field_CostLabels;
	private GameObject MoveObj;
	/// <summary>
	/// Parallel lists filled in initCard, one entry per cardList element; ChangeEvoDisplay reads
	/// from them to switch between the base and evolved text.
	/// </summary>
	private List<string> Costs;
	private List<string> lifes;
	private List<string> Atks;
	private List<string> Names;
	private List<string> Skills;
    private List<int> Clans;
    private List<string> Evo_Costs;
	private List<string> Evo_lifes;
	private List<string> Evo_Atks;
	private List<string> Evo_Names;
	private List<string> Evo_Skills;
	/// <summary>
	/// True only for NORMAL cards whose data allows evolution; every other type is stored as false.
	/// </summary>
	private List<bool> EvolOk;
	/// <summary>
	/// One flag for the whole view, not per card: whether the unit template shows the evolved side.
	/// initCard and the NORMAL branch of settingCard reset it.
	/// </summary>
	private bool _isAfterEvo;

	[SerializeField]
	private MyPageCharaMenu cardMoveManager;

	[SerializeField]
	private GameObject CameraCard;
	/// <summary>
	/// Resting local position of CameraCard, captured in Start; MoveInCameraCard tweens back to it.
	/// </summary>
	private Vector3 CameraCardPos;

	/// <summary>
	/// Type of the card being handled, shared by the DetailInit loop and settingCard; MAX until a
	/// card is read.
	/// </summary>
	private CardBasePrm.CharaType m_CharType = CardBasePrm.CharaType.MAX;
	/// <summary>
	/// Last index handled by mypageCardMove. It starts at 0, so a first call that reports index 0
	/// returns early.
	/// </summary>
	private int oldIndex;
	/// <summary>
	/// Pooled asset paths taken over in DetailInit and released together in cardAllDelete.
	/// </summary>
	private List<string> cardListAssetPath = new List<string>(); //myPage用カードモデルのパス格納

	/// <summary>
	/// Scale range for ring cards; SetCardTransform blends from normal toward big by an ease value
	/// between the two.
	/// </summary>
	private Vector3 CardListScaleNormal = new Vector3(80f, 80f, 64f);
	private Vector3 CardListScaleBig = new Vector3(100f, 100f, 64f);
	/// <summary>
	/// Makes only the first DetailInit start the BGM, wait for the background effect and destroy
	/// the title view.
	/// </summary>
	private bool IsFirstLoad = true;
	/// <summary>
	/// Lifts the detail parent to y 800 and stores the camera card's start position before any
	/// tween moves it.
	/// </summary>
	void Start () {
		Vector3 pos = CardDetailTweenObj.transform.localPosition;
		pos.y = 800f;
		CardDetailTweenObj.transform.localPosition = pos;
		CameraCardPos = CameraCard.transform.localPosition;
	}

	/// <summary>
	/// 0 right after initCard resets, 1 once InstantiateCards has run; mypageCardMove acts only at
	/// 1.
	/// </summary>
	int scene = -1;
	/// <summary>
	/// -1 means no card shown, so the next settingCard always refreshes.
	/// </summary>
	int previousCenterCardId = -1;	// １つ前に選ばれていたカードID
	/// <summary>
	/// Rebuilds the ring. Old cards are freed only when a list already exists. Each parallel list
	/// gets entry i from cardList[i], the templates are dropped so DetailInit makes new ones, and
	/// the ring is laid out, which moves scene from 0 to 1.
	/// </summary>
	public void initCard() {
		if (cardList != null) {
			cardAllDelete();
		}
		cardList = UIManager.GetInstance ().getCardListObjs ();
		
		Costs = new List<string>();
		lifes = new List<string>();
		Atks = new List<string>();
		Names = new List<string>();
		Skills = new List<string>();
        Clans = new List<int>();
        EvolOk = new List<bool>();
        Evo_Costs = new List<string>();
		Evo_lifes = new List<string>();
		Evo_Atks = new List<string>();
		Evo_Names = new List<string>();
		Evo_Skills = new List<string>();
		_isAfterEvo = false;
		
		foreach (UIBase_CardManager.CardObjData data in cardList) {
			Costs.Add (data.Cost);
			lifes.Add (data.lifes);
			Atks.Add (data.Atks);
			Names.Add (data.Names);
			Skills.Add (data.Skills);
            Clans.Add((int)data.clan);

            // Non-unit cards get false here, so isEvo rejects them and ChangeEvoDisplay leaves
            // them alone.
            if (data.cardType == CardBasePrm.CharaType.NORMAL){
				EvolOk.Add (data.EvolOk);
			}
			else {
				EvolOk.Add (false);	
			}
            Evo_Costs.Add(data.Evo_Costs);
			Evo_lifes.Add(data.Evo_lifes);
			Evo_Atks.Add(data.Evo_Atks);
			Evo_Names.Add(data.Evo_Names);
			Evo_Skills.Add(data.Evo_Skills);
		}
		
		// These fields are not cleared here. DetailInit's null checks depend on Unity's overloaded
		// == treating a destroyed object as null once destruction has run.
		if (UnitCardObj != null) {
			Destroy (UnitCardObj.gameObject);
		}
		if (SpellCardObj != null){
			Destroy (SpellCardObj.gameObject);
		}
		if (FieldCardObj != null){
			Destroy (FieldCardObj.gameObject);
		}
		
		scene = 0;
		previousCenterCardId = -1;
		InstantiateCards();
	}

	/// <summary>
	/// The spacing uses integer division. With 7 cards, 360/7 gives 51, so the angles are -90, -39,
	/// 12 and so on, and the last gap is 54. An empty list skips the loop, so no division happens.
	/// </summary>
	void InstantiateCards(){
		for(int i = 0; i < cardList.Count; i++) {
			GameObject obj = cardList[i].CardObj;
			// Turns off every BoxCollider on the card and its children.
			BoxCollider[] boxes = obj.GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider box in boxes) {
				box.enabled = false; //BoxCollider OFF
			}
			obj.transform.parent = CardOyaObj.transform;
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			// The card is placed 2650 units from the parent's origin in the xz plane. Index 0 at
			// -90 degrees lands at (0, 0, -2650).
			obj.transform.localPosition = MoveAngle (obj.transform.localPosition, (i * (360 / cardList.Count)) + -90, 2650);
			obj.transform.LookAt (CardOyaObj.transform);
			obj.SetActive (true);
		}
		// The lift and scale in SetCardTransform read world positions, so they must follow the
		// placement above.
		SetCardTransform ();
		scene ++;
	}
	
	
	//カードのデータ順でSelectされたカードのじょうほうキープ
	public IEnumerator DetailInit (int cardIndex = 0){
        while (UIManager.GetInstance().getSelectCardListObjs() == null)
        {
            yield return null;
        }
        while (MyPageUINew.GetInstance().GetDetailCardCount() != UIManager.GetInstance().getSelectCardListObjs().Count)
        {
            yield return null;
        }
        var detailCards = UIManager.GetInstance().getSelectCardListObjs();

        // Takes over the paths loaded so far so cardAllDelete can free them, and empties the
        // shared list so later loads start fresh.
        cardListAssetPath.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
        Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear(); //クリア

        var BaseTexture = UIManager.GetInstance().getUIBase_CardManager().GetUIBaseSleeveTexture();

		// The locals below reset on each pass, so the specular and transform setup only touches
		// the template built in that pass.
		int i = 0;
		while (i < detailCards.Count)
        {
            GameObject obj = null;
            GameObject SpecularObj = null;
            GameObject SpecularSleeve = null;
            Material specularMaterial = null;
            Texture specular_texture0 = null;
            Texture specular_texture1 = null;

			// The type is looked up by card id through the data manager.
			m_CharType = GameMgr.GetIns ().GetDataMgrIns ().GetAllPrm (detailCards [i].ids).GetCharaType();

            // Each branch runs only while its template is null, so the first card of a type wins.
            // Later cards of that type leave obj null and skip the setup below.
            if (FieldCardObj == null)
            {
                // FIELD and CHANT_FIELD share one template.
                if (m_CharType == CardBasePrm.CharaType.FIELD || m_CharType == CardBasePrm.CharaType.CHANT_FIELD)
                {
                    FieldCardObj = NGUITools.AddChild(CardDetailTweenObj, detailCards[i].CardObj.gameObject);
                    obj = FieldCardObj;
                    obj.gameObject.SetActive (true);
                    obj.name = "FieldCard";
                    FieldCardNormal = obj.transform;
                    // Cost and name sections are shown and the skill description is hidden; the
                    // labels are cached for settingCard.
                    Field_Skill_Labels = FieldCardNormal.FindChild ("SkillDisc(Clone)/Label").GetComponent<UILabel> ();
                    FieldCardNormal.FindChild ("SkillDisc(Clone)").gameObject.SetActive (false);
                    Field_CostLabels = FieldCardNormal.FindChild ("Cost(Clone)/CostLabel").GetComponent<UILabel> ();
                    FieldCardNormal.FindChild ("Cost(Clone)").gameObject.SetActive (true);
                    Field_NameLabels = FieldCardNormal.FindChild ("Name(Clone)/NameLabel").GetComponent<UILabel> ();
                    FieldCardNormal.FindChild ("Name(Clone)").gameObject.SetActive (true);
                    // The sleeve material is set, and the card base transform is reset to the
                    // Global constants with unit scale.
                    FieldCardNormal.FindChild("CardBase").GetComponent<MeshRenderer>().material = BaseTexture;

                    var transCardBase = FieldCardNormal.FindChild("CardBase");
                    transCardBase.localPosition = Global.CARD_BASE_POS;
                    transCardBase.localRotation = Quaternion.Euler(Global.CARD_BASE_ROT);
                    transCardBase.localScale = new Vector3(1f, 1f, 1f);

                    SpecularSleeve = transCardBase.FindChild("CardBase_Specular").gameObject;
                    SpecularObj = FieldCardNormal.FindChild("SpecularField").gameObject;

                    // The field frame specular material and its two textures are loaded here and
                    // applied after the branches.
                    specularMaterial = Cute.Toolbox.ResourcesManager.LoadObject<Material>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("FieldCardFrameSpecularMat", ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus), true);
                    specular_texture0 
					= Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Field_a_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon), true);
                    specular_texture1 
					= Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Field_n_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon), true);

                }
			}
            if (SpellCardObj == null)
            {
                if (m_CharType == CardBasePrm.CharaType.SPELL)
                {
                    SpellCardObj = NGUITools.AddChild(CardDetailTweenObj, detailCards[i].CardObj.gameObject);
                    obj = SpellCardObj;
                    obj.gameObject.SetActive (true);
                    obj.name = "SpellCard";
                    SpellCardNormal = obj.transform;
                    Spel_Skill_Labels = SpellCardNormal.FindChild ("SkillDisc(Clone)/Label").GetComponent<UILabel> ();
                    SpellCardNormal.FindChild ("SkillDisc(Clone)").gameObject.SetActive (false);
                    Spel_CostLabels = SpellCardNormal.FindChild ("Cost(Clone)/CostLabel").GetComponent<UILabel> ();
                    SpellCardNormal.FindChild ("Cost(Clone)").gameObject.SetActive (true);
                    Spel_NameLabels = SpellCardNormal.FindChild ("Name(Clone)/NameLabel").GetComponent<UILabel> ();
                    SpellCardNormal.FindChild ("Name(Clone)").gameObject.SetActive (true);
                    SpellCardNormal.FindChild("CardBase").GetComponent<MeshRenderer>().material = BaseTexture;

                    var transCardBase = SpellCardNormal.FindChild("CardBase");
                    transCardBase.localPosition = Global.CARD_BASE_POS;
                    transCardBase.localRotation = Quaternion.Euler(Global.CARD_BASE_ROT);
                    transCardBase.localScale = new Vector3(1f, 1f, 1f);

                    SpecularSleeve = transCardBase.FindChild("CardBase_Specular").gameObject;
                    SpecularObj = SpellCardNormal.FindChild("SpecularSpell").gameObject;

                    specularMaterial = Cute.Toolbox.ResourcesManager.LoadObject<Material>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("SpellCardFrameSpecularMat", ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus), true);
                    specular_texture0 
					= Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Spell_a_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon), true);
                    specular_texture1 
					= Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Spell_n_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon), true);
                }
			}
            if (UnitCardObj == null)
            {
			    if (m_CharType == CardBasePrm.CharaType.NORMAL)
                {
                    UnitCardObj = NGUITools.AddChild(CardDetailTweenObj, detailCards[i].CardObj.gameObject);
                    obj = UnitCardObj;
                    obj.gameObject.SetActive (true);
                    obj.name = "UnitCard";
                    UnitCardNormal = obj.transform;
                    // Unlike spell and field, the unit template also shows attack and life.
                    AtkLabels = UnitCardNormal.FindChild ("Atk(Clone)/AtkLabel").GetComponent<UILabel> ();
                    AtkLabels.gameObject.SetActive (true);
                    UnitCardNormal.FindChild ("Atk(Clone)").gameObject.SetActive (true);
                    LifeLabels = UnitCardNormal.FindChild ("Life(Clone)/LifeLabel").GetComponent<UILabel> ();
                    UnitCardNormal.FindChild ("Life(Clone)").gameObject.SetActive (true);
                    CostLabels = UnitCardNormal.FindChild ("Cost(Clone)/CostLabel").GetComponent<UILabel> ();
                    UnitCardNormal.FindChild ("Cost(Clone)").gameObject.SetActive (true);
                    NameLabels = UnitCardNormal.FindChild ("Name(Clone)/NameLabel").GetComponent<UILabel> ();
                    UnitCardNormal.FindChild ("Name(Clone)").gameObject.SetActive (true);
                    Skill_Labels = UnitCardNormal.FindChild ("SkillDisc(Clone)/Label").GetComponent<UILabel> ();
                    UnitCardNormal.FindChild ("SkillDisc(Clone)").gameObject.SetActive (false);
                    UnitCardNormal.FindChild("CardBase").GetComponent<MeshRenderer>().material = BaseTexture;

                    var transCardBase = UnitCardNormal.FindChild("CardBase");
                    transCardBase.localPosition = Global.CARD_BASE_POS;
                    transCardBase.localRotation = Quaternion.Euler(Global.CARD_BASE_ROT);
                    transCardBase.localScale = new Vector3(1f, 1f, 1f);

                    SpecularSleeve = transCardBase.FindChild("CardBase_Specular").gameObject;
                    SpecularObj = UnitCardNormal.FindChild("SpecularUnit").gameObject;

                    specularMaterial = Cute.Toolbox.ResourcesManager.LoadObject<Material>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("UnitCardFrameSpecularMat", ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus), true);
                    specular_texture0 
					= Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Unit_a_4", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon), true);
                    specular_texture1 
					= Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Unit_n_4", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon), true);
                }
            }

            // Only non-null on a pass that built a template; gives that template's sleeve its
            // specular material.
            if (SpecularSleeve != null)
            {
                SpecularSleeve.SetActive(true);
                SpecularSleeve.GetComponent<MeshRenderer>().sharedMaterial = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cardbase_s", ResourcesManager.AssetLoadPathType.SleeveSpecular), true) as Material;
            }

            if (SpecularObj != null)
            {
                SpecularObj.transform.localRotation = Quaternion.Euler (0f, 180f, 0f);
                specularMaterial.shader = Shader.Find(specularMaterial.shader.name);
                SpecularObj.GetComponent<MeshRenderer>().material = specularMaterial;
                // Reading renderer.material returns a per-renderer instance, so these textures go
                // onto the template's own copy.
                SpecularObj.GetComponent<MeshRenderer>().material.SetTexture ("_AOREFSPEC", specular_texture0);
                SpecularObj.GetComponent<MeshRenderer>().material.SetTexture ("_BumpMap", specular_texture1);
                SpecularObj.SetActive(true);
				SpecularObj.layer = 18;
            }

            if (obj != null)
            {
			// The template is reset to the origin, scaled to 510/510/200 and aimed at CameraCard.
			// It is then turned a further 180 degrees about y.
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			obj.transform.localScale = new Vector3 (510, 510, 200);
			obj.transform.LookAt (CameraCard.transform);
			obj.transform.eulerAngles = new Vector3 (obj.transform.eulerAngles.x, obj.transform.eulerAngles.y + 180 , obj.transform.eulerAngles.z);
            }

            // Stops once all three templates exist; otherwise the whole list is scanned.
            if ((UnitCardObj != null) && (SpellCardObj != null) && (FieldCardObj != null))
                break;

			i++;
		}
        {
            // Every selected source card is destroyed, including those that were cloned, since the
            // templates are separate copies.
            int index = 0;
            while (index < detailCards.Count)
            {
                Destroy(detailCards[index].CardObj);
                detailCards[index] = null; //UIBase_CardManager.CardObjData型で、かつ値に操作をしているので、CardObjData格納Classを破棄してリークの原因にはならないはず。
                index++;
            }
        }

		// If cardIndex is out of range, settingCard returns and nothing is shown yet.
		settingCard(cardIndex);

		// Only on the first run: start the home BGM, wait for the current background's EffectSetUp
		// to finish, then destroy the title view before the fade. Later runs open at once.
		if (IsFirstLoad)
		{
			IsFirstLoad = false;
            GameMgr.GetIns().GetSoundMgrIns().Stop_Play_BGM(Bgm.BGM_TYPE.HOME, null, TRANSITIONAL_BGM_DELAY_TIME);
            var myPageUI = MyPageUI.GetInstance();
            var bgEffect = myPageUI.GetBgEffectNow(myPageUI.m_MyPageBGType);
            while (!bgEffect.GetComponent<EffectSetUp>().isFinished)
                yield return null;

			//タイトル画面破壊
			UIManager.GetInstance().DestroyView (UIManager.ViewScene.Title);
			
			// While this is false, FadeOpen runs on the first-load path too.
			bool debugShortCut = false; //デバッグとセットで使う！
			if (!debugShortCut)
			{
				FadeOpen ();
			}
		}
		else
		{
			FadeOpen();
		}
	}

    /// <summary>
    /// Returns a new material copied from orig with its shader swapped; orig is left unchanged.
    /// </summary>
    private Material createMaterialFor3DFont(Material orig)
    {
        Shader shader = Shader.Find("Unlit/Transparent Colored (CullBack)");
        Material ret = new Material(orig);
        ret.shader = shader;
        return ret;
    }

    /// <summary>
    /// Tells UIManager the view scene is ready.
    /// </summary>
    void FadeOpen(){
		UIManager.GetInstance().OnReadyViewScene (true);	
	}

    /// <summary>
    /// True as soon as any one template exists.
    /// </summary>
    public bool canMyPageCardMove()
    {
        if (UnitCardObj == null && SpellCardObj == null && FieldCardObj == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Polled to follow the centre card. The evolved flag is read before oldIndex changes. If the
    /// old card showed its evolved side, settingCard redraws even when the card id is the same.
    /// </summary>
    public void mypageCardMove() {
        // カードデータ初期化直後のシーンでなければ処理しない
        if (scene != 1) return;
        // 現在のカードデータのインデックスを取得する
        // 前回取得時と同じインデックスになっている場合は処理しない
        // 自クラスでキープしているインデックスと異なる場合は、カード画像を更新する
        int nowIndex = cardMoveManager.getNowSelIndex ();
        // A negative index means nothing is selected.
        if (nowIndex <= -1) return;
        if (oldIndex == nowIndex) return;
        bool forceGraphicChange = IsAfterEvolution (oldIndex);
        oldIndex = nowIndex;
        settingCard (nowIndex, forceGraphicChange);
    }
    
	/// <summary>
	/// Shows cardList[nowIndex] in its type's template. If indices 3 and 5 hold the same id, moving
	/// from 3 to 5 returns at the id check unless forceGraphicChange is set.
	/// </summary>
	private void settingCard(int nowIndex, bool forceGraphicChange = false) {
		if(nowIndex >= cardList.Count) return;

		int ids = cardList [nowIndex].ids;
        // 前回表示のカードIDと現在のカードIDを比較し、同じであれば画像の切り替えを行わない
        // カードの進化時は画像を切り替える必要があるのでフォースフラグをチェックする
        if (previousCenterCardId == ids && forceGraphicChange == false) return;

        // ここまで処理が通ったということは、センターカードが切り替わっている状態なので、前回表示のカードIDを更新する
        previousCenterCardId = ids;

        // 計算量が大きい関数なのでスコープ全体で使えるように外に出しておく
        var selectedCardParam = Wizard.CardMaster.GetInstance().GetCardParameterFromId(ids);

        // The detail panel is keyed by the card's normal id.
        CardDetail.UpdateCardData(selectedCardParam.NormalCardId);

        m_CharType = selectedCardParam.CharType;
                
				// Each branch writes its labels, styles them with the template briefly inactive,
				// re-activates it and hides the other two. The matching template must already
				// exist.
				if (m_CharType == CardBasePrm.CharaType.NORMAL){
					
					_isAfterEvo = false;
					AtkLabels.text = cardList [nowIndex].Atks;
					LifeLabels.text = cardList [nowIndex].lifes;
					CostLabels.text = cardList [nowIndex].Cost;
					NameLabels.text = cardList [nowIndex].Names;
					Global.SetRepositionNameLabel(NameLabels, cardList[nowIndex].Names, false);
					Skill_Labels.SetWrapText (cardList [nowIndex].Skills);
					UnitCardObj.gameObject.SetActive (false);
					UIManager.GetInstance ().getUIBase_CardManager().SetNumberLabelStyle (AtkLabels, cardList[nowIndex].isPremiere);
					UIManager.GetInstance ().getUIBase_CardManager().SetNumberLabelStyle (CostLabels, cardList[nowIndex].isPremiere);
					UIManager.GetInstance ().getUIBase_CardManager().SetNumberLabelStyle (LifeLabels, cardList[nowIndex].isPremiere);
					UIManager.GetInstance ().getUIBase_CardManager().SetNameLabelStyle ( NameLabels, cardList[nowIndex].isPremiere);
					UnitCardObj.gameObject.SetActive (true);
					if (SpellCardObj != null) {
						SpellCardObj.gameObject.SetActive (false);
					}
					if (FieldCardObj != null) {
						FieldCardObj.gameObject.SetActive (false);
					}
				}
				else if (m_CharType == CardBasePrm.CharaType.SPELL){
					Spel_Skill_Labels.SetWrapText (cardList [nowIndex].Skills);
					Spel_NameLabels.text = cardList [nowIndex].Names;
					Global.SetRepositionNameLabel(Spel_NameLabels, cardList[nowIndex].Names, false);
					Spel_CostLabels.text = cardList [nowIndex].Cost;
					SpellCardObj.gameObject.SetActive (false);
					UIManager.GetInstance ().getUIBase_CardManager().SetNumberLabelStyle (Spel_CostLabels, cardList[nowIndex].isPremiere);
					UIManager.GetInstance ().getUIBase_CardManager().SetNameLabelStyle ( Spel_NameLabels, cardList[nowIndex].isPremiere);
					
					SpellCardObj.gameObject.SetActive (true);
					if (UnitCardObj != null) {
						UnitCardObj.gameObject.SetActive (false);
					}
					if (FieldCardObj != null) {
						FieldCardObj.gameObject.SetActive (false);
					}
				}
				else if (m_CharType == CardBasePrm.CharaType.FIELD || m_CharType == CardBasePrm.CharaType.CHANT_FIELD){
					Field_Skill_Labels.SetWrapText (cardList [nowIndex].Skills);
					Field_NameLabels.text = cardList [nowIndex].Names;
					Global.SetRepositionNameLabel(Field_NameLabels, cardList[nowIndex].Names, false);
					Field_CostLabels.text = cardList [nowIndex].Cost;
					FieldCardObj.gameObject.SetActive (false);
					UIManager.GetInstance ().getUIBase_CardManager().SetNumberLabelStyle (Field_CostLabels, cardList[nowIndex].isPremiere);
					UIManager.GetInstance ().getUIBase_CardManager().SetNameLabelStyle ( Field_NameLabels, cardList[nowIndex].isPremiere);
					
					FieldCardObj.gameObject.SetActive (true);
					if (UnitCardObj != null) {
						UnitCardObj.gameObject.SetActive (false);
					}
					if (SpellCardObj != null) {
						SpellCardObj.gameObject.SetActive (false);
					}
				}

		// The ring card's LODGroup supplies the art. For each template LOD level, the first
		// renderer takes the ring card's materials at the same level, so the ring card needs at
		// least as many levels.
		Transform cardLod = cardList [nowIndex].CardObj.transform;				
		MoveObj = null;
		LODGroup lg = null; //設定するLOD
		LODGroup lodBase = null; //元になるLOD
		
		// A type other than these leaves both LOD groups null.
		switch (m_CharType) {
			case CardBasePrm.CharaType.FIELD:
            case CardBasePrm.CharaType.CHANT_FIELD:
				MoveObj = FieldCardObj.gameObject;
				lg = cardLod.GetComponent<LODGroup>();
				lodBase = FieldCardNormal.GetComponent<LODGroup>();
				
				break;
			case CardBasePrm.CharaType.NORMAL:
				MoveObj = UnitCardObj.gameObject;
				lg = cardLod.GetComponent<LODGroup>();
				lodBase = UnitCardNormal.GetComponent<LODGroup>();
				break;
			case CardBasePrm.CharaType.SPELL:
				MoveObj = SpellCardObj.gameObject;
				lg = cardLod.GetComponent<LODGroup>();
				lodBase = SpellCardNormal.GetComponent<LODGroup>();
				break;
		}

        var lodBaseList = lodBase.GetLODs();
		var lodList = lg.GetLODs();

		for (int i = 0, max = lodBaseList.Length; i < max; i ++){
			LOD baseLod = lodBaseList[i];
			LOD targetLod = lodList[i];
			baseLod.renderers[0].sharedMaterials = targetLod.renderers[0].sharedMaterials;
			// ↑FindCardMaterial で読み込むマテリアルのアセット名を
			//card_m_母数のアセット名と揃えておくこと前提
		}


		// Puts the shown template back at its parent's origin.
		MoveObj.transform.localPosition = Vector3.zero;


		moveDetail ();
	}

	/// <summary>
	/// Lifts and enlarges ring cards whose world z is below -7.3. With add 0.5 a card gets local y
	/// 50 and scale (90, 90, 64); at add 1 it gets y 100 and (100, 100, 64). Cards at z -7.3 or
	/// above get y 0 and (80, 80, 64).
	/// </summary>
	public void SetCardTransform(){
			const float lengthAdjust = 7.3f;
			for (int i = 0; i < cardList.Count; i++) {
				float add;
				if (cardList [i].CardObj.transform.position.z < -7.3f) {
					// The ease input is the distance past -7.3; a card at z -7.8 passes 0.5.
					add = MotionUtils.GetEase (Mathf.Abs (cardList [i].CardObj.transform.position.z + lengthAdjust), MotionUtils.EaseType.easeInExpo);
				} else {
					add = 0;
				}
				//localで位置指定する方が、座標はよみやすくなるかも
				cardList [i].CardObj.transform.localPosition = new Vector3(
										cardList [i].CardObj.transform.localPosition.x,
										((100f) * (add)),
										cardList [i].CardObj.transform.localPosition.z
										);
				cardList [i].CardObj.transform.localScale = CardListScaleNormal + ((CardListScaleBig - CardListScaleNormal) * add);
		}
	}
	
	/// <summary>
	/// Called at the end of settingCard; its body is empty.
	/// </summary>
	private void moveDetail(){
        // いまは何もしていない。
	}

    /// <summary>
    /// Starts the coroutine that swings the detail card in from the side.
    /// </summary>
    public void PlayCardRotationAnime(int index, bool isRightRotate)
    {
        StartCoroutine(RunCardRotationAnime(index, isRightRotate));
    }
    
    /// <summary>
    /// Resets the detail card's angle and waits one frame. A right turn then starts at -90 degrees
    /// yaw and a left turn at +90, and both ease back to 0 over 1.5 seconds with easeOutExpo.
    /// </summary>
    IEnumerator RunCardRotationAnime(int index, bool isRightRotate)
    {
        CardDetail.ResetAngleCardObj();

        yield return null;

        // 自分が右に向けて進みたいなら、現在の回転角を左向きにずらす
        // 自分が左に向けて進みたいなら、現在の回転角を右向きにずらす
        if (isRightRotate == true)
        {
            CardDetailTweenObj.transform.rotation = Quaternion.Euler(new Vector3(CardDetailTweenObj.transform.rotation.x, (-CARD_ROTATION_ANIM_ANGLE_Y), CardDetailTweenObj.transform.rotation.z));

            iTween.RotateTo(CardDetailTweenObj.gameObject, iTween.Hash(
                "y", (0f),
                "time", CARD_ROTATION_ANIM_TIME,
                "easetype", iTween.EaseType.easeOutExpo
                ));
        }
        else
        {
            CardDetailTweenObj.transform.rotation = Quaternion.Euler(new Vector3(CardDetailTweenObj.transform.rotation.x, (CARD_ROTATION_ANIM_ANGLE_Y), CardDetailTweenObj.transform.rotation.z));

            iTween.RotateTo(CardDetailTweenObj.gameObject, iTween.Hash(
                "y", (0f),
                "time", CARD_ROTATION_ANIM_TIME,
                "easetype", iTween.EaseType.easeOutExpo
                ));
        }
    }

    /// <summary>
    /// Switches the unit template between the evolved and base data of index. Material slot 1 takes
    /// the card art (FindCardMaterial with true or false) and slot 2 the clan icon. Each LOD then
    /// keeps its own slot 0.
    /// </summary>
    public void ChangeEvoDisplay(int index)
	{
		// isEvo already rejects negative and out-of-range indices, and any card that is not
		// NORMAL.
		if (isEvo (index) == false) return;
		if(index >= Evo_Costs.Count) return;
		if( index  <= -1) return;
		

		LODGroup lg = UnitCardNormal.GetComponent<LODGroup>();
		var lodList = lg.GetLODs();

		// Renderer.materials returns a copy of the array, so the slots below change only when it
		// is written back.
		var materials = lodList[0].renderers[0].materials;
        

        if (_isAfterEvo == false)
        {
            _isAfterEvo = true;

            CostLabels.text = Evo_Costs[index];
            LifeLabels.text = Evo_lifes[index];

            for( int i = 0 ; i < 5 ; i ++ ) {	//ORE　進化時の個数を把握できないため。
                Skill_Labels.SetWrapText (Evo_Skills [index]);
            }
            AtkLabels.text = Evo_Atks[index];
            NameLabels.text = Evo_Names[index];
            materials[1] = Cute.Toolbox.ResourcesManager.FindCardMaterial (cardList[index].ids, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, true);
        }
        else
        {
            // 進化前の情報を表示する場合は、リストにある情報を使う

            _isAfterEvo = false;

            CostLabels.text = Costs[index];
            LifeLabels.text = lifes[index];

            for (int i = 0; i < 5; i++)
            {	//ORE　進化時の個数を把握できないため。
                Skill_Labels.SetWrapText(Skills[index]);
            }
            AtkLabels.text = Atks[index];

            NameLabels.text = Names[index];
            materials[1] = Cute.Toolbox.ResourcesManager.FindCardMaterial(cardList[index].ids, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, false);
        }

        materials[2] = CardCreatorBase.getSharedClassIconMaterial((CardBasePrm.ClanType)Clans[index]);
		// The same array is reused for every level; only slot 0 is swapped per renderer before it
		// is assigned as sharedMaterials.
		foreach(LOD lod in lodList) {
			Renderer renderer = lod.renderers [0];
			materials [0] = renderer.materials [0];
			renderer.sharedMaterials = materials;
		}
	}

	/// <summary>
	/// Returns the single view-wide flag whatever index is passed.
	/// </summary>
	public bool IsAfterEvolution(int index)
	{
		return _isAfterEvo;
	}

	/// <summary>
	/// False for a null list, a negative index or one past the end; otherwise the stored EvolOk
	/// entry.
	/// </summary>
	public bool isEvo(int index){
		if (EvolOk == null || index >= EvolOk.Count || index <= -1){
			return false;
		}
		return EvolOk[index];
	}

    /// <summary>
    /// Offsets my by speed units toward angle degrees in the xz plane, leaving y as is. For
    /// example, angle 0 and speed 2650 add 2650 to x.
    /// </summary>
    private Vector3 MoveAngle( Vector3 my ,float angle,float speed){
		float x = Mathf.Cos (angle * Mathf.PI / 180) * speed;
		float z = Mathf.Sin (angle * Mathf.PI / 180) * speed;
		
		Vector3 target = new Vector3 (my.x + x, my.y, my.z + z);
		return target;
	}

    /// <summary>
    /// Direction in degrees from my to target in the xz plane, the inverse of MoveAngle; a target
    /// at (0, 0, 1) from the origin gives 90.
    /// </summary>
    private float getTargetAngle(Vector3 my, Vector3 target){
		float rad = Mathf.Atan2 (target.z - my.z, target.x - my.x);
		float deg = rad * 180 / Mathf.PI;
		return deg;
	}

	/// <summary>
	/// Returns the live list, not a copy.
	/// </summary>
	public List<UIBase_CardManager.CardObjData> getCardList(){
		return cardList;
	}

	/// <summary>
	/// Frees the pooled card models, destroys every ring card, swaps in an empty list and destroys
	/// the three templates. Their fields are nulled so DetailInit rebuilds them.
	/// </summary>
	public void cardAllDelete(){
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup (cardListAssetPath); //MyPage用カードモデルのプールを破棄
		cardListAssetPath.Clear();

		foreach (UIBase_CardManager.CardObjData obj in cardList) {
			Destroy(obj.CardObj);
		}

		for (int i = 0; i < cardList.Count; i ++) {
			cardList[i] = null;
		}

		cardList = new List<UIBase_CardManager.CardObjData>();
		Destroy (UnitCardObj);	UnitCardObj = null;
		Destroy (SpellCardObj);	SpellCardObj = null;
		Destroy (FieldCardObj);	FieldCardObj = null;
	}

	/// <summary>
	/// Jumps the camera card 2000 units up, then eases it back to its stored position over 0.3
	/// seconds.
	/// </summary>
	public void MoveInCameraCard(){
		CameraCard.transform.localPosition = CameraCardPos + Vector3.up * 2000;
		iTween.MoveTo(CameraCard.gameObject, iTween.Hash(
			"position", CameraCardPos,
			"time", 0.3f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo));
	}
}
