using UnityEngine;
using Wizard;

/// <summary>
/// Dresses an amulet's card object.
/// </summary>
public class FieldCardCreator : CardCreatorBase
{
	public override GameObject LoadRootObject()
	{
		return Resources.Load(CARD_PREFAB_PATH) as GameObject;
	}

	/// <summary>The amulet's art, with its clan icon, on every mesh under parentObj.</summary>
	public static void SetupFieldCardMaterialToCardMesh(Transform parentObj, Wizard.CardMaster.CardParameter cardParameter, Material cardMaterial)
	{
		SetupMaterials(parentObj, new[] { cardMaterial, getSharedClassIconMaterial(cardParameter.Clan) });
	}
}
