/*
 * Builds the Deck that a room two-pick player brings into battle. The constructor gives
 * receiveDeck an empty card-id array, so readers see zero cards rather than null before any values
 * arrive. Card ids, skin id and class id are then filled in separately. They come either from
 * server values, through the ReceiveBack and SetSelfClassId methods, or from the user info held by
 * GameMgr, through the SelfInfo methods. Each setter overwrites only its own field, so the three
 * can be set in any order.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// ルーム二人ピック情報
/// </summary>
public class RoomTwoPickBeforeBattleInfo
{
    /// <summary>コンストラクタ</summary>
    public RoomTwoPickBeforeBattleInfo()
    {
        // あとで入れるので、受け取る値だけ初期化しておく
        receiveDeck         = new Deck();
        receiveDeck.cardIds =new int[0];
    }

    /// <summary>draft新規クラス　外部からアクセス禁止</summary>
    public Deck receiveDeck { get; private set; }
    
    /// <summary>
    /// server側からカードのidリストがもらえた場合、受け取るメソッド
    /// </summary>
    /// <param name="list">カードのidList</param>
    public void ReceiveBackDraftCardIdList(List<int> list)
    {
        // Copies the list into a new array, so later changes to the caller's list do not reach the
        // deck; a null list throws.
        receiveDeck.cardIds = list.ToArray();
    }

    /// <summary>
    /// server側からキャラidがもらえた場合、受け取るメソッド
    /// </summary>
    /// <param name="id">キャラのid</param>
    public void ReceiveBackDraftCharaId(int id)
    {
        receiveDeck.SkinId = id;
    }

    /// <summary>自分のclasId代入</summary>
    public void SetClassId(int classId)
    {
        receiveDeck.classId = classId;
    }

    /// <summary>自分のclasIdを代入</summary>
    public void SelfInfoClasIdCopyTwoPickDraftData()
    {
        // Takes the class id from the network user info rather than from a server draft value.
        SetClassId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfClassId());
    }
    
    /// <summary>servarからもらったクラスIDを代入する</summary>
    /// <param name="classId">servarからもらったクラスID</param>
    public void SetSelfClassIdTwoPickDraftData(int classId)
    {
        SetClassId(classId);
    }

    /// <summary>自分のデッキ情報代入</summary>
    public void SelfInfoDeckCopyTwoPickDraftData()
    {
        List<CardDataModel> models       = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck();
        List<int>           cardIdList   = new List<int>(models.Count);
        // Keeps the deck's card order; presetting capacity to the model count avoids regrowth.
        foreach (CardDataModel model in models)
            cardIdList.Add(model.CardId);
        // cardIdを渡す
        ReceiveBackDraftCardIdList(cardIdList);

        // charaId
        ReceiveBackDraftCharaId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfCharaId());
    }
}
