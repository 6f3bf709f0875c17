/*
 * Drives a loading overlay. A coroutine polls the resource manager's download and asset-bundle
 * counters every 0.05 seconds and turns them into a progress value clamped to 0–1. It writes that
 * value to a percent label and a progress bar, and writes the comment label followed by zero to
 * three cycling dots. The coroutine runs while the component is enabled. The main object stays
 * hidden until the first tick. setMaxAssetsNum lets a caller supply the total when it can't be
 * computed.
 */
using UnityEngine;
using System.Collections;

public class LoadingBase : UIBase {

	
	[SerializeField] private GameObject mainObj;
	[SerializeField] private UILabel ParLabel;
	[SerializeField] private UIProgressBar LoadingBar;
	[SerializeField] protected UILabel LoadTitleLabel;
	[SerializeField] protected UILabel LoadTextLabel;

	[SerializeField] private UITexture BGTexture;

	/// <summary> 読み込み完了（0.0f ～ 1.0f） </summary>
	public float CurrentProgress { get; private set; }

	/// <summary> MaximumValue（アセットの読み込みの合計総数）を固定にする（最大値を算出できない場合に使う）。 </summary>
	public bool MaximumValueFixedMode { get; set; }
		
	private int loadIndex = 0;
	private string comment = "";

	protected bool isLabelUpdate = true;

	private Coroutine coroutine = null;
	private int loadAssetsMaxNum;

	private void Awake()
	{
		// 初期化。
		MaximumValueFixedMode = false;
		CurrentProgress = 0.0f;
	}

	protected virtual void Start () {

		if(LoadTextLabel)
			comment = Wizard.Data.SystemText.Get("System_0001");
		
		if(ParLabel)
			ParLabel.text = "0％";
		
		if(mainObj)
		{
			mainObj.SetActive(false);
			mainObj.GetComponent<UIAnchor>().uiCamera = UIManager.GetInstance().UIRootLoadingCamera;
		}
		
		// Start calls OnEnable itself. The null check on coroutine stops this from starting a
		// second loop if Unity already ran OnEnable.
		OnEnable();
	}

	public virtual void fadeOutLoading(){}

	public void closeLoading(){
		if (gameObject != null) {
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		if (coroutine == null)
		{
			setParLabelActive(true);
			coroutine = StartCoroutine(lodingAnimation());
		}
	}

	void OnDisable()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}
	}

	/// <summary>
	/// With enable set to true, num replaces the resource manager totals as the progress
	/// denominator.
	/// </summary>
	public void setMaxAssetsNum(bool enable, int num)
	{
		MaximumValueFixedMode=enable;
		loadAssetsMaxNum=num;
	}

	public void setLoadingComment(string comment){
		this.comment = comment;
	}

	public void setParLabelActive (bool isactive){
		if(ParLabel && ParLabel.gameObject.activeSelf != isactive)
			ParLabel.gameObject.SetActive(isactive);
	}
	
	public IEnumerator lodingAnimation()
	{

		if(mainObj)
			mainObj.SetActive(false);
		while (true) {

			float max = 0.0f;
			
			if (MaximumValueFixedMode) {
				max = loadAssetsMaxNum;
			} else {
				// ダウンロード最大 ＋ アセットバンドル最大（数は参考程度）
				max = Cute.Toolbox.ResourcesManager.GetDownLoadMax ()
					+ Cute.Toolbox.ResourcesManager.GetLoadingMax ();
			}
			
			// ダウンロード完了済み ＋ アセットバンドル完了済み
			float cur = Cute.Toolbox.ResourcesManager.GetDownLoadCompleted ()
						+ Cute.Toolbox.ResourcesManager.GetLoadingCompleted ();
			// A zero max gives 0 instead of dividing by zero. For example, 3 of 4 done gives 0.75,
			// and completed counts above max are clamped to 1.
			CurrentProgress = max == 0.0f ? 0.0f : cur / max;
			if (CurrentProgress > 1.0f) {
				CurrentProgress = 1.0f;
			}
			
			if (ParLabel) {
				ParLabel.text = string.Format("{0:f1}%", CurrentProgress * 100.0f);
			}
			
			if (LoadingBar) {
				LoadingBar.value = CurrentProgress;
			}

			string indexStr = "";
			// loadIndex wraps from 3 back to 0, so the comment gets 0, 1, 2 or 3 trailing dots.
			for (int i = 0; i < loadIndex; i++) {
				indexStr += ".";
			}

			// If system text isn't loaded yet, the loop waits one frame and then carries on to the
			// label update.
			if (Wizard.Data.SystemText == null) {
				yield return 0;
			}

			if (isLabelUpdate && LoadTextLabel) {
				LoadTextLabel.text = comment + indexStr;
			}
			
			loadIndex++;
			if (loadIndex >= 4) {
				loadIndex = 0;
			}

			yield return new WaitForSeconds (0.05f);
			// The main object is shown only after the first wait, when the labels already hold
			// computed values.
			if (mainObj && !mainObj.activeSelf) {
				mainObj.SetActive(true);
				mainObj.GetComponent<UIAnchor>().enabled=true;
			}
		}
	}

}
