/// <summary>
/// Extends HeaderData with a detail payload; Initizalize replaces data with a new detail whose user
/// is null.
/// </summary>
public class SearchUserInfo : HeaderData
{
    public SearchUserInfoDetail data;

    public void Initizalize()
    {
        data = new SearchUserInfoDetail();
    }
}
