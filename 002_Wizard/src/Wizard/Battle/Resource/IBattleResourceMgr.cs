using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
	/// <summary>
	/// Loads and counts the assets a battle's cards and effects need. Every load is a step that
	/// ends once the asset is in.
	/// </summary>
	public interface IBattleResourceMgr
	{
		/// <summary>Loads a battle effect (and its sound) and counts one more user of it.</summary>
		VfxBase LoadEffectBattle(string assetBundlePath, string effectPath, string sePath);

		/// <summary>Counts one user of a battle effect less; the last one lets it go.</summary>
		VfxBase DecrementEffectBattleRefCount(string effectPath);

		/// <summary>Loads the effect and hands a new instance of it to onCreated.</summary>
		VfxBase LoadAndCreateEffectBattleInstance(string effectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> onCreated);

		VfxBase LoadAsset(string path, Action onLoaded = null);
		VfxBase LoadAsset(string name, Cute.ResourcesManager.AssetLoadPathType type, Action onLoaded = null);

		/// <summary>Loads the frame material of a rarity.</summary>
		VfxBase LoadRerityMaterial(bool isSpell, bool isBattle, int rarity);
		Material GetRerityMaterial(bool isSpell, bool isBattle, int rarity);

		/// <summary>Lets the card art material of a card go.</summary>
		VfxBase UnloadCardImageMaterial(int cardId, bool isEvolution, bool isUnit);

		/// <summary>Loads a prefab shared by the whole battle, instantiated once.</summary>
		VfxBase LoadShardObject(string path);
		GameObject GetSharedObject(string path);
	}
}
