/*
 * Sets a perspective camera's field of view once, as soon as GameMgr exists, from the
 * long-to-short ratio of the screen's sides, so orientation does not change the result.
 */
using UnityEngine;

public class AspectCameraPerspective : MonoBehaviour
{
	private Camera m_camera;

	private bool m_isSetFOV = false;

	void Start()
	{
		m_camera = this.GetComponent<Camera>();
	}

	void Update()
	{
		if(m_isSetFOV == false && GameMgr.GetIns() != null && m_camera != null)
		{
			float RESIZE_WIDTH = 0.0f;
			float RESIZE_HEIGHT = 0.0f;
			if(Screen.width > Screen.height)
			{
				RESIZE_WIDTH = Screen.width;
				RESIZE_HEIGHT = Screen.height;
			}
			else
			{
				RESIZE_WIDTH = Screen.height;
				RESIZE_HEIGHT = Screen.width;
			}
			// This is 2·atan(short/long): for 1920x1080, 2·atan(0.5625) is about 58.7 degrees.
			m_camera.fieldOfView = Mathf.Atan2(1.0f, (RESIZE_WIDTH / RESIZE_HEIGHT)) * Mathf.Rad2Deg * 2.0f;
			m_isSetFOV = true;
		}
	}
}
