using UnityEngine;

/// <summary>
/// Creates card objects from the card prefab, as the card lists show them.
/// </summary>
public class CardCreator : CardCreatorBase
{
	private GameObject _root;

	public override GameObject LoadRootObject()
	{
		if (_root == null)
		{
			_root = Resources.Load(CARD_PREFAB_PATH) as GameObject;
		}
		return _root;
	}
}
