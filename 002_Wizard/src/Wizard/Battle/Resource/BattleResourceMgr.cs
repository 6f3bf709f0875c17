/*
 * Loads and releases battle assets, returning each job as a VfxBase step, so the work happens when
 * the step runs in the effect queue and not when the method is called. Battle effects are counted
 * per effect path: each finished load raises the count, each decrement step lowers it, and only
 * the last release removes the remembered asset bundle. Shared prefab instances are made once per
 * path, kept inactive and handed out by GetSharedObject. Card frame materials are picked by spell
 * or follower and by rarity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
	/// <summary>
	/// The battle's asset loader: battle effects counted by their users, frame materials, and the
	/// prefabs the battle shares.
	/// </summary>
	public class BattleResourceMgr : IBattleResourceMgr
	{
		private const string FRAME_PREFIX = "CardFrame_";
		/// <summary>
		/// Indexed by the clamped rarity; 0 and 1 both map to bronze.
		/// </summary>
		private static readonly string[] RARITY = new string[]
		{
			"_Bronze",
			"_Bronze",
			"_Silver",
			"_Gold",
			"_Legend",
		};

		/// <summary>
		/// Both dictionaries are keyed by effect path; _effectAssetPath holds the bundle path to
		/// remove when the count reaches zero.
		/// </summary>
		private readonly Dictionary<string, int> _effectRefCount = new Dictionary<string, int>();
		private readonly Dictionary<string, string> _effectAssetPath = new Dictionary<string, string>();
		private readonly Dictionary<string, GameObject> _sharedObjects = new Dictionary<string, GameObject>();

		public VfxBase LoadEffectBattle(string assetBundlePath, string effectPath, string sePath)
		{
			// An empty effect path loads nothing and counts nothing; a decrement with an empty
			// path is likewise the empty step.
			if (string.IsNullOrEmpty(effectPath))
			{
				return NullVfx.GetInstance();
			}
			var paths = new List<string> { assetBundlePath };
			if (!string.IsNullOrEmpty(sePath))
			{
				// The sound path is built as "s/" + name + ".acb", so a name "atk_01" gives
				// "s/atk_01.acb".
				paths.Add("s/" + sePath + ".acb");
			}
			return new WaitLoadResourceVfx(paths, () =>
			{
				// The count only rises once the wait step has finished loading. If the same effect
				// is loaded from different bundles, the last bundle path recorded wins. Example:
				// two loads give 2, one decrement gives 1, and the next removes the entry.
				int count;
				_effectRefCount.TryGetValue(effectPath, out count);
				_effectRefCount[effectPath] = count + 1;
				_effectAssetPath[effectPath] = assetBundlePath;
			});
		}

		public VfxBase DecrementEffectBattleRefCount(string effectPath)
		{
			if (string.IsNullOrEmpty(effectPath))
			{
				return NullVfx.GetInstance();
			}
			return InstantVfx.Create(() =>
			{
				int count;
				// A path never loaded, or already released, is ignored, so extra decrements never
				// drive the count below zero.
				if (!_effectRefCount.TryGetValue(effectPath, out count))
				{
					return;
				}
				if (count > 1)
				{
					_effectRefCount[effectPath] = count - 1;
					return;
				}
				// At a count of 1 the entry is dropped, and the bundle group recorded for it is
				// removed.
				_effectRefCount.Remove(effectPath);
				string assetPath;
				if (_effectAssetPath.TryGetValue(effectPath, out assetPath))
				{
					_effectAssetPath.Remove(effectPath);
					Cute.Toolbox.ResourcesManager.RemoveAssetGroup(new List<string> { assetPath });
				}
			});
		}

		public VfxBase LoadAndCreateEffectBattleInstance(string effectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> onCreated)
		{
			// The asset path is resolved from the effect name as a 2D effect.
			var assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(effectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true);
			var paths = new List<string> { assetPath };
			if (!string.IsNullOrEmpty(sePath))
			{
				paths.Add("s/" + sePath + ".acb");
			}
			return new WaitLoadResourceVfx(paths, () =>
			{
				var asset = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(assetPath);
				// The instance goes under the battle effect container when one exists and starts
				// inactive until an attack step shows it. An EffectBattle component is added when
				// the prefab has none.
				var effectObject = UnityEngine.Object.Instantiate(asset);
				var container = GameMgr.GetIns().GetEffectMgrIns().GetBattleEffectContainer();
				if (container != null)
				{
					effectObject.transform.parent = container.transform;
				}
				effectObject.SetActive(false);
				var effectBattle = effectObject.GetComponent<EffectBattle>();
				if (effectBattle == null)
				{
					effectBattle = effectObject.AddComponent<EffectBattle>();
				}
				effectBattle.engineType = engineType;
				if (onCreated != null)
				{
					onCreated(effectBattle);
				}
			});
		}

		public VfxBase LoadAsset(string path, Action onLoaded = null)
		{
			return new WaitLoadResourceVfx(path, onLoaded);
		}

		public VfxBase LoadAsset(string name, Cute.ResourcesManager.AssetLoadPathType type, Action onLoaded = null)
		{
			return new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(name, type, false), onLoaded);
		}

		private static string GetRerityMaterialPath(bool isSpell, int rarity)
		{
			// Out-of-range rarities are clamped: 7 gives index 4 ("_Legend") and -1 gives index 0.
			// A spell of rarity 3 gets the key "CardFrame_S_Gold"; a follower gets "F" in place of
			// "S".
			var index = Mathf.Clamp(rarity, 0, RARITY.Length - 1);
			var frameKey = FRAME_PREFIX + (isSpell ? "S" : "F") + RARITY[index];
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(frameKey, Cute.ResourcesManager.AssetLoadPathType.CardFrameMaterial);
		}

		public VfxBase LoadRerityMaterial(bool isSpell, bool isBattle, int rarity)
		{
			// Loads the same path that GetRerityMaterial later reads with LoadObject.
			return new WaitLoadResourceVfx(GetRerityMaterialPath(isSpell, rarity));
		}

		public Material GetRerityMaterial(bool isSpell, bool isBattle, int rarity)
		{
			return Cute.Toolbox.ResourcesManager.LoadObject<Material>(GetRerityMaterialPath(isSpell, rarity));
		}

		public VfxBase UnloadCardImageMaterial(int cardId, bool isEvolution, bool isUnit)
		{
			return InstantVfx.Create(() =>
			{
				// The material path comes from the card id as text, with the unit or spell
				// material type chosen by isUnit.
				var type = isUnit ? Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial : Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial;
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(new List<string> { Cute.Toolbox.ResourcesManager.GetAssetTypePath(cardId.ToString(), type, false) });
			});
		}

		public VfxBase LoadShardObject(string path)
		{
			// A path that already has an instance returns the empty step. The check repeats inside
			// the step because two steps for one path can be queued before either runs, and
			// Dictionary.Add would throw on the second.
			if (_sharedObjects.ContainsKey(path))
			{
				return NullVfx.GetInstance();
			}
			return InstantVfx.Create(() =>
			{
				if (_sharedObjects.ContainsKey(path))
				{
					return;
				}
				GameMgr.PrefabMgrIns().Load(path);
				// The manager keeps this instance inactive; it is a copy of the prefab, not the
				// prefab itself.
				var sharedObject = UnityEngine.Object.Instantiate(GameMgr.PrefabMgrIns().Get(path));
				sharedObject.SetActive(false);
				_sharedObjects.Add(path, sharedObject);
			});
		}

		public GameObject GetSharedObject(string path)
		{
			GameObject sharedObject;
			// Returns null for a path whose load step has not run yet.
			return _sharedObjects.TryGetValue(path, out sharedObject) ? sharedObject : null;
		}
	}
}
