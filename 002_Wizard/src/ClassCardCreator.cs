using UnityEngine;

/// <summary>
/// Creates a leader's card object from the leader's mesh object.
/// </summary>
public class ClassCardCreator : CardCreatorBase
{
	private readonly GameObject _original;

	public ClassCardCreator(GameObject original)
	{
		_original = original;
	}

	public override GameObject LoadRootObject()
	{
		return _original;
	}
}
