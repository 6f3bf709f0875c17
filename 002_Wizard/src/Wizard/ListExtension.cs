using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// List helpers.
	/// </summary>
	public static class ListExtension
	{
		private static readonly System.Random _random = new System.Random();

		/// <summary>Shuffles the list in place, every order equally likely.</summary>
		public static void FisherYatesShuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = _random.Next(i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}
	}
}
