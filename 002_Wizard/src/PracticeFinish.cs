/// <summary>
/// Extends HeaderData and carries a PracticeFinishDetail payload in data, which stays null until
/// assigned.
/// </summary>
public class PracticeFinish : HeaderData
{
    public PracticeFinishDetail data;
}
