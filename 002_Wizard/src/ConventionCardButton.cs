/*
 * Sets up the my-page convention card once page data has loaded and the UI is unlocked.
 * Participation and start state decide its labels and the icon carousel contents. Init runs as a
 * coroutine hosted on the MyPageUINew singleton and raises _initEnd at the end; GotoTopCoroutine
 * waits for that flag before opening the convention sub menu directly. Tapping the card leads
 * either to the deck list (not yet started) or to the create, join and deck-view buttons, whose
 * handlers are rebound each time the sub menu opens. Init clears
 * Convention.Offline.IsConventionMode, and using the card sets it again.
 */
using UnityEngine;
using System.Collections;

public class ConventionCardButton : MonoBehaviour {
  private enum ConventionButton : int {
    CreateRoom,
    JoinRoom,
    DeckView
  }

  [HideInInspector]
  public bool IsGoto2PickTop = false;

  [SerializeField] private GameObject _twoPickCardButton;
  
  [SerializeField] private GameObject _conventionCardButton;
  [SerializeField] private UILabel _conventionCardButtonTitle;
  [SerializeField] private UILabel _conventionCardButtonSubTitle;
  [SerializeField] private GameObject _conventionButtonBase;

  [SerializeField] private GameObject _deckEntryLimitRoot;
  [SerializeField] private UILabel _deckEntryLimitLabel;

  private MyPageUINew _myPageUI;

  private bool _initEnd = false;

  public void SetCardButton(MyPageUINew myPageUI, MyPageIconMove iconMove, bool isCutCardMotion) {
    // The coroutine is started on the MyPageUINew singleton, not on this component.
    MyPageUINew.GetInstance().StartCoroutine(this.Init(myPageUI, iconMove, isCutCardMotion));
  }

  private IEnumerator Init(MyPageUINew myPageUI, MyPageIconMove iconMove, bool isCutCardMotion) {
    // Cleared first so a GotoConventionTop call made during this run waits until the new setup has
    // finished.
    _initEnd = false;
    // Arena data and UI state are only read after the my-page request has ended and the UIManager
    // is no longer locked.
    while(false == MyPageUINew.IsMyPageRequestEnd) {
      yield return null;
    }

    while(UIManager.GetInstance().IsLocked()) {
      yield return null;
    }
    _myPageUI = myPageUI;

    ArenaFreeConvention model = Wizard.Data.ArenaActiveList.FreeConvention;
    Wizard.SystemText text = Wizard.Data.SystemText;

    // The mode is false after every Init; only a card tap or GotoTopCoroutine sets it back to
    // true.
    Convention.Offline.IsConventionMode = false;
    this._conventionButtonBase.SetActive(false);

    if(model.Participant) {

      if(false == model.IsStart) {
        _deckEntryLimitRoot.SetActive(true);
        _deckEntryLimitLabel.text = text.Get("Arena_0070", new string[] {model.DeckEntryLimitText});
      } else {
        _deckEntryLimitRoot.SetActive(false);
      }
      
      // Index 1 of this array is the convention card, which matches the OnClicked(1) call in the
      // tap handler below.
      iconMove.Icons = new GameObject[] {
        _twoPickCardButton,
        _conventionCardButton
      };

      _conventionCardButton.SetActive(true);
      if (model.IsStart)
      {
          _conventionCardButtonTitle.text = text.Get("MyPage_0042");
          _conventionCardButtonSubTitle.text = text.Get("MyPage_0044");
      }
      else
      {
          _conventionCardButtonTitle.text = text.Get("MyPage_0041");
          _conventionCardButtonSubTitle.text = text.Get("MyPage_0043");
      }
      
      // Cleared before Add so that repeated Init runs do not stack several tap handlers on the
      // card.
      _conventionCardButton.GetComponent<UIButton>().onClick.Clear();
      _conventionCardButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
        // Taps are ignored while the carousel is still animating.
        if(iconMove.IsCardMoving) {
          return;
        }

        // The handler removes itself, so a second tap cannot fire it again before the card is
        // rebound.
        _conventionCardButton.GetComponent<UIButton>().onClick.Clear();

        iconMove.OnClicked(1);

        Convention.Offline.IsConventionMode = true;
        if(false == model.IsStart) {
          this.OnClickConventionDeckEntryButton();
        } else {
          this.OnClickConventionCardButton();
        }
      }));
    } else {
      _conventionCardButton.SetActive(false);
      // Not participating: three entries, with the hidden convention card at both ends and the
      // two-pick card in the middle.
      iconMove.Icons = new GameObject[] {
        _conventionCardButton,
        _twoPickCardButton,
        _conventionCardButton
      };
    }

    iconMove.initMove(isCutCardMotion);

    // 2pick専用ルーム読み込みに戻るで戻ってきたら自動的に2pick画面を表示する。
    if(this.IsGoto2PickTop) {
        MyPageUINew mypage = MyPageUINew.GetInstance();
        mypage.GoTo2PickSub();
    }
    // The flag is consumed once per Init, whether or not it triggered the two-pick screen.
    this.IsGoto2PickTop = false;

    this._initEnd = true;
  }

  public void GotoConventionTop(MyPageIconMove iconMove, float cardPositionX) {
    MyPageUINew.GetInstance().StartCoroutine(this.GotoTopCoroutine(iconMove, cardPositionX));
  }

  private IEnumerator GotoTopCoroutine(MyPageIconMove iconMove, float cardPositionX) {
    // Waits until Init has completed; if Init is never run, this coroutine keeps yielding.
    while(false == this._initEnd) {
      yield return null;
    }

    if(Wizard.Data.ArenaActiveList.FreeConvention.Participant && Wizard.Data.ArenaActiveList.FreeConvention.IsStart) {
      this.OnClickConventionCardButton();
      iconMove.StopMove();
      // Snaps the card to the given X while keeping its current y and z.
      this._conventionCardButton.transform.localPosition = new Vector3(cardPositionX, _conventionCardButton.transform.localPosition.y, this._conventionCardButton.transform.localPosition.z);
      Convention.Offline.IsConventionMode = true;
    }
  }

  private void OnClickConventionDeckEntryButton() {
    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList);
  }



  private void OnClickConventionCardButton() {
    ArenaFreeConvention model = Wizard.Data.ArenaActiveList.FreeConvention;
    Wizard.SystemText text = Wizard.Data.SystemText;

    _conventionButtonBase.SetActive(true);
    _conventionCardButton.GetComponent<UIButton>().onClick.Clear();

    _myPageUI.TopBar.BackButtonTitleLabel.text = text.Get("MyPage_0042");

    // Moves the ConventionCard panel into the button base, then fades it out with the second
    // argument 0.
    _myPageUI._MoveMenuCardPanel((int)CardButtonIndex.ConventionCard, _conventionCardButton.gameObject, _conventionButtonBase);
    _myPageUI._FadeOutCardPanel((int)CardButtonIndex.ConventionCard, 0);

    // Children are looked up by name, and their order must match the ConventionButton values 0, 1
    // and 2; a missing child makes .gameObject throw.
    GameObject[] objects = new GameObject[] {
      _conventionButtonBase.transform.FindChild("ButtonCreate").gameObject,
      _conventionButtonBase.transform.FindChild("ButtonJoin").gameObject,
      _conventionButtonBase.transform.FindChild("ButtonDeckView").gameObject
    };

    // Each sub button is made visible and has its alpha and tweens reset before it is rebound.
    for(int i = 0; i < objects.Length; i++) {
      objects[i].SetActive(true);
      _myPageUI._ResetAlphaAndRemoveTween(objects[i].GetComponent<UISprite>());
    }

    objects[(int)ConventionButton.CreateRoom].GetComponent<UIButton>().onClick.Clear();
    objects[(int)ConventionButton.CreateRoom].GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
      GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

      // Opens room creation in OWNER mode with the convention's rule; this coroutine runs on this
      // component.
      this.StartCoroutine(_myPageUI.JoinRoom(
        Wizard.RoomMatch.RoomConnectController.eMODE.OWNER,
        model.Rule,
        0, false, false, true
      ));
    }));

    objects[(int)ConventionButton.JoinRoom].GetComponent<UIButton>().onClick.Clear();
    objects[(int)ConventionButton.JoinRoom].GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
      GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
      // Starts room-ID entry for joining, passing false and true.
      _myPageUI.StartRoomIDInput(false, true);
    }));

    objects[(int)ConventionButton.DeckView].GetComponent<UIButton>().onClick.Clear();
    objects[(int)ConventionButton.DeckView].GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
      GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
      UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList);
    }));
  }
}
