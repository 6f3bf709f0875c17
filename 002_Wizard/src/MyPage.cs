/// <summary>
/// Extends HeaderData and carries a MyPageDetail payload in data, which stays null until assigned.
/// </summary>
public class MyPage : HeaderData
{
    public MyPageDetail data;
}
