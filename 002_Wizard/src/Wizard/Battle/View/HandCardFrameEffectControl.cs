/*
 * Turns a hand card's frame particle effect on and off and tints it by effect type, taking the
 * color and playback speed from a table. When no type is passed, the current type comes from a
 * callback supplied at construction. A static helper parses a comma-separated list of effect type
 * names.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View
{
public class HandCardFrameEffectControl
{
	private const float FRAME_PLAYBACK_SPEED_NORMAL = 0.5f;
	private const float FRAME_PLAYBACK_SPEED_ADDED_EFFECT = 1.0f;

	private struct FrameEffectData 
	{
		public Color _col;
		public float _speed;

		public FrameEffectData( Color col, float speed ) 
		{
			_col = col;
			_speed = speed;
		}
    }

    /// <summary>
    /// The table is indexed by the HandCardFrameEffectType ordinal, so entries 0 to 3 must follow
    /// the enum order, and only those four types get a color and speed.
    /// </summary>
    private static readonly FrameEffectData[] FRAME_EFFECT_DATA = new FrameEffectData[4]
    {
        new FrameEffectData(Global.FRAME_COLOR_CAN_ACT, 0.5f),
        new FrameEffectData(Global.FRAME_COLOR_SKILL_YELLOW, 1.0f),
        new FrameEffectData(Global.FRAME_COLOR_SKILL_PURPLE, 1.0f),
        new FrameEffectData(Global.FRAME_COLOR_SELECTABLE, 0.5f),
    };

	private Func<HandCardFrameEffectType> _funcGetFrameEffectType;

	public HandCardFrameEffectControl( Func<HandCardFrameEffectType> func )
	{
		_funcGetFrameEffectType = func;
    }

	public void Show( GameObject root, HandCardFrameEffectType type = HandCardFrameEffectType.NULL )
	{
        root.SetActive(true);

        if ( type == HandCardFrameEffectType.NULL )
        {
            // The NULL default means the type is taken from the callback instead.
            type = _funcGetFrameEffectType();
        }

        _InitParticle(root, type);
    }

    public void Hide( GameObject root )
	{
        root.SetActive(false);
	}

    private void _InitParticle( GameObject root, HandCardFrameEffectType type )
    {
        // Types outside the table leave the particles as they were, although the root has already
        // been activated by Show.
        if (type < 0 || FRAME_EFFECT_DATA.Length <= (int)type) return;

        var col = FRAME_EFFECT_DATA[(int)type]._col;
        var speed = FRAME_EFFECT_DATA[(int)type]._speed;
        MotionUtils.ChangeParticleSystemColor(root, col, (particleSystem) =>
        {
            particleSystem.playbackSpeed = speed;
        });
    }

	public static HandCardFrameEffectType[] ToStrFrameEffect( string str )
	{
		if ( string.IsNullOrEmpty(str) )
		{
			return new HandCardFrameEffectType[]{};

        }

		string[] strArray = str.Split( ',' );
		var result = new HandCardFrameEffectType[strArray.Length];
		for ( int i = 0, iMax = strArray.Length; i < iMax; i++ ) 
		{
			// Each comma-separated item is trimmed and parsed with NONE as the fallback, so "a, b"
			// yields two entries; null or empty input gives an empty array.
			result[i] = SkillFilterCreator.ParseEnum( strArray[i].Trim(), HandCardFrameEffectType.NONE );
        }

		return result;
    }
}
}
