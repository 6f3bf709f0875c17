using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
	/// <summary>
	/// The player leader's emotes: a ring of icon buttons around the leader, one per emote the
	/// player may send, and how many emotes have been sent in the current stretch.
	/// </summary>
	public class PlayerEmotion : EmotionBase, IPlayerEmotion
	{
		/// <summary>Emotes sent before the limit alert shows instead.</summary>
		public const int PLAY_COUNT_MAX = 3;
		/// <summary>Seconds an emote sent by the player holds its line.</summary>
		public const float PLAY_TIME = 1.5f;
		private const float ICON_RADIUS = 120f;

		/// <summary>The emotes on the buttons, in ring order.</summary>
		public static readonly ClassCharaPrm.EmotionType[] ICON_EMOTIONS = new[]
		{
			ClassCharaPrm.EmotionType.SELECT,
			ClassCharaPrm.EmotionType.LEADER_SELECT,
			ClassCharaPrm.EmotionType.PROVOCATION,
		};

		private readonly Dictionary<GameObject, ClassCharaPrm.EmotionType> _icons = new Dictionary<GameObject, ClassCharaPrm.EmotionType>();
		private GameObject _focusedIcon;
		private bool _isShowButtons;

		public PlayerEmotion(IClassBattleCardView classCardView, Func<Dictionary<ClassCharaPrm.EmotionType, global::Emotion>> getEmotionData)
			: base(classCardView, getEmotionData)
		{
		}

		public int PlayCount { get; private set; }

		public IEnumerable<GameObject> IconObjects { get { return _icons.Count == 0 ? null : _icons.Keys.ToList(); } }

		/// <summary>Makes the icon buttons around the leader, hidden.</summary>
		public VfxBase LoadResource()
		{
			return InstantVfx.Create(() =>
			{
				if (_icons.Count > 0 || _classCardView == null || _classCardView.GameObject == null)
				{
					return;
				}
				for (int i = 0; i < ICON_EMOTIONS.Length; i++)
				{
					var icon = new GameObject("EmotionIcon_" + ICON_EMOTIONS[i]);
					icon.transform.parent = _classCardView.GameObject.transform;
					float angle = Mathf.PI * (i + 1) / (ICON_EMOTIONS.Length + 1);
					icon.transform.localPosition = new Vector3(-Mathf.Cos(angle) * ICON_RADIUS, Mathf.Sin(angle) * ICON_RADIUS, 0f);
					icon.AddComponent<BoxCollider>();
					icon.SetActive(false);
					_icons.Add(icon, ICON_EMOTIONS[i]);
				}
			});
		}

		public VfxBase ShowButtons()
		{
			return InstantVfx.Create(() =>
			{
				_isShowButtons = true;
				foreach (var icon in _icons.Keys)
				{
					icon.SetActive(true);
				}
			});
		}

		public VfxBase HideButtons(GameObject selectedIconObject)
		{
			return SequentialVfxPlayer.Create(
				InstantVfx.Create(() =>
				{
					foreach (var icon in _icons.Keys.Where(i => i != selectedIconObject))
					{
						icon.SetActive(false);
					}
				}),
				WaitVfx.Create(0.2f),
				HideButtons());
		}

		public VfxBase HideButtons()
		{
			return InstantVfx.Create(() =>
			{
				_isShowButtons = false;
				UnfocusAllIcons();
				foreach (var icon in _icons.Keys)
				{
					icon.SetActive(false);
				}
			});
		}

		/// <summary>The buttons stop opening (the press ended before they showed).</summary>
		public void CancelShowButtons()
		{
			_isShowButtons = false;
		}

		public void FocusIcon(GameObject iconObject)
		{
			_focusedIcon = iconObject != null && _icons.ContainsKey(iconObject) ? iconObject : null;
		}

		public void UnfocusAllIcons()
		{
			_focusedIcon = null;
		}

		public string GetVoiceTextFromIconObject(GameObject iconObject)
		{
			ClassCharaPrm.EmotionType emotionType;
			if (iconObject == null || !_icons.TryGetValue(iconObject, out emotionType))
			{
				return string.Empty;
			}
			var emotion = GetEmotionData(emotionType);
			return emotion == null ? string.Empty : emotion.text;
		}

		/// <summary>Sends the icon's emote, unless the emotes allowed have been used up.</summary>
		public VfxBase PlayEmotionFromIconObject(GameObject iconObject)
		{
			ClassCharaPrm.EmotionType emotionType;
			if (iconObject == null || !_icons.TryGetValue(iconObject, out emotionType))
			{
				return NullVfx.GetInstance();
			}
			if (PlayCount >= PLAY_COUNT_MAX)
			{
				return InstantVfx.Create(() => BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.ShowAlert(PanelMgr.BattleAlertType.EmoteLimit));
			}
			AddPlayCount();
			return PlayEmotion(emotionType, PLAY_TIME);
		}

		public void AddPlayCount()
		{
			PlayCount++;
		}

		public void ResetPlayCount()
		{
			PlayCount = 0;
		}
	}
}
