/*
 * Holds the AI's per-card settings in a dictionary keyed by card ID. Callers clear it, then
 * register each asset once through RegisterCardData, optionally merging a second asset into the
 * same AICardData. Cards are then looked up with SearchCardData, which returns null for IDs that
 * were never registered.
 */
using System.Collections.Generic;
using Cute;

namespace Wizard
{
    // aiデータで各カードの個人設定に指定したのを格納するクラス
    // AI作る上でカードの種類を追加で記憶しなくてはならないので、AIのデッキデータを初期化後、必要なカードの分だけ、AICardIDRepository から RegisterCardData で情報を登録していくようにする
    // ［使用時］呼び出しやすいように、[1]から[999]まで、必要なカードを登録し終った状態にしておくと良いかも。

    /// <summary>
    /// AIのデッキデータ
    /// </summary>
    public class AIDeckData
    {
        /// <summary>
        /// Keyed by AICardDataAsset.CardID, with one entry per ID; the first registration for an ID
        /// wins.
        /// </summary>
        private Dictionary<int, AICardData> cardDic;

        public AIDeckData()
        {
            cardDic = new Dictionary<int, AICardData>();
        }

        // 初期化
        public void Clear()
        {
            cardDic.Clear();
        }

        // プロパティ
        // ディクショナリ
        public Dictionary<int, AICardData> CardDic {
            get {
                return cardDic;
            }
        }
        
        // AIデータをデータベースに登録する
        // アセット：ベースとなるアセットです。
        // 返り値：既に参照しているAICardIDの場合は、falseを返す。
        public bool RegisterCardData(AICardDataAsset asset, AICardDataAsset allyCommonAsset = null) {

            // 既に同じAICard_IDの構造体でデータが作られている
            if( cardDic.ContainsKey( asset.CardID )){
                // Duplicate IDs are rejected rather than overwritten, so the later asset and any
                // merge asset passed with it are ignored.
                return false;
            }

            AICardData card = new AICardData(asset);
            if( allyCommonAsset != null ){
                card.MergeCardDataAsset( allyCommonAsset );
            }

            cardDic.Add( asset.CardID, card );

            return true;
        }
        
        // card_id を元にAIDataAssetをCardDicから拾ってきて中身に反映させる。
        public AICardData SearchCardData( int card_id ) {
            if (!cardDic.ContainsKey(card_id)) {
                return null;
            }
            return cardDic[card_id];
        }
    }

}
