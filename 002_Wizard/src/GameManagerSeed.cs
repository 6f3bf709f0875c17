/*
 * Makes sure the GameMgr scene is present. If no object named GameMgr exists, Start loads that
 * scene additively and waits frame by frame until loading completes, then destroys this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameManagerSeed : MonoBehaviour {

	// Use this for initialization
    private IEnumerator Start () {
	
        if (GameObject.Find ("GameMgr") == null) {
            AsyncOperation async = SceneManager.LoadSceneAsync("GameMgr", LoadSceneMode.Additive);
            //竣工するまで繰り返す
            do {
                //ループ1周毎に1フレーム待つ
                yield return new WaitForEndOfFrame();
            } while (!async.isDone);
        }
        
        Destroy(this.gameObject);
	}

}
