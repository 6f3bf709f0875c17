using UnityEngine;

/// <summary>
/// One pooled effect object of the EffectMgr: plays its particles at a place or on an object it
/// follows, with its sound, and counts as playing until its non-looping particles have run their
/// duration or it is stopped.
/// </summary>
public class Effect : EffectIdx
{
	private EffectMgr.EffectType _effectType = EffectMgr.EffectType.NONE;
	private bool _isValid;
	private string _sePath = string.Empty;
	private bool _isOn;
	private bool _isPlaying;
	private float _startTime;
	private GameObject _chaseObject;
	private GameObject _lookAtObject;
	private Camera _lookAtCamera;

	/// <summary>Sets the effect's type, whether its object loaded, and its sound cue.</summary>
	public void Init(EffectMgr.EffectType effectType, bool isValid, string sePath)
	{
		_effectType = effectType;
		_isValid = isValid;
		_sePath = sePath ?? string.Empty;
		_isOn = false;
		_isPlaying = false;
	}

	public EffectMgr.EffectType GetEffectType()
	{
		return _effectType;
	}

	public GameObject GetGameObjIns()
	{
		return gameObject;
	}

	/// <summary>The object this effect follows, if any.</summary>
	public GameObject GetChaseObjIns()
	{
		return _chaseObject;
	}

	/// <summary>True from Play until the pool takes the effect back.</summary>
	public bool IsOn()
	{
		return _isOn;
	}

	public void Off()
	{
		_isOn = false;
		_isPlaying = false;
		_chaseObject = null;
		_lookAtObject = null;
		_lookAtCamera = null;
	}

	/// <summary>
	/// True while any particle system loops, or until the longest non-looping one has run (its
	/// start delay plus its particles' lifetime).
	/// </summary>
	public bool IsPlay()
	{
		if (!_isPlaying)
		{
			return false;
		}
		float duration = 0f;
		foreach (var particleSystem in gameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			if (particleSystem.loop)
			{
				return true;
			}
			duration = Mathf.Max(duration, particleSystem.startDelay + particleSystem.startLifetime);
		}
		return Time.time - _startTime < duration;
	}

	public void Play()
	{
		_isOn = true;
		_isPlaying = true;
		_startTime = Time.time;
		gameObject.SetActive(true);
		foreach (var particleSystem in gameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			particleSystem.Play();
		}
		if (_isValid && !string.IsNullOrEmpty(_sePath))
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySeByStr(_sePath, _sePath);
		}
	}

	public void Play(Vector3 pos, Quaternion rot)
	{
		transform.position = pos;
		transform.rotation = rot;
		Play();
	}

	/// <summary>Plays at pos; when obj is given the effect follows it.</summary>
	public void Play(Vector3 pos, GameObject obj)
	{
		transform.position = pos;
		_chaseObject = obj;
		Play();
	}

	public void Play(float posX, float posY, float posZ)
	{
		transform.localPosition = new Vector3(posX, posY, posZ);
		Play();
	}

	public void Play(float posX, float posY)
	{
		Play(posX, posY, 0f);
	}

	/// <summary>Plays on obj and follows it, as a buff mark on a card.</summary>
	public void PlayBuff(GameObject obj)
	{
		_chaseObject = obj;
		if (obj != null)
		{
			transform.position = obj.transform.position;
		}
		Play();
	}

	public void StopBuff()
	{
		Stop();
	}

	/// <summary>Plays at fromObject, aimed at toObject.</summary>
	public void StartLookAtEffect(GameObject fromObject, GameObject toObject)
	{
		_chaseObject = fromObject;
		_lookAtObject = toObject;
		if (fromObject != null)
		{
			transform.position = fromObject.transform.position;
		}
		Play();
	}

	/// <summary>Plays at fromObject, aimed at the camera.</summary>
	public void StartLookAtCameraEffect(GameObject fromObject, Camera toCamera)
	{
		_chaseObject = fromObject;
		_lookAtCamera = toCamera;
		if (fromObject != null)
		{
			transform.position = fromObject.transform.position;
		}
		Play();
	}

	public void FadeIn()
	{
		gameObject.SetActive(true);
	}

	public void FadeOut()
	{
		Stop();
	}

	public void Stop()
	{
		foreach (var particleSystem in gameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			particleSystem.Stop();
		}
		Off();
		gameObject.SetActive(false);
	}

	public void ChangeParticleColor(Color color)
	{
		MotionUtils.ChangeParticleSystemColor(gameObject, color);
	}

	private void LateUpdate()
	{
		if (!_isOn)
		{
			return;
		}
		if (_chaseObject != null)
		{
			transform.position = _chaseObject.transform.position;
		}
	}
}
