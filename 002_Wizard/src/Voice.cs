/*
 * Parses a card's voice strings into lookup tables. VoiceDictionaries fetches the card's
 * parameters from Wizard.CardMaster and hands each voice field to
 * VoiceDictionary.SettingVoiceData, which splits on "//" into a normal and an evolved part and
 * builds one VoiceDictionary per part. Each VoiceDictionary splits its part on commas, turns every
 * entry into a VoiceAndWaitTime, and sorts out combo, enhance, earth rite, summon token and normal
 * entries by substring tags. Once all dictionaries exist, the constructor derives VoiceId from the
 * first entry it finds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class VoiceDictionaries
{
	private const string UNDER_BAR = "_";

	public VoiceDictionary playVoices;
	public VoiceDictionary evoVoices;
	public VoiceDictionary atkVoices;
	public VoiceDictionary evoAtkVoices;
	public VoiceDictionary destroyVoices;
	public VoiceDictionary evoDestroyVoices;
	public VoiceDictionary skillVoices;
	public VoiceDictionary evoSkillVoices;

	public string VoiceId { get; private set; }

	public VoiceDictionaries( int cardId )
	{
		var cardParameter = Wizard.CardMaster.GetInstance().GetCardParameterFromId(cardId);

		// When the card is not found every dictionary stays null; GetVoiceIDBeforeUnderBar treats
		// null as absent, so VoiceId ends up empty.
		if (cardParameter != null)
		{
			// Null fields become string.Empty because SettingVoiceData calls Split on its
			// argument. Play and evolve voices use the single-output overload, so any text after
			// "//" in them is dropped.
			VoiceDictionary.SettingVoiceData( ref playVoices,   cardParameter.PlayVoice    != null ? cardParameter.PlayVoice    : string.Empty );
			VoiceDictionary.SettingVoiceData( ref evoVoices,    cardParameter.EvoVoice     != null ? cardParameter.EvoVoice     : string.Empty );
			VoiceDictionary.SettingVoiceData( ref atkVoices, ref evoAtkVoices,        cardParameter.AtkVoice     != null ? cardParameter.AtkVoice     : string.Empty );
			VoiceDictionary.SettingVoiceData( ref destroyVoices, ref evoDestroyVoices,    cardParameter.DestroyVoice != null ? cardParameter.DestroyVoice : string.Empty );
			VoiceDictionary.SettingVoiceData( ref skillVoices, ref evoSkillVoices,      cardParameter.SkillVoice   != null ? cardParameter.SkillVoice   : string.Empty );
		}

		// Must run after all dictionaries are built, because GetVoiceId reads them.
		VoiceId = GetVoiceId();
	}

	/// <summary>
	/// ボイスデータの探索(ID記載があるまで続ける)
	/// </summary>
	private bool GetVoiceIDBeforeUnderBar( VoiceDictionary dic, ref string retVoiceID )
	{
		// Only the first entry of the dictionary is examined; if that entry is empty the
		// dictionary counts as having no ID even when later entries exist.
		if( null == dic )
		{
			return false;
		}
		string[] allVoiceList = dic.GetAllVoiceList();
		
		if( 0 >= allVoiceList.Length )
		{
			return false;
		}
		
		if( string.IsNullOrEmpty(allVoiceList[0]) )
		{
			return false;
		}
		
		// Keeps the text before the first underscore, e.g. "abc_1_2" gives "abc"; an entry with no
		// underscore is returned whole.
		retVoiceID = allVoiceList[0].Split( new string[]{ UNDER_BAR }, System.StringSplitOptions.None )[0];
		return true;
	}

	/// <summary>
	/// 現在、音声設定を持っているカードに対して、IDを返す
	/// 上から検索して発見次第、返す
	/// </summary>
	private string GetVoiceId()
	{
		// Dictionaries are tried in a fixed order (play, evolve, attack, evolved attack, destroy,
		// evolved destroy, skill, evolved skill) and the first that yields an ID wins; if none
		// does, the result stays empty.
		string retVoiceID = string.Empty;
		if( true == GetVoiceIDBeforeUnderBar( playVoices, ref retVoiceID ) ) { return retVoiceID; }
		if( true == GetVoiceIDBeforeUnderBar( evoVoices, ref retVoiceID ) ) { return retVoiceID; }
		if( true == GetVoiceIDBeforeUnderBar( atkVoices, ref retVoiceID ) ) { return retVoiceID; }
		if( true == GetVoiceIDBeforeUnderBar( evoAtkVoices, ref retVoiceID ) ) { return retVoiceID; }
		if( true == GetVoiceIDBeforeUnderBar( destroyVoices, ref retVoiceID ) ) { return retVoiceID; }
		if( true == GetVoiceIDBeforeUnderBar( evoDestroyVoices, ref retVoiceID ) ) { return retVoiceID; }
		if( true == GetVoiceIDBeforeUnderBar( skillVoices, ref retVoiceID ) ) { return retVoiceID; }
		if( true == GetVoiceIDBeforeUnderBar( evoSkillVoices, ref retVoiceID ) ) { return retVoiceID; }
		
		return retVoiceID;
	}
}

public class VoiceDictionary
{
	/// <summary>
	/// Tags are matched with Contains, so a tag anywhere in an entry classifies it, and one entry
	/// can match several tags.
	/// </summary>
	private const string COMVO_VOICE_CHECK = "_7_";
    private const string ENHANCE_VOICE_CHECK = "_enh";
    private const string EARTH_RITE_VOICE_CHECK = "_ear";
    private const string SUMMON_TOKEN_VOICE = "_11";

    /// <summary>
    /// Card IDs taken from combo entries, in entry order, with duplicates kept.
    /// </summary>
    public List<int> ComvoList { get; private set; }

    /// <summary>
    /// _parsedVoice and _allVoiceID are parallel: index i of each comes from the i-th
    /// comma-separated entry. Both start as empty arrays so accessors never see null when the input
    /// is empty.
    /// </summary>
    private VoiceAndWaitTime[] _parsedVoice;
    private string[] _allVoiceID;
    /// <summary>
    /// Each of these four holds the first entry of its kind and stays null when none matched; the
    /// getters and Has properties test for that null.
    /// </summary>
    private VoiceAndWaitTime _normalVoice;
    private VoiceAndWaitTime _fixedUseCostVoice;
    private VoiceAndWaitTime _earthRiteVoice;
    private VoiceAndWaitTime _summonTokenVoice;

    public bool HasFixedUseCost { get { return null != _fixedUseCostVoice; } }
    public bool HasEarthRite { get { return null != _earthRiteVoice; } }
    public bool HasSummonTokenVoice { get { return null != _summonTokenVoice; } }

    public VoiceDictionary(string voice)
    {
        ComvoList = new List<int>();
        _parsedVoice = new VoiceAndWaitTime[0];
        _allVoiceID = new string[0];

        Initialize(voice);
    }

	#region Initialize

    /// <summary>
    /// ボイス名抽出＆コンボ対応ボイスのカードID抽出
    /// </summary>
    private void Initialize(string voiceStr)
    {
        // Null or empty input keeps the empty arrays and null slots set by the constructor.
        if (string.IsNullOrEmpty(voiceStr))
        {
            return;
        }

        var voiceNameArray = voiceStr.Split(new[] { "," }, System.StringSplitOptions.None);
		_parsedVoice = new VoiceAndWaitTime[(voiceNameArray.Count())]; // 長さに、元データと同じnullを含む
		_allVoiceID  = new string[(voiceNameArray.Count())]; // 長さに、元データと同じnullを含む

        var voiceName = string.Empty;
		for (int i = 0, count = voiceNameArray.Length; i < count; i++)
        {
			voiceName = voiceNameArray[i];
			
            // ※ボイスの再生カウントと発声のカウントはずれている
		    // データエラー(noneは入れていない)を防ぐために全ボイスデータリストは抽出(非通常ボイスも作る)
			_parsedVoice[i] = ExtractionVoice(voiceName);
			_allVoiceID[i] = _parsedVoice[i].Voice;
			
			// コンボボイスならカードID抽出
			if (IsConvVoice(voiceName))
            {
                // The card ID is the third underscore-separated piece of the raw entry, e.g.
                // "abc_7_100" adds 100; this throws when the entry has fewer than three pieces or
                // the third is not an integer.
                ComvoList.Add(int.Parse(voiceName.Split(new[] { "_" }, System.StringSplitOptions.None)[2]));
            }

            // 通常ボイスならボイス抽出
            if (_normalVoice == null && IsNormalVoice(voiceName))
            {
                _normalVoice = _parsedVoice[i];
            }

            // 強化ボイスなら抽出
            if (_fixedUseCostVoice == null && IsFixedUseCostVoice(voiceName))
            {
                _fixedUseCostVoice = _parsedVoice[i];
            }

            // 大地の祭壇ボイスなら抽出
            if (_earthRiteVoice == null && IsEarthRiteVoice(voiceName))
            {
                _earthRiteVoice = _parsedVoice[i];
            }

            // 召喚トークンボイスなら抽出
            if (_summonTokenVoice == null && IsSummonTokenVoice(voiceName))
            {
                _summonTokenVoice = _parsedVoice[i];
            }
        }
    }

    /// <param name="voice">
    /// <para>変身前ボイスとスペルブースト時ボイスが「//」区切りで格納された文字列</para>
    /// </param>
    public static void SettingVoiceData( ref VoiceDictionary normal, ref VoiceDictionary evolution, string voice )
	{
		// Examples: "a,b//c" gives normal "a,b" and evolution "c"; "a" gives normal "a" and an
		// empty evolution; "" gives two empty dictionaries. Parts after the second are ignored,
		// and both outputs always receive new instances.
		List<string> dataSepalate = voice.Split( new string[]{ "//" }, System.StringSplitOptions.None ).ToList();
		
		if( 1 < dataSepalate.Count )
		{
			normal    = new VoiceDictionary(dataSepalate[0]);
			evolution = new VoiceDictionary(dataSepalate[1]);
		}
		else if( 1 == dataSepalate.Count && string.Empty != dataSepalate[0] )
		{
			normal    = new VoiceDictionary(dataSepalate[0]);
			evolution = new VoiceDictionary(string.Empty);
		}
		else
		{
			normal    = new VoiceDictionary(string.Empty);
			evolution = new VoiceDictionary(string.Empty);
		}
	}
	
	public static void SettingVoiceData( ref VoiceDictionary normal, string voice )
	{
		// Only the part before the first "//" is used; the output is always replaced with a new
		// dictionary, an empty one when that part is empty.
		List<string> dataSepalate = voice.Split( new string[]{ "//" }, System.StringSplitOptions.None ).ToList();
		
		if( 1 <= dataSepalate.Count && string.Empty != dataSepalate[0] )
		{
			normal = new VoiceDictionary(dataSepalate[0]);
		}
		else
		{
			normal = new VoiceDictionary(string.Empty);
		}
	}

	#endregion

	#region VoiceAccessor

    public string[] GetAllVoiceList()
    {
        // Returns the internal array itself, one element per comma-separated entry with any
        // wait-time suffix removed.
        return _allVoiceID;
    }

    /// <summary>
    /// ノーマルボイス取得
    /// </summary>
    public VoiceAndWaitTime GetNormalVoice()
    {
        // Falls back to the shared _nullVoice instance rather than null, so callers can read Voice
        // and WaitTime without a null check; the other getters below follow the same rule.
        return (_normalVoice != null) ? _normalVoice : VoiceAndWaitTime._nullVoice;
    }

	/// <summary>
	/// ノーマルボイスなのかを返す
	/// </summary>
	private bool IsNormalVoice(string voiceName)
	{
		return !IsConvVoice(voiceName) && !IsFixedUseCostVoice(voiceName) && !IsEarthRiteVoice(voiceName) && !IsSummonTokenVoice(voiceName);
	}

    /// <summary>
    /// コンボボイス取得
    /// </summary>
    public VoiceAndWaitTime GetConvVoice(int cardId)
    {
        string cardIdStr = cardId.ToString();
        // Scans every parsed entry, not only combo ones, and returns the first whose voice text
        // contains the decimal card ID anywhere, e.g. ID 100 matches "abc_7_100".
        for (int i = 0, count = _parsedVoice.Length; i < count; i++)
        {
            if (IsConvMatch(_parsedVoice[i].Voice, cardIdStr))
            {
                return _parsedVoice[i];
            }
        }
        return VoiceAndWaitTime._nullVoice;
    }

    /// <summary>
    /// コンボボイスなのかを返す
    /// </summary>
    private bool IsConvVoice(string voiceName)
    {
        return voiceName.Contains(COMVO_VOICE_CHECK);
    }

    private bool IsConvMatch(string voiceName, string cardIDStr)
    {
        return voiceName.Contains(cardIDStr);
    }

    /// <summary>
    /// 強化ボイス取得
    /// </summary>
    public VoiceAndWaitTime GetEnhanceVoice()
	{
		return (_fixedUseCostVoice != null) ? _fixedUseCostVoice : VoiceAndWaitTime._nullVoice;
	}

	/// <summary>
	/// 強化ボイスなのかを返す
	/// </summary>
	private bool IsFixedUseCostVoice(string voiceName)
	{
		return voiceName.Contains(ENHANCE_VOICE_CHECK);
	}

	/// <summary>
	/// 大地の祭壇ボイス取得
	/// </summary>
	public VoiceAndWaitTime GetEarthRiteVoice()
	{
		return (_earthRiteVoice != null) ? _earthRiteVoice : VoiceAndWaitTime._nullVoice;
	}

	/// <summary>
	/// 大地の祭壇ボイスなのかを返す
	/// </summary>
	private bool IsEarthRiteVoice(string voiceName)
	{
		return voiceName.Contains(EARTH_RITE_VOICE_CHECK);
	}

	/// <summary>
	/// 召喚トークンボイス取得
	/// </summary>
	public VoiceAndWaitTime GetSummonTokenVoice()
    {
        return (_summonTokenVoice != null) ? _summonTokenVoice : VoiceAndWaitTime._nullVoice;
    }

	/// <summary>
	/// 召喚トークンボイスなのかを返す
	/// </summary>
	private bool IsSummonTokenVoice(string voiceName)
	{
		return voiceName.Contains(SUMMON_TOKEN_VOICE);
	}

	#endregion

    /// <summary>
    /// [ボイスとウエイト、パースする]
    /// </summary>
    private VoiceAndWaitTime ExtractionVoice(string order)
    {
        string voice = order;
        float waitTime = 0f;

		// An entry like "abc_1{0.5}" splits at the brace into voice "abc_1" and wait 0.5; the wait
		// is parsed with the invariant culture, so a dot is always the decimal separator. Without
		// a brace the wait stays 0.
		if (voice.Contains("{"))
		{
            var list = voice.Split(new[] { "{" }, System.StringSplitOptions.None).ToList();

            waitTime = float.Parse(list[1].Replace("}", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
            voice = list[0];
		}
				
		return new VoiceAndWaitTime( voice, waitTime );
	}
}

public class VoiceAndWaitTime
{
    public VoiceAndWaitTime( string voice, float waitTime )
    {
        this.Voice = voice;
        this.WaitTime = waitTime;
    }

	/// <summary>
	/// Shared empty result with an empty voice and zero wait, returned by the VoiceDictionary
	/// getters when nothing matched.
	/// </summary>
	public static VoiceAndWaitTime _nullVoice = new VoiceAndWaitTime( string.Empty, 0f );

    public string Voice { get; private set; }
    public float WaitTime { get; private set; }
}
