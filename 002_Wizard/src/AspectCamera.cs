/*
 * Keeps an orthographic camera's viewport full-screen and scales its orthographic size every frame
 * so that the target aspect (default 4:3) stays framed. Because of ExecuteInEditMode, it also runs
 * in edit mode. Start must run before Update, which reads _camera.
 */
using UnityEngine;

/// <summary>
/// カメラのアスペクト比を一定に保つ為のやつ
/// </summary>
[ExecuteInEditMode]
public class AspectCamera : MonoBehaviour
{
	float aspectRate;
	Camera _camera;
	static Camera _backgroundCamera;
	public Vector2 aspect = new Vector2(4, 3);
	public Color32 backgroundColor = Color.black;
	private int sizeVal = 1;

	void Start()
	{
		aspectRate = aspect.x / aspect.y;
		_camera = GetComponent<Camera>();
	}

	/// <summary>
	/// 画面比率を変えず固定でViewPortを操作
	/// </summary>
	private void UpdateScreenRate()
	{
		// Example with 4:3 on 1920x1080: 0.75 / 0.5625 = 1.333, so the size becomes 0.75. On
		// 1080x1920 the ratio is about 0.42 and the size is about 2.37.
		float fScreenRate = ((float)aspect.y / (float)aspect.x) / ((float)Screen.height / (float)Screen.width);
		if (fScreenRate > 1f) {
			float rate = 1f / fScreenRate;
			_camera.rect = new UnityEngine.Rect(0, 0, 1, 1);
			_camera.orthographicSize = sizeVal * rate;
		} else {
			float rate = fScreenRate;
			_camera.rect = new UnityEngine.Rect(0, 0, 1, 1);
			_camera.orthographicSize = sizeVal / rate;
		}
	}

	/// <summary>
	/// アスペクト比が変わっていないかどうか
	/// </summary>
	/// <returns></returns>
	private bool IsChangeAspect()
	{
		return _camera.aspect == aspectRate;
	}

	void Update()
	{
		UpdateScreenRate();
		_camera.ResetAspect();
	}

}
