/// <summary>
/// Extends HeaderData with a detail payload; Initizalize swaps in a fresh detail whose apply list
/// is empty.
/// </summary>
public class ReceiveFriendApplyInfo : HeaderData
{
    public ReceiveFriendApplyInfoDetail data;
    
    public void Initizalize()
    {
        data = new ReceiveFriendApplyInfoDetail();
    }
}
