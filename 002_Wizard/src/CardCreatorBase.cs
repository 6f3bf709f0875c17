using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds card objects from the card prefab and dresses their meshes: the card art, the class
/// icon, the leader's frame.
/// </summary>
public abstract class CardCreatorBase
{
	/// <summary>Prefab of a card object.</summary>
	public const string CARD_PREFAB_PATH = "Prefab/Card/BattleCard";
	/// <summary>Name of the class icon material of a clan, e.g. "mt_ClassIcon_02".</summary>
	public const string CLASS_ICON_MATERIAL_FORMAT = "mt_ClassIcon_{0:00}";

	private static readonly Dictionary<CardBasePrm.ClanType, Material> _classIconMaterials = new Dictionary<CardBasePrm.ClanType, Material>();

	/// <summary>The root object the created cards are copied from.</summary>
	public abstract GameObject LoadRootObject();

	/// <summary>A new card object for cardId under parent.</summary>
	public virtual GameObject CreateCardObject(int cardId, Transform parent)
	{
		var root = LoadRootObject();
		var card = root == null ? new GameObject() : (GameObject)Object.Instantiate(root);
		card.name = "Card_" + cardId;
		// The card's id, for the views that open a tapped card (card detail).
		CharIdx charIdx = card.GetComponent<CharIdx>() ?? card.AddComponent<CharIdx>();
		charIdx.SetCardId(cardId);
		if (parent != null)
		{
			card.transform.parent = parent;
		}
		card.SetActive(true);
		return card;
	}

	/// <summary>A card object that stands for no card, such as one put in the cemetery by a skill.</summary>
	public static GameObject CreateDummyInstance()
	{
		var prefab = Resources.Load(CARD_PREFAB_PATH) as GameObject;
		var dummy = prefab == null ? new GameObject() : (GameObject)Object.Instantiate(prefab);
		dummy.name = "DummyCard";
		return dummy;
	}

	/// <summary>The class icon material of a clan, loaded once and shared.</summary>
	public static Material getSharedClassIconMaterial(CardBasePrm.ClanType clan)
	{
		Material material;
		if (!_classIconMaterials.TryGetValue(clan, out material) || material == null)
		{
			var path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(string.Format(CLASS_ICON_MATERIAL_FORMAT, (int)clan), Cute.ResourcesManager.AssetLoadPathType.CardFrameMaterial);
			material = Cute.Toolbox.ResourcesManager.LoadObject<Material>(path);
			_classIconMaterials[clan] = material;
		}
		return material;
	}

	/// <summary>The leader's portrait goes in the middle of the frame, the frame around it.</summary>
	public static void SetupClassMaterialToCenterCharacterMesh(MeshRenderer classFrame, Material classMaterial, Material frameMaterial)
	{
		if (classFrame == null)
		{
			return;
		}
		classFrame.sharedMaterials = frameMaterial == null ? new[] { classMaterial } : new[] { frameMaterial, classMaterial };
	}

	/// <summary>Gives every renderer under parent the materials.</summary>
	protected static void SetupMaterials(Transform parent, Material[] materials)
	{
		if (parent == null)
		{
			return;
		}
		foreach (var renderer in parent.GetComponentsInChildren<Renderer>(true))
		{
			renderer.sharedMaterials = materials;
		}
	}
}
