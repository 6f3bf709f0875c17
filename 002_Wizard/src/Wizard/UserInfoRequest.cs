/*
 * A title step that runs a LoadTask on the given MonoBehaviour's coroutines and marks itself
 * finished in the success callback. Failures go to the shared BaseTask handlers and never set
 * IsCanceled.
 */
using Cute;

using Wizard;

namespace Wizard
{
	namespace Title
	{
		/// <summary>
		/// ユーザー情報取得処理
		/// </summary>
		public class UserInfoRequest : ITitleProc
		{
			private readonly UnityEngine.MonoBehaviour m_coroutineObj;

			public UserInfoRequest( UnityEngine.MonoBehaviour coroutineObj )
			{
				m_coroutineObj = coroutineObj;
			}

			public bool IsFinished { get; private set; }

			public bool IsCanceled { get { return false; } }

			public void Start()
			{
				LoadTask task = new LoadTask();
				m_coroutineObj.StartCoroutine( NetworkManager.Connect( task, ( result ) => { IsFinished = true; } , BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true) );
			}
		}
	}
}
