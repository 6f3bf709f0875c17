/// <summary>
/// Extends HeaderData and carries a PackOpenDetail payload in data, which stays null until
/// assigned.
/// </summary>
public class PackOpen : HeaderData
{
    public PackOpenDetail data;
}
