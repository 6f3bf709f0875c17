/// <summary>
/// Extends HeaderData and carries a ReadMailDetail payload in data, which stays null until
/// assigned.
/// </summary>
public class ReadMail : HeaderData
{
    public ReadMailDetail data;
}
