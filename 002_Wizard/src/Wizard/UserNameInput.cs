/*
 * A title step that asks for a player name when none is stored. Start finishes at once if a name
 * exists; otherwise it opens an input dialog whose button runs UpdateName. An empty entry shows an
 * error dialog whose close reruns Start, which reopens the input. A non-empty name reports
 * tutorial progress and sends NameUpdateTask on the supplied MonoBehaviour. On success the name is
 * stored and the step finishes once the confirmation closes; closing the input, or any request
 * failure, sets IsCanceled.
 */
using Cute;

using Wizard.Battle.Tutorial;

using UnityEngine;

namespace Wizard
{
	namespace Title
	{
		/// <summary>
		/// ユーザー名入力処理
		/// </summary>
		public class UserNameInput : ITitleProc
		{
			//==============================================================================
			//   Public members
			//==============================================================================

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="coroutineObj">コルーチンを呼び出せるオブジェクト</param>
			public UserNameInput( MonoBehaviour coroutineObj )
			{
				m_coroutineBehaviour = coroutineObj;
			}

			/// <summary> 入力処理は完了しているか </summary>
			public bool IsFinished { get; private set; }

			/// <summary> ユーザー名入力呼び出しがキャンセルされたか </summary>
			public bool IsCanceled { get; private set; }

			/// <summary>
			/// 処理開始
			/// </summary>
			public void Start()
			{
				IsFinished = !string.IsNullOrEmpty( PlayerStaticData.UserName );

				if ( IsFinished )
				{
					return;
				}

        SystemText text = Data.SystemText;
        m_dialog = UIManager.GetInstance().CreateInputDialogClose(24, 12, UIInput.KeyboardType.Default );
        m_dialog.SetTitleLabel( text.Get( "Title_0001" ) );
				m_dialog.onPushButton1 = UpdateName;
				m_dialog.onCloseWithoutSelect = () => { IsCanceled = true; };
				m_dialog.SetPanelDepth( 2000 );

        // Label 0 is the text entry that UpdateName reads back. Labels 2 and 3 carry the prompt
        // and the two length hints, each filled with 12.
        m_dialog.InputAreaObjs.labels[0].text = PlayerStaticData.UserName;
        m_dialog.InputAreaObjs.labels[2].text = text.Get("Title_0002");
        m_dialog.InputAreaObjs.labels[3].text = text.Get("Title_0024", new string[] { 12.ToString() }) + "\n" + text.Get("Title_0025", new string[] { 12.ToString() });
			}

			//==============================================================================
			//   Private members
			//==============================================================================

			/// <summary>
			/// プレイヤー名変更処理
			/// </summary>
			private void UpdateName()
			{
				// The loading overlay is shown before validation, so the empty-name path has to
				// close it again before showing the error dialog.
				UIManager.GetInstance().createInSceneLoading(true, false, true);
				m_inputName = m_dialog.InputAreaObjs.labels[0].text;
			
				if (string.IsNullOrEmpty(m_inputName))
				{
					UIManager.GetInstance().closeInSceneLoading(true);
					SystemText text = Data.SystemText;
					m_dialog = UIManager.GetInstance().CreateDialogClose(false);
					m_dialog.SetTitleLabel(text.Get("Title_0001"));
					m_dialog.SetText(text.Get("Title_0014"), false);
					m_dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					// Closing the error reruns Start, which finds the name still empty and opens a
					// new input dialog. Until then, m_dialog points at this error dialog.
					m_dialog.OnClose = Start;

					m_dialog.SetPanelDepth(3000);
					return;
				}

				// ユーザー名変更ステップを完了とする
				TutorialBattleMgrBase.ReportSuccessfulActionToServer( 0, 1 );

				// The tutorial step is reported before this request is sent, so it is reported
				// whatever the rename's result.
				NameUpdateTask task = new NameUpdateTask();
				task.SetParameter( m_inputName );
				m_coroutineBehaviour.StartCoroutine( NetworkManager.Connect( task, OnNameUpdateFinished, OnNameUpdateFailed, OnNameUpdateErrorCode, true, false, true) );
			}

			/// <summary>
			/// プレイヤー名更新完了時
			/// </summary>
			/// <param name="error">更新結果のエラーコード</param>
			private void OnNameUpdateFinished( Cute.NetworkTask.ResultCode error )
			{
				UIManager.GetInstance().closeInSceneLoading(true);
				UIManager.GetInstance().DestroyWebView();
				// The stored name is set only on success, using the value captured when the button
				// was pressed.
				PlayerStaticData.UserName = m_inputName;

				SystemText text = Data.SystemText;
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetTitleLabel( text.Get( "Title_0003" ) );
				dialog.SetText( text.Get( "Title_0004", new string[]{ m_inputName } ), false );
				dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
				dialog.SetPanelDepth( 2000 );

				// IsFinished is set when this confirmation closes, not when the response arrives.
				dialog.OnClose = () => { IsFinished = true; };
			}

			/// <summary>
			/// プレイヤー名更新失敗時
			/// </summary>
			/// <param name="code">リクエスト失敗コード</param>
			private void OnNameUpdateFailed( Cute.NetworkTask.ResultCode code )
			{
				// Failure cancels the step and closes the overlay opened in UpdateName; no dialog
				// is shown from here.
				IsCanceled = true;
				UIManager.GetInstance().closeInSceneLoading(true);
			}

			/// <summary>
			/// プレイヤー名更新時のサーバー側でのエラー発生時
			/// </summary>
			/// <param name="code">エラーコード</param>
			private void OnNameUpdateErrorCode( int code )
			{
				IsCanceled = true;
				UIManager.GetInstance().closeInSceneLoading(true);
			}

			//==============================================================================
			//   Private fields
			//==============================================================================

			private DialogBase m_dialog = null;										///< 入力ダイアログ
			private MonoBehaviour m_coroutineBehaviour = null;						///< コルーチン呼び出し可能オブジェクト
			
			/// <summary>
			/// Hidden so the step can be built only with a coroutine host.
			/// </summary>
			private UserNameInput() { }

			private string m_inputName = string.Empty;
		}
	}
}
