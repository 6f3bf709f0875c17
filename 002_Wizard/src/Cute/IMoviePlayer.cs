namespace Cute
{
	/// <summary>
	/// Marks a movie player component (CriMovie, CriMovieH264).
	/// </summary>
	public interface IMoviePlayer
	{
	}
}
