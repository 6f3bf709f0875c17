using UnityEngine;

/// <summary>
/// The loading overlay that UIManager shows during scene changes, network calls and matching. It
/// fades its panel in, blocks touches with its collider unless told not to, and fades out and
/// deactivates itself. ProgressObj, when the prefab has one, shows the load progress.
/// </summary>
public class LoadingInScene : MonoBehaviour
{
	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UISprite _blackSprite;

	[SerializeField]
	private BoxCollider _collider;

	[SerializeField]
	private LoadingBase _progressObj;

	private bool _isFadeout;

	private float _targetAlpha;

	private float _fadeSpeed;

	public LoadingBase ProgressObj => _progressObj;

	public bool IsFadeout => _isFadeout;

	/// <summary>
	/// Shows the overlay: notBlack leaves the background clear, notCollider lets touches through.
	/// The panel reaches alpha over duration seconds.
	/// </summary>
	public void FadeIn(bool notBlack, bool notCollider, float alpha, float duration)
	{
		base.gameObject.SetActive(true);
		_isFadeout = false;
		if (_blackSprite != null)
		{
			_blackSprite.gameObject.SetActive(!notBlack);
		}
		if (_collider != null)
		{
			_collider.enabled = !notCollider;
		}
		_targetAlpha = alpha;
		_fadeSpeed = (duration > 0f) ? (alpha / duration) : 0f;
		if (_panel != null)
		{
			_panel.alpha = ((duration > 0f) ? 0f : alpha);
		}
	}

	/// <summary>Fades the overlay out; it deactivates once clear.</summary>
	public void FadeOut()
	{
		_isFadeout = true;
		_targetAlpha = 0f;
		_fadeSpeed = 1f / LOADING_FADEOUT_DURATION;
		if (_collider != null)
		{
			_collider.enabled = false;
		}
	}

	private const float LOADING_FADEOUT_DURATION = 0.2f;

	public void SetShowProgress(bool show, bool resetProgress)
	{
		if (_progressObj == null)
		{
			return;
		}
		_progressObj.gameObject.SetActive(show);
		if (resetProgress)
		{
			_progressObj.setMaxAssetsNum(false, 0);
		}
	}

	private void Update()
	{
		float alpha = (_panel != null) ? _panel.alpha : (_isFadeout ? 0f : _targetAlpha);
		alpha = Mathf.MoveTowards(alpha, _targetAlpha, ((_fadeSpeed > 0f) ? _fadeSpeed : 1000f) * Time.deltaTime);
		if (_panel != null)
		{
			_panel.alpha = alpha;
		}
		if (_isFadeout && alpha <= 0f)
		{
			base.gameObject.SetActive(false);
		}
	}
}
