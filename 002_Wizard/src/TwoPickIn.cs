/*
 * Sets up the two-pick entry screen. Awake caches the header widgets' colors. Each OnEnable runs a
 * coroutine that waits for the my-page request, fills the text labels and wires the join and
 * resume buttons. Whether the player has already joined, read from arena data entry 0, decides
 * which button shows and whether the header is dimmed. Joining opens a dialog holding a
 * TwoPickInDialog clone, while resuming switches straight to the TwoPick scene.
 */
using UnityEngine;
using System.Collections;

using Wizard ;


public class TwoPickIn : MonoBehaviour {
	#region 定数

	public const int MAX_WIN_NUM	= 5 ;

	//! 失敗した時の表示減色値
	private const float GLAY_SCALE = 0.33f ;

	#endregion

	#region 変数

	[SerializeField]
	private UILabel[] labels;

	/// <summary>
	/// マスタから取得したテキストラベルの配列
	/// </summary>
	[SerializeField]
	private UILabel[] _masterLabelArray;
	
	[SerializeField]
	private GameObject TwoPickInDialog	= null ;

	[SerializeField]
	private UIButton ButtonIn			= null ;
	[SerializeField]
	private UIButton ButtonResume		= null ;

	[SerializeField]
	private GameObject HeadLineObject	= null ;		// 上部のヘッダーライン

	// ヘッドラインの元カラー保存用
	protected UIWidget[]	_headlineWidgetArray;
	protected Color[]		_headlineWidgetDefaultColorArray;

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		// Colors are captured once here so every later dim or restore starts from the originals
		// and repeated enables do not compound the darkening.
		this._headlineWidgetArray = this.HeadLineObject.transform.GetComponentsInChildren<UIWidget>();
		this._headlineWidgetDefaultColorArray = new Color[ this._headlineWidgetArray.Length ];
		for( int i = 0; i < this._headlineWidgetArray.Length; i++ )
		{
			this._headlineWidgetDefaultColorArray[ i ] = this._headlineWidgetArray[ i ].color;
		}
	}
	
	void OnEnable()
	{
		// The coroutine is started on UIManager's MonoBehaviour, so its lifetime is tied to
		// UIManager rather than to this object being enabled.
		UIManager.GetInstance().StartCoroutine(_InitCoroutine());
	}

	#endregion

	#region プライベート

	private IEnumerator _InitCoroutine()
	{
		// Polls once per frame until the my-page request has finished; nothing below runs before
		// that.
		while (!MyPageUINew.IsMyPageRequestEnd)
		{
			yield return null;
		}

		// 画面上部のライン右部にある説明文章設定
		SystemText systemText = Data.SystemText;
		string[] labelTbl = {
			"Arena_0024",
			"Arena_0034"
		} ;

		string[] _masterLabelTable = new string[]{ 
			"Arena_Load_0001", 
			"Arena_Load_0002",
			"Arena_Load_0003",
		} ;

		for(int i = 0; i < Mathf.Min(this.labels.Length, labelTbl.Length); i++)
		{
			this.labels[i].text = systemText.Get(labelTbl[i]);
		}

		// _masterLabelTable holds three keys, so the inspector array must hold at most three
		// labels.
		for(int i = 0; i < this._masterLabelArray.Length; ++i)
		{
			this._masterLabelArray[i].text	= Data.Master.ArenaTextDic[_masterLabelTable[i]];
		}

		//-------------

		this.ButtonIn.onClick.Clear() ;
		this.ButtonIn.onClick.Add( new EventDelegate(
			delegate(){
				GameMgr.GetIns().GetSoundMgrIns().PlaySe (Se.TYPE.SYS_BTN_DECIDE);
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetTitleLabel(systemText.Get("Dia_Arena_001_Title"));
				
				GameObject clone = GameObject.Instantiate(this.TwoPickInDialog);
				TwoPickInDialog dlg = clone.GetComponent<TwoPickInDialog>();
				// Gives the dialog component the wrapper dialog so it can close it later.
				dlg.ParentDialog		= dialog;
				dialog.SetObj(clone.gameObject);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			}
			)
		);

		this.ButtonResume.onClick.Clear() ;
		this.ButtonResume.onClick.Add( new EventDelegate(
			delegate(){
				GameMgr.GetIns().GetSoundMgrIns().PlaySe (Se.TYPE.SYS_BTN_DECIDE_TRANS);
				TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK ;
				// Resuming pays nothing, so payType is reset to NONE before the scene change.
				TwoPickUI.payType = TwoPickUI.eARENA_PAY.NONE;
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick, null);
			}
			)
		);



		bool isJoin = Data.ArenaActiveList.dataArray[0].isJoin ;
		this.ButtonIn.gameObject.SetActive(  !isJoin );
		this.ButtonResume.gameObject.SetActive( isJoin );

		//
		// 参加している場合は色を変更する
		//
		if( true == isJoin )
		{
			for( int i = 0; i < this._headlineWidgetArray.Length; i++ )
			{
				// Each RGB channel is scaled by GLAY_SCALE, e.g. a channel of 0.9 becomes 0.297.
				this._headlineWidgetArray[ i ].color = new Color(
					this._headlineWidgetDefaultColorArray[ i ].r * GLAY_SCALE,
					this._headlineWidgetDefaultColorArray[ i ].g * GLAY_SCALE,
					this._headlineWidgetDefaultColorArray[ i ].b * GLAY_SCALE,
					255.0f );
			}
		}
		else
		{
			for( int i = 0; i < this._headlineWidgetArray.Length; i++ )
			{
				this._headlineWidgetArray[ i ].color = this._headlineWidgetDefaultColorArray[ i ];
			}
		}
	}


	#endregion
}
