/*
 * One entry of a drum-roll scroll, made of a main texture and a "new" mark. Showing the mark
 * spawns a 2D particle effect under it. The asset paths that the effect manager returns for this
 * effect are collected and then released as one group when the item is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Tellalin.Extensions;
using ResourcesManager = Cute.ResourcesManager;

namespace Wizard
{
	public class DrumrollScrollItem : MonoBehaviour
	{
		[SerializeField]
		private UITexture _texMain;
		[SerializeField]
		private GameObject _objNewMark;

		private GameObject _objNewEffect;
		
		/// <summary>
		/// Gathers the paths from every effect spawned by SetActiveNewMark, so that OnDestroy can
		/// release them all together.
		/// </summary>
		private List<string> _assetPathList = new List<string>();

		public DrumrollScrollItem()
		{
		}

		private void Awake()
		{
			if (_objNewMark != null)
			{
			}
		}

        private void OnDestroy()
        {
            if (_assetPathList != null)
            {
                ResourcesManager.RemoveAssetGroup(_assetPathList);
                _assetPathList.Clear();
            }
        }

        public void SetMainTexture(Texture texture)
		{
			if (_texMain != null)
			{
				_texMain.mainTexture = texture;
			}
		}

		public Texture GetMainTexture()
		{
			if (_texMain != null)
			{
				return _texMain.mainTexture;
			}
			// Returns null when no texture widget is assigned, the same result as when the widget
			// has no texture.
			return null;
		}

		public void SetActiveNewMark(bool isActive)
		{
			// Without a mark object, neither showing nor hiding does anything.
			if (_objNewMark == null) { return; }

			if (_objNewMark.activeSelf != isActive)
			{
				_objNewMark.SetActive(isActive);
			}
			
			// Each call with true instantiates one more effect under the mark. Calls with false
			// only hide the mark.
			if (isActive)
			{
				var objPSNew = UnityEngine.Object.Instantiate(ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath("cmn_shop_icon_1", Cute.ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject);
				objPSNew.transform.SetParent(_objNewMark.transform);
				// Reparenting keeps world position, so the effect is moved back to the mark's
				// centre.
				objPSNew.transform.localPosition = Vector3.zero;
				// The callback switches the effect to the mask shader. The paths returned here are
				// what OnDestroy later passes to RemoveAssetGroup.
				_assetPathList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(objPSNew, () => GameMgr.GetIns().GetEffectMgrIns().ChangeMaskShader(objPSNew)));
            
				objPSNew.SetActive(true);
			}

			
		}

	}
}
