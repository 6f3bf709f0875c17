/*
 * Waits for a 2D effect asset to load, instantiates it under the effect container with an Effect
 * component, and passes it to setEffectObject. The sequence finishes only after the UI particle
 * shader setup calls back. In recovery nothing is registered.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class WaitLoadEffectVfx : SequentialVfxPlayer
	{
		public WaitLoadEffectVfx(string fileName, System.Action<GameObject> setEffectObject)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			var callbackVfx = new WaitCallbackVfx();
			var path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false);
			Register(new WaitLoadResourceVfx(path));
			Register(InstantVfx.Create(() =>
			{
				var fullPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true);
				var asset = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(fullPath);
				var effectObject = Object.Instantiate(asset);
				effectObject.transform.parent = GameMgr.GetIns().GetEffectMgrIns().EffectContainer.transform;

				var effect = effectObject.AddComponent<Effect>();
				effect.Init(EffectMgr.EffectType.NONE, effectObject, string.Empty);
				GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(new List<GameObject> { effectObject }, () =>
				{
					//Shader読み込み終わった後にコールバック
					callbackVfx.Callback();
				});

				// The object is handed over right away, before the shader callback, so the
				// receiver holds it while this sequence still waits on callbackVfx.
				setEffectObject(effectObject);
			}));
			Register(callbackVfx);
		}
	}
}
