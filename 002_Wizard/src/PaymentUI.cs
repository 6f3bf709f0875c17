/*
 * Shows the purchase-flow dialogs and loading overlay, filling titles and messages from SystemText
 * entries by ID. The completion, failure, cancellation and timeout dialogs are each built through
 * one shared helper with a single OK button. The confirmation dialog instead offers a blue button
 * and a cancel button, and the blue button's action depends on comparing amount with sum.
 * StartLoading and StopLoading pair the in-scene loading overlay with the PaymentImpl time count.
 */
using Cute;
using UnityEngine;
using Wizard;

public class PaymentUI {
	public PaymentUI() { }

    /// <summary>
    /// 課金完了時の動作
    /// </summary>
    /// <param name="name">購入商品名</param>
    /// <param name="amount">購入商品の個数</param>
    /// <param name="sum">購入商品の合計額</param>
	public void PurchaseFinished(string name = "", int amount = 0, int sum = 0) {
		if (string.IsNullOrEmpty(name)) {
			// A null or empty name falls back to the Common_0201 text before it is inserted into
			// Shop_0022.
			name = Wizard.Data.SystemText.Get("Common_0201");
		}
        string message = Wizard.Data.SystemText.Get("Shop_0022", new string[] { name });
		// Passing an empty title makes createNewDialog leave the title label unset.
		createNewDialog(string.Empty, message, DialogBase.Size.S);
	}

    /// <summary>
    /// 課金失敗時の動作
    /// </summary>
	public void PurchaseFailed(string name = "", int amount = 0, int sum = 0) {
        Wizard.SystemText systemText = Wizard.Data.SystemText;
        string title = systemText.Get("Shop_0025");
        string message = systemText.Get("Shop_0084");        
		createNewDialog(title, message, DialogBase.Size.S);
	}

    /// <summary>
    /// 課金キャンセル時の動作
    /// </summary>
	public void PurchaseCancelled(string name = "", int amount = 0, int sum = 0) {
        Wizard.SystemText systemText = Wizard.Data.SystemText;
        string title = systemText.Get("Shop_0025");
        string message = systemText.Get("Shop_0085");
		createNewDialog(title, message, DialogBase.Size.S);
	}

    /// <summary>
    /// レスポンスがタイムアウトした時の動作
    /// </summary>
    /// <param name="message">表示するメッセージ</param>
    /// <param name="title">表示するタイトル</param>
    /// <param name="size">ダイアログのサイズ</param>
	public void PurchaseTimeOut(string message = "", string title = "", DialogBase.Size size = DialogBase.Size.M) {
        Wizard.SystemText systemText = Wizard.Data.SystemText;
        // Unlike the other result dialogs, callers can override title, message and size here; an
        // empty title or message falls back to Shop_0025 or Shop_0086, and size defaults to M.
        if(string.IsNullOrEmpty(title)) {
			title = systemText.Get("Shop_0025");
		}
		if (string.IsNullOrEmpty(message)) {
			message = systemText.Get("Shop_0086");
		}
		createNewDialog(title, message, size);
	}

    /// <summary>
    /// ローディングの開始
    /// </summary>
	public void StartLoading(bool useTimeCount = false) {
		// The time count starts only when requested.
		if (useTimeCount) {
			PaymentImpl.GetInstance().StartTimeCount();
		}
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
	}

    /// <summary>
    /// ローディングの終了
    /// </summary>
	public void StopLoading() {
		// Stops the PaymentImpl time count on every call, whether or not StartLoading started it.
		PaymentImpl.GetInstance ().StopTimeCount();
		UIManager.GetInstance ().closeInSceneCenterLoading (true);
	}

    /// <summary>
    /// ダイアログCLOSE
    /// </summary>
	private static void createNewDialog(string title, string message, DialogBase.Size size = default(DialogBase.Size)) {
		// Every dialog built here has only an OK button and uses the same panel depth as
		// PurchaseConfirm; a title equal to string.Empty leaves the title label untouched.
		DialogBase dialog = UIManager.GetInstance ().CreateDialogClose(false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		if (title != string.Empty) {
			dialog.SetTitleLabel(title);
		}
		dialog.SetText(message);
		dialog.SetSize(size);
		dialog.SetPanelDepth(3000);
	}

    /// <summary>
    /// 指定したテキストIDのテキストを返す
    /// </summary>
	public string GetText(string text_id) {
		// Thin wrapper around SystemText.Get; the empty initial value is always overwritten.
		string res = string.Empty;
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		res = systemText.Get(text_id);
		return res;
	}

    /// <summary>
    /// 課金購入の確認
    /// </summary>
	public void PurchaseConfirm(string productId, string name = "", int amount = 0, int sum = 0) {
		if (string.IsNullOrEmpty(name)) {
            name = Wizard.Data.SystemText.Get("Common_0201");
        }
        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
        string message = string.Empty;
        // Example: amount 100 with sum 300 takes the first branch, whose button finishes the
        // purchase of productId through PaymentPC; amount 500 with the same sum takes the second,
        // whose button opens an external web page instead. Both messages receive name and sum.
        if(amount <= sum) {
            message = Wizard.Data.SystemText.Get("Shop_0110", new string[] { name, sum.ToString() });
            // The delegate captures productId, so the purchase is completed only when the button
            // is pressed, not when the dialog opens.
            dialogBase.SetButtonDelegate(new EventDelegate(delegate {
                PaymentPC.GetInstance().purchaceFinish(productId);                
            }));
        } else {
            message = Wizard.Data.SystemText.Get("Shop_0111", new string[] { name, sum.ToString() });
            dialogBase.SetButtonDelegate(new EventDelegate(delegate {
                Application.OpenURL("https://point.dmm.com/choice/pay");
            }));
        }
        dialogBase.SetText(message);
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialogBase.SetTitleLabel(Wizard.Data.SystemText.Get("Shop_0003"));
        dialogBase.SetSize(DialogBase.Size.M);
        dialogBase.SetPanelDepth(3000);
	}
    
    /// <summary>
    /// 購入が失敗した時のメッセージ表示
    /// </summary>
    /// <param name="resultCode">通信の結果コード</param>
    public void PurchaseFailedPC(NetworkTask.ResultCode resultCode) {
        // Only a timeout result produces a dialog here; any other result code returns without
        // showing anything.
        if(resultCode == NetworkTask.ResultCode.TimeOut) {
            DialogBase dialogBase = Wizard.ErrorDialog.Dialog.Create("TIMEOUT_NORETRY");
            SystemText systemText = Wizard.Data.SystemText;
            dialogBase.SetTitleLabel(systemText.Get("ErrorHeader_0012"));
            dialogBase.SetText(systemText.Get("Error_0006"));
        }
    }
}
