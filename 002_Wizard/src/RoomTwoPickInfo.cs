/*
 * Holds a room two-pick draft: candidate class ids, candidate card data and the player's chosen
 * deck. Only deckData is created in the constructor, with an empty card-id array; the candidate
 * fields stay null until assigned.
 */
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// ルーム二人ピック情報
/// </summary>
public class RoomTwoPickInfo
{
    /// <summary>候補となるクラスのIDリスト</summary>
    public int[]            candidateClassIds;

    /// <summary>候補となるカードリストデータ</summary>
    public CandidateCardInfo candidateCardInfo;

    /// <summary>本人が選んだデッキデータ</summary>
    public Deck             deckData;


    /// <summary>コンストラクタ</summary>
    public RoomTwoPickInfo()
    {
        // あとで入れるので、受け取る値だけ初期化しておく
        deckData        = new Deck();        
        deckData.cardIds=new int[0];
    }
}
