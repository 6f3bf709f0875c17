using UnityEngine;
using Wizard;

/// <summary>
/// Dresses a follower's card object.
/// </summary>
public class UnitCardCreator : CardCreatorBase
{
	public override GameObject LoadRootObject()
	{
		return Resources.Load(CARD_PREFAB_PATH) as GameObject;
	}

	/// <summary>The follower's art, with its clan icon, on every mesh under parentObj.</summary>
	public static void SetupUnitCardMaterialToCardMesh(Transform parentObj, Wizard.CardMaster.CardParameter cardParameter, Material cardMaterial)
	{
		SetupMaterials(parentObj, new[] { cardMaterial, getSharedClassIconMaterial(cardParameter.Clan) });
	}
}
