// Stand-in for the Unity engine's animation and particle types. Nothing moves on screen; the
// animator and particle systems keep their state. AnimationCurve evaluates its keys for real.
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


		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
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

	/// <summary>The legacy animation player (nothing here plays; the code only holds and finds it).</summary>
	public class Animation : Behaviour
	{
	}

	public struct AnimatorStateInfo
	{
		internal string m_name;

		/// <summary>Each state lasts one second here.</summary>
		public float length => 1f;

		public bool IsName(string name) => m_name == name;
	}

	/// <summary>The state-machine animator: a trigger moves it to the state of that name; parameters are kept.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		string m_state = "";

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) => m_bools[name] = value;

		public void SetTrigger(string name) => m_state = name;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state };
	}

	/// <summary>A particle system that draws nothing: Emit and Clear keep its particles; Play and Stop have nothing to run.</summary>
	public class ParticleSystem : Component
	{
		readonly List<Particle> m_particles = new List<Particle>();

		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;

		/// <summary>The playback position in seconds (kept as state).</summary>
		public float time { get; set; }

		public void Play()
		{
		}

		public void Play(bool withChildren)
		{
		}

		public void Stop()
		{
		}

		public void Clear()
		{
			m_particles.Clear();
		}

		public void Emit(Particle particle)
		{
			m_particles.Add(particle);
		}

		public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public Vector3 axisOfRotation { get; set; }
			public float angularVelocity { get; set; }
			public float rotation { get; set; }
			public float startSize { get; set; }
			public Color32 startColor { get; set; }
			public float startLifetime { get; set; }
			public float lifetime { get; set; }
			public uint randomSeed { get; set; }
		}

		public struct MinMaxCurve
		{
			internal float m_constant;

			public MinMaxCurve(float constant)
			{
				m_constant = constant;
			}
		}

		internal MinMaxCurve m_startFrame;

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
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
