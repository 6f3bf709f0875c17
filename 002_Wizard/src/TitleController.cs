/*
 * On Start, fades the screen closed, switches the UI to the Title view as a simple change, then
 * destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;


public class TitleController : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(WaitForDownLoad());
	}

	private IEnumerator WaitForDownLoad() {
		UIManager.ChangeViewSceneParam param;

		UIManager.GetInstance().CreatFadeClose( null );

		param = new UIManager.ChangeViewSceneParam();
		param.IsSimpleChange = true;

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Title, param);

		Destroy(gameObject);

		yield break;
	}
}
