// Stands in for the CRI ADX2 audio middleware's library-wide calls (CriAtom), its categories
// (CriAtomExCategory) and its bus analyzer (CriAtomExAsr). Nothing is heard: volumes, mutes and
// settings are kept as state, and the analyzer reads silence.
using System.Collections.Generic;

public static class CriAtom
{
	/// <summary>Whether the bus level meters are on.</summary>
	public static bool BusAnalyzer { get; private set; }

	/// <summary>The DSP bus setting last attached.</summary>
	public static string DspBusSetting { get; private set; }

	public static void AttachDspBusSetting(string settingName)
	{
		DspBusSetting = settingName;
	}

	/// <summary>Turns the level meters of the buses on or off.</summary>
	public static void SetBusAnalyzer(bool sw)
	{
		BusAnalyzer = sw;
	}

	/// <summary>The levels of a bus: all silent, since nothing is played out loud.</summary>
	public static CriAtomExAsr.BusAnalyzerInfo GetBusAnalyzerInfo(int bus)
	{
		return new CriAtomExAsr.BusAnalyzerInfo(8);
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		CriAtomExCategory.SetVolume(name, volume);
	}
}

public static class CriAtomExCategory
{
	private static readonly Dictionary<string, float> s_volumes = new Dictionary<string, float>();
	private static readonly HashSet<string> s_muted = new HashSet<string>();

	public static void SetVolume(string name, float volume)
	{
		s_volumes[name] = volume;
	}

	public static void Mute(string name, bool mute)
	{
		if (mute)
		{
			s_muted.Add(name);
		}
		else
		{
			s_muted.Remove(name);
		}
	}
}

public static class CriAtomExAsr
{
	public struct BusAnalyzerInfo
	{
		/// <summary>Channels the analyzer reports.</summary>
		public int numChannels;
		/// <summary>Peak level of each channel (0 = silence).</summary>
		public float[] peakLevels;
		/// <summary>RMS level of each channel (0 = silence).</summary>
		public float[] rmsLevels;

		internal BusAnalyzerInfo(int channels)
		{
			numChannels = channels;
			peakLevels = new float[channels];
			rmsLevels = new float[channels];
		}
	}
}
