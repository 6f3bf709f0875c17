/*
 * Keeps one static map from card ID to voice info for the whole process. The map can be filled in
 * bulk ahead of time or one entry at a time on first lookup, and one call empties it. An existing
 * entry is never replaced, so every request for an ID returns the same object until the map is
 * cleared.
 */
namespace Wizard.Battle.View {
    using System.Collections.Generic;

    /// <summary>
    /// Card voice info cache.
    /// </summary>
    public static class CardVoiceInfoCache {
        /// <summary>
        /// Only the starting capacity; the dictionary grows past 32 entries as needed.
        /// </summary>
        private const int CAP_VOICE_DIC = 32;
        private const int WARNING_SIZE = 64;

        /// <summary>
        /// The voice info dic.
        /// </summary>
        private static Dictionary<int, IReadOnlyVoiceInfo> _voiceInfoDic
            = new Dictionary<int, IReadOnlyVoiceInfo>(CAP_VOICE_DIC);

        /// <summary>
        /// カード音声情報キャッシュをクリアする
        /// </summary>
        public static void ClearCardVoiceInfo() {
            _voiceInfoDic.Clear();
        }

        /// <summary>
        /// 指定したカードＩＤリストからカード音声情報キャッシュを作成する
        /// </summary>
        /// <param name="cardID">Card ID.</param>
        public static void CacheCardVoiceInfo(IList<int> cardID) {
            // IDs that are already cached, including a repeat of an ID earlier in the same list,
            // are skipped by the ContainsKey check, so Add is never reached for an existing key.
            for (var i = 0; i < cardID.Count; i++) {
                // すでにあるものは処理しない
                if (_voiceInfoDic.ContainsKey(cardID[i])) {
                    continue;
                }

                _voiceInfoDic.Add(cardID[i], new ReadOnlyVoiceInfo(cardID[i]));
            }
        }

        /// <summary>
        /// 指定したカードＩＤのカード音声情報を取得する
        /// </summary>
        /// <returns>カード音声情報</returns>
        /// <param name="cardID">カードＩＤ</param>
        public static IReadOnlyVoiceInfo GetCardVoiceInfo(int cardID) {
            IReadOnlyVoiceInfo cardVoiceInfo = null;

            // On a hit the cached object is returned and nothing is built; on a miss the new
            // object is stored so the next call for the same ID hits.
            if (_voiceInfoDic.TryGetValue(cardID, out cardVoiceInfo)) {
                return cardVoiceInfo;
            }

            // 見つからない場合は、新規に作成して追加する
            cardVoiceInfo = new ReadOnlyVoiceInfo(cardID);

            // 新たに追加
            _voiceInfoDic.Add(cardID, cardVoiceInfo);

            return cardVoiceInfo;
        }
    }
}
