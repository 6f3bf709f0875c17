using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The user's emblem, degree, country and rank pictures as the profile, my page and battle
	/// screens show them: Load* loads the asset group of the user's current one in every size,
	/// Attach* gives a UITexture the picture of a size.
	/// </summary>
	public static partial class PlayerStaticData
	{
		public enum EmblemTexSize
		{
			S = 0,
			M = 1
		}

		public enum DegreeTexSize
		{
			S = 0
		}

		public enum CountryTexSize
		{
			S = 0,
			M = 1
		}

		public enum RankTexSize
		{
			S = 0,
			L = 1
		}

		/// <summary>
		/// One kind of user picture: the asset of its current key (an emblem id, a country code,
		/// a two-digit rank) in each of its sizes, kept loaded until the key changes.
		/// </summary>
		public class UserTexture
		{
			private readonly ResourcesManager.AssetLoadPathType[] _sizes;

			private string _key;

			private List<string> _loadedPaths = new List<string>();

			public UserTexture(params ResourcesManager.AssetLoadPathType[] sizes)
			{
				_sizes = sizes;
			}

			/// <summary>Loads the pictures of key, unloading those of the key before.</summary>
			public void Load(string key)
			{
				if (key == _key)
				{
					return;
				}
				ResourcesManager resourcesManager = Toolbox.ResourcesManager;
				if (_loadedPaths.Count > 0)
				{
					resourcesManager.RemoveAssetGroup(_loadedPaths);
				}
				_key = key;
				_loadedPaths = new List<string>();
				foreach (ResourcesManager.AssetLoadPathType size in _sizes)
				{
					_loadedPaths.Add(resourcesManager.GetAssetTypePath(key, size));
				}
				resourcesManager.StartCoroutine_LoadAssetGroupSync(_loadedPaths, null, false);
			}

			/// <summary>The rank changed from oldKey to newKey: its pictures follow.</summary>
			public void ChangeTexture(string oldKey, string newKey)
			{
				Load(newKey);
			}

			/// <summary>Gives texture the current picture in size (an index of the sizes given at construction).</summary>
			public void Attach(UITexture texture, int size)
			{
				if (texture == null || _key == null)
				{
					return;
				}
				ResourcesManager resourcesManager = Toolbox.ResourcesManager;
				texture.mainTexture = resourcesManager.LoadObject<Texture>(resourcesManager.GetAssetTypePath(_key, _sizes[size], true));
			}
		}

		public static readonly UserTexture UserEmblemTexture = new UserTexture(ResourcesManager.AssetLoadPathType.Emblem_S, ResourcesManager.AssetLoadPathType.Emblem_M);

		public static readonly UserTexture UserDegreeTexture = new UserTexture(ResourcesManager.AssetLoadPathType.Degree_S);

		public static readonly UserTexture UserCountryTexture = new UserTexture(ResourcesManager.AssetLoadPathType.Country_S, ResourcesManager.AssetLoadPathType.Country_M);

		public static readonly UserTexture UserRankTexture = new UserTexture(ResourcesManager.AssetLoadPathType.RankIcon_S, ResourcesManager.AssetLoadPathType.RankIcon_L);

		public static void LoadUserEmblemTexture()
		{
			UserEmblemTexture.Load(UserEmblemID.ToString());
		}

		public static void LoadUserDegreeTexture()
		{
			UserDegreeTexture.Load(UserDegreeID.ToString());
		}

		public static void LoadUserCountryTexture()
		{
			UserCountryTexture.Load(UserCountryCode);
		}

		public static void LoadUserRankTexture()
		{
			UserRankTexture.Load(UserRank.ToString("00"));
		}

		public static void AttachUserEmblemTexture(UITexture texture, EmblemTexSize size)
		{
			LoadUserEmblemTexture();
			UserEmblemTexture.Attach(texture, (int)size);
		}

		public static void AttachUserDegreeTexture(UITexture texture, DegreeTexSize size)
		{
			LoadUserDegreeTexture();
			UserDegreeTexture.Attach(texture, (int)size);
		}

		public static void AttachUserCountryTexture(UITexture texture, CountryTexSize size)
		{
			LoadUserCountryTexture();
			UserCountryTexture.Attach(texture, (int)size);
		}

		public static void AttachUserRankTexture(UITexture texture, RankTexSize size)
		{
			LoadUserRankTexture();
			UserRankTexture.Attach(texture, (int)size);
		}
	}
}
