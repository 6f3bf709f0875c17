using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The movie manager of the framework; the movie players are the game's own components.
	/// </summary>
	public class MovieManager : MonoBehaviour, IManager
	{
		private void Start()
		{
			Toolbox.MovieManager = this;
		}
	}
}
