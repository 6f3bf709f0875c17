using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The battle's field camera and the cut-in camera above it. Keeps the field camera's resting
/// pose so a shake or a field opening can return to it.
/// </summary>
public class BattleCamera : MonoBehaviour
{
	/// <summary>Resting local position of the field camera.</summary>
	public static readonly Vector3 DEFAULT_CAMERA_POS = new Vector3(0f, -620f, -1400f);
	/// <summary>Resting local rotation (euler) of the field camera; tilted back over the board.</summary>
	public static readonly Vector3 DEFAULT_CAMERA_ROT = new Vector3(-25f, 0f, 0f);

	[SerializeField]
	public Camera m_Camera;

	[SerializeField]
	public Camera m_CutInCamera;

	public Vector3 BattleCameraPos { get; private set; }
	public Vector3 BattleCameraRot { get; private set; }

	private void Awake()
	{
		BattleCameraPos = DEFAULT_CAMERA_POS;
		BattleCameraRot = DEFAULT_CAMERA_ROT;
	}

	/// <summary>
	/// Places the field camera at its resting pose.
	/// </summary>
	public void ResetCamera()
	{
		if (m_Camera == null)
		{
			return;
		}
		iTween.Stop(m_Camera.gameObject);
		m_Camera.transform.localPosition = BattleCameraPos;
		m_Camera.transform.localRotation = Quaternion.Euler(BattleCameraRot);
	}

	/// <summary>
	/// Starts shaking the field camera when played and ends at once; ShakeComplete puts it back.
	/// </summary>
	public VfxBase ShakeCamera(Vector3 amount, float time, float delay = 0f)
	{
		return InstantVfx.Create(() =>
		{
			if (m_Camera == null)
			{
				return;
			}
			iTween.ShakePosition(m_Camera.gameObject, iTween.Hash("amount", amount, "time", time, "delay", delay, "islocal", true));
		});
	}

	/// <summary>
	/// Stops any shake and returns the field camera to its resting pose.
	/// </summary>
	public VfxBase ShakeComplete()
	{
		return InstantVfx.Create(ResetCamera);
	}
}
