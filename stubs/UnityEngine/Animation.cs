// Stand-in for the Unity engine's animation and particle types. Nothing moves on screen; playing
// keeps state and time, so "is playing" turns false once a clip (or a one-shot particle system)
// has run its length. AnimationCurve evaluates its keys for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_keys = new List<Keyframe>(keys ?? new Keyframe[0]);
			m_keys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set
			{
				m_keys = new List<Keyframe>(value);
				m_keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length => m_keys.Count;

		public Keyframe this[int index] => m_keys[index];

		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

		public int AddKey(Keyframe key)
		{
			int i = m_keys.FindIndex(k => k.time > key.time);
			if (i < 0)
			{
				i = m_keys.Count;
			}
			m_keys.Insert(i, key);
			return i;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		/// <summary>The curve's value at <paramref name="time"/>: between two keys a cubic through their tangents (a straight line for Linear curves).</summary>
		public float Evaluate(float time)
		{
			if (m_keys.Count == 0)
			{
				return 0f;
			}
			Keyframe first = m_keys[0], last = m_keys[m_keys.Count - 1];
			float span = last.time - first.time;
			if (span > 0f && (time < first.time || time > last.time))
			{
				WrapMode mode = time < first.time ? preWrapMode : postWrapMode;
				if (mode == WrapMode.Loop)
				{
					time = first.time + Mathf.Repeat(time - first.time, span);
				}
				else if (mode == WrapMode.PingPong)
				{
					time = first.time + Mathf.PingPong(time - first.time, span);
				}
			}
			if (time <= first.time)
			{
				return first.value;
			}
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (m_keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
				+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public float frameRate { get; set; } = 60f;
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length => clip is null ? 0f : clip.length;
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
	}

	/// <summary>The legacy animation player: a played clip is "playing" for its length (looping clips until stopped).</summary>
	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		AnimationState m_current;
		float m_start;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				State(name);
				return m_states.TryGetValue(name, out AnimationState s) ? s : null;
			}
		}

		AnimationState State(string name)
		{
			if (!m_states.TryGetValue(name ?? "", out AnimationState s))
			{
				AnimationClip c = !(clip is null) && (name == null || clip.name == name) ? clip : null;
				if (c is null)
				{
					return null;
				}
				s = new AnimationState { name = c.name, clip = c, wrapMode = c.wrapMode };
				m_states[c.name] = s;
			}
			return s;
		}

		public void AddClip(AnimationClip c, string newName)
		{
			m_states[newName] = new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode };
		}

		public AnimationClip GetClip(string name) => m_states.TryGetValue(name, out AnimationState s) ? s.clip : (clip?.name == name ? clip : null);

		public int GetClipCount() => m_states.Count;

		public bool Play() => Play(null);

		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			if (s == null)
			{
				return false;
			}
			m_current = s;
			m_start = Time.time;
			return true;
		}

		public bool Play(PlayMode mode) => Play();

		public bool Play(string animation, PlayMode mode) => Play(animation);

		public void CrossFade(string animation) => Play(animation);

		public void CrossFade(string animation, float fadeLength) => Play(animation);

		public AnimationState PlayQueued(string animation)
		{
			Play(animation);
			return m_current;
		}

		public void Stop()
		{
			m_current = null;
		}

		public void Stop(string name)
		{
			if (m_current != null && m_current.name == name)
			{
				m_current = null;
			}
		}

		public void Rewind()
		{
			m_start = Time.time;
		}

		public void Sample()
		{
		}

		public bool isPlaying
		{
			get
			{
				if (m_current == null)
				{
					return false;
				}
				WrapMode mode = m_current.wrapMode == WrapMode.Default ? wrapMode : m_current.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
				{
					return true;
				}
				float speed = m_current.speed == 0f ? 1f : Math.Abs(m_current.speed);
				return Time.time - m_start < m_current.length / speed;
			}
		}

		public bool IsPlaying(string name) => isPlaying && m_current.name == name;

		public System.Collections.IEnumerator GetEnumerator() => m_states.Values.GetEnumerator();
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_elapsed;

		public float length => 1f;
		public float normalizedTime => m_elapsed / length;
		public int fullPathHash => (m_name ?? "").GetHashCode();
		public int shortNameHash => fullPathHash;
		public bool loop => false;
		public bool IsName(string name) => m_name == name || (m_name != null && m_name.EndsWith("." + name));
	}

	/// <summary>The state-machine animator: keeps its parameters and the current state (each state lasts one second).</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		string m_state = "";
		float m_stateStart;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		public void SetBool(string name, bool value) => m_params[name] = value;
		public bool GetBool(string name) => m_params.TryGetValue(name, out object v) && v is bool b && b;
		public void SetFloat(string name, float value) => m_params[name] = value;
		public float GetFloat(string name) => m_params.TryGetValue(name, out object v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) => m_params[name] = value;
		public int GetInteger(string name) => m_params.TryGetValue(name, out object v) && v is int i ? i : 0;
		public void SetTrigger(string name) => m_params[name] = true;
		public void ResetTrigger(string name) => m_params.Remove(name);

		public void Play(string stateName) => Play(stateName, -1, 0f);

		public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_state = stateName;
			m_stateStart = Time.time - normalizedTime;
		}

		public void CrossFade(string stateName, float transitionDuration) => Play(stateName);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_name = m_state, m_elapsed = (Time.time - m_stateStart) * speed };
		}

		public void Update(float deltaTime)
		{
		}

		public void Rebind()
		{
		}
	}

	/// <summary>A particle system that draws nothing: Play, Stop, Pause and Emit keep state; a one-shot system ends after its duration and lifetime.</summary>
	public class ParticleSystem : Component
	{
		float m_start;
		bool m_played;
		bool m_stopped;
		bool m_paused;
		int m_emitted;

		public ParticleSystem()
		{
			m_start = Time.time;
		}

		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; } = 1f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public int maxParticles { get; set; } = 1000;
		public float time => isPlaying ? Time.time - m_start : 0f;
		public int particleCount => isPlaying ? Math.Max(m_emitted, 1) : m_emitted;

		public bool isPlaying
		{
			get
			{
				if (m_stopped || m_paused || !(m_played || playOnAwake))
				{
					return false;
				}
				return loop || Time.time - m_start < startDelay + duration + startLifetime;
			}
		}

		public bool isStopped => !isPlaying && !m_paused;
		public bool isPaused => m_paused;
		public bool isEmitting => isPlaying;

		public void Play() => Play(true);

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.m_paused)
				{
					ps.m_paused = false;
				}
				else if (!ps.isPlaying)
				{
					ps.m_start = Time.time;
				}
				ps.m_stopped = false;
				ps.m_played = true;
			}
		}

		public void Stop() => Stop(true);

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.m_stopped = true;
				ps.m_paused = false;
			}
		}

		public void Pause() => Pause(true);

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.m_paused = ps.isPlaying;
			}
		}

		public void Clear() => Clear(true);

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.m_emitted = 0;
			}
		}

		public void Emit(int count)
		{
			m_emitted += count;
		}

		public void Simulate(float t)
		{
		}

		public bool IsAlive() => IsAlive(true);

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.isPlaying)
				{
					return true;
				}
			}
			return false;
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren && !(gameObject is null) ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		internal MinMaxCurve m_startFrame;
		internal int m_tilesX = 1;
		internal int m_tilesY = 1;

		public struct TextureSheetAnimationModule
		{
			readonly ParticleSystem m_ps;

			internal TextureSheetAnimationModule(ParticleSystem ps)
			{
				m_ps = ps;
			}

			public MinMaxCurve startFrame
			{
				get { return m_ps.m_startFrame; }
				set { m_ps.m_startFrame = value; }
			}

			public int numTilesX
			{
				get { return m_ps.m_tilesX; }
				set { m_ps.m_tilesX = value; }
			}

			public int numTilesY
			{
				get { return m_ps.m_tilesY; }
				set { m_ps.m_tilesY = value; }
			}
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
