// Stands in for the CRI Sofdec2 movie middleware's movie component: it owns a CriMana.Player and
// plays the movie at moviePath. Nothing is shown: while the movie plays, the renderer on the same
// object gets a material named after the middleware, as the real component's output would.
using UnityEngine;

public class CriManaMovieController : MonoBehaviour
{
	private CriMana.Player _player;

	public string moviePath;
	public bool loop;
	public bool playOnStart;

	public CriMana.Player player
	{
		get
		{
			if (_player == null)
			{
				_player = new CriMana.Player();
			}
			return _player;
		}
	}

	private void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}

	public void Play()
	{
		if (!string.IsNullOrEmpty(moviePath) && player.moviePath != moviePath)
		{
			player.SetFile(null, moviePath);
		}
		player.loop = loop;
		player.Start();
	}

	private void Update()
	{
		if (_player != null && _player.status == CriMana.Player.Status.Playing)
		{
			CriManaMaterial.Apply(gameObject);
		}
	}
}

/// <summary>Marks a renderer as showing a movie, by giving it a material named as the middleware's.</summary>
internal static class CriManaMaterial
{
	public const string Name = "CriManaMovieMaterial";

	public static void Apply(GameObject target)
	{
		var renderer = target.GetComponent<Renderer>();
		if (renderer != null && renderer.material != null && !renderer.material.name.Contains("CriMana"))
		{
			renderer.material.name = Name;
		}
	}
}
