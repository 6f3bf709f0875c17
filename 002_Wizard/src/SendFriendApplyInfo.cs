/// <summary>
/// Extends HeaderData with a detail payload; Initizalize swaps in a fresh detail whose apply list
/// is empty.
/// </summary>
public class SendFriendApplyInfo : HeaderData
{
    public SendFriendApplyInfoDetail data;

    public void Initizalize()
    {
        data = new SendFriendApplyInfoDetail();
    }
}
