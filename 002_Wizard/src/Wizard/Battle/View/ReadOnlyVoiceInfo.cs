/*
 * Picks the voice line to play for a card event. The null version returns _nullVoice for
 * everything. ReadOnlyVoiceInfo loads VoiceDictionaries for one card ID. Each getter tries a more
 * specific voice first and falls back to the normal one when the specific voice string is empty.
 */
using System.Linq;
using Wizard.Battle.View;

namespace Wizard.Battle.View
{
	public class NullReadOnlyVoiceInfo : IReadOnlyVoiceInfo
	{
		public NullReadOnlyVoiceInfo() {
		}

		public VoiceAndWaitTime GetPlayVoice(BattlePlayerReadOnlyInfoPair playerPair, bool isExecutedFixedUseCost) {
			// Each getter here returns the shared empty voice, and the properties report no token
			// voice and an empty ID.
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetSummonTokenVoice() {
			return VoiceAndWaitTime._nullVoice;
		}
		
		public VoiceAndWaitTime GetEvoVoice() {
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetAtkVoice(bool isEvolution) {
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedWhiteRitual) {
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetSkillVoice(bool isEvolution) {
			return VoiceAndWaitTime._nullVoice;
		}

		public bool HasSummonTokenVoice {
			get { return false; }
		}

		public string VoiceId {
			get { return string.Empty; }
		}
	}

	public class ReadOnlyVoiceInfo : IReadOnlyVoiceInfo
	{
		private VoiceDictionaries _voiceDictionaries;

		public ReadOnlyVoiceInfo(int cardID) {
			// The dictionaries are built once per card ID and reused by every getter.
			_voiceDictionaries = new VoiceDictionaries(cardID);
		}

		public VoiceAndWaitTime GetPlayVoice(BattlePlayerReadOnlyInfoPair playerPair, bool isExecutedFixedUseCost) {
			// The enhance voice wins outright when the card has one and the fixed use cost was
			// paid.
			if (_voiceDictionaries.playVoices.HasFixedUseCost && isExecutedFixedUseCost) {
				return _voiceDictionaries.playVoices.GetEnhanceVoice();
			}
			if (_voiceDictionaries.playVoices.ComvoList.Count != 0) {
				// Collects the base card IDs of the opponent's in-play cards to match against the
				// card's listed IDs.
				var enemyInplayCardIDList = playerPair.ReadOnlyOpponent.SkillInfoInPlayCards
					.Select(c => c.BaseParameter.BaseCardId);
				var commonCardIDList = _voiceDictionaries.playVoices.ComvoList
					.Where(c => enemyInplayCardIDList.Any(o => (c == o)));
				if (commonCardIDList.Count() != 0) {
					// Picks a random match. For ComvoList {10, 20} and opponent IDs {20, 30}, only
					// 20 matches. An ID listed twice in ComvoList appears twice and is picked
					// twice as often.
					var randomCommonCardId = commonCardIDList.ToArray()[new System.Random().Next(0, commonCardIDList.Count())];
					var voice = _voiceDictionaries.playVoices.GetConvVoice(randomCommonCardId);
					// If the chosen ID has an empty voice, falls through to the normal play voice
					// instead of trying another match.
					if (!string.IsNullOrEmpty(voice.Voice)) {
						return voice;
					}
				}
			}
			return _voiceDictionaries.playVoices.GetNormalVoice();
		}

		public VoiceAndWaitTime GetSummonTokenVoice() {
			return _voiceDictionaries.playVoices.GetSummonTokenVoice();
		}
		
		public VoiceAndWaitTime GetEvoVoice() {
			return _voiceDictionaries.evoVoices.GetNormalVoice();
		}

		public VoiceAndWaitTime GetAtkVoice(bool isEvolution) {
			if (isEvolution && !string.IsNullOrEmpty(_voiceDictionaries.evoAtkVoices.GetNormalVoice().Voice)) {
				return _voiceDictionaries.evoAtkVoices.GetNormalVoice();
			}
			return _voiceDictionaries.atkVoices.GetNormalVoice();
		}

		public VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedWhiteRitual) {
			// For an evolved card the order is evolved rite voice, plain rite voice (both only
			// after the rite), evolved normal voice, then plain normal voice.
			if (isEvolution) {
				if (isExecutedWhiteRitual && !string.IsNullOrEmpty(_voiceDictionaries.evoDestroyVoices.GetEarthRiteVoice().Voice)) {
					return _voiceDictionaries.evoDestroyVoices.GetEarthRiteVoice();
				}
				if (isExecutedWhiteRitual && !string.IsNullOrEmpty(_voiceDictionaries.destroyVoices.GetEarthRiteVoice().Voice)) {
					return _voiceDictionaries.destroyVoices.GetEarthRiteVoice();
				}
				if (!string.IsNullOrEmpty(_voiceDictionaries.evoDestroyVoices.GetNormalVoice().Voice)) {
					return _voiceDictionaries.evoDestroyVoices.GetNormalVoice();
				}
				return _voiceDictionaries.destroyVoices.GetNormalVoice();
			}
			// An unevolved card uses the rite voice after the rite when one exists, else the
			// normal destroy voice.
			if (isExecutedWhiteRitual && !string.IsNullOrEmpty(_voiceDictionaries.destroyVoices.GetEarthRiteVoice().Voice)) {
				return _voiceDictionaries.destroyVoices.GetEarthRiteVoice();
			}
			return _voiceDictionaries.destroyVoices.GetNormalVoice();
		}

		public VoiceAndWaitTime GetSkillVoice(bool isEvolution) {
			if (isEvolution && !string.IsNullOrEmpty(_voiceDictionaries.evoSkillVoices.GetNormalVoice().Voice)) {
				return _voiceDictionaries.evoSkillVoices.GetNormalVoice();
			}
			return _voiceDictionaries.skillVoices.GetNormalVoice();
		}

		public bool HasSummonTokenVoice {
			// Guards against missing play voices by reporting no token voice.
			get { return _voiceDictionaries.playVoices != null ? _voiceDictionaries.playVoices.HasSummonTokenVoice : false; }
		}

		public string VoiceId {
			get { return _voiceDictionaries.VoiceId; }
		}
	}
}
