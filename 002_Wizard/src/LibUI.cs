/*
 * Returns a random float between min and max, both inclusive, using Unity's Random.Range.
 */
using UnityEngine;

public class LibUI {

	public static float randomVal(float min, float max)
	{
		return Random.Range(min, max);
	}

}
