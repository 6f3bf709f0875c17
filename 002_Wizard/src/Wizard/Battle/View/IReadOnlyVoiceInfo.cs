/*
 * Exposes a card's voice data read-only; each query returns a voice paired with a wait time for
 * play, summon, evolve, attack, destroy or skill events.
 */
namespace Wizard.Battle.View
{
    public interface IReadOnlyVoiceInfo
    {
        /// <summary>
        /// The player pair and fixed-use flag are passed in, so the chosen voice can depend on the
        /// board and on whether the fixed use cost was paid.
        /// </summary>
        VoiceAndWaitTime GetPlayVoice(BattlePlayerReadOnlyInfoPair playerPair, bool isExecutedFixedUseCost);
        VoiceAndWaitTime GetSummonTokenVoice();
        VoiceAndWaitTime GetEvoVoice();
        VoiceAndWaitTime GetAtkVoice(bool isEvolution);
        VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedWhiteRitual);
        VoiceAndWaitTime GetSkillVoice(bool isEvolution);

        // SE識別子
        string VoiceId { get; }

        // ID.16056 Summonの時の音声再生状態かどうか
        bool HasSummonTokenVoice { get; }
    }
}
