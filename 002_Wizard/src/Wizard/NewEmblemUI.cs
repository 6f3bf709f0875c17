/*
 * Plays a one-off "new emblem" popup. CreateNewEmblem loads the emblem texture asynchronously;
 * once it arrives, PlayNewEmblem runs a timed sequence of fades and scales. At the end,
 * CloseNewEmblem releases the asset and destroys the object. If nothing calls CreateNewEmblem
 * before Start, Start shows master emblem 2 itself. A tap on the background closes the popup
 * early.
 */
using UnityEngine;
using System.Collections;
using Cute;

namespace Wizard
{
	public class NewEmblemUI : MonoBehaviour
	{
		[SerializeField]
		UIPanel MainPanel;
		[SerializeField]
		UISprite BgSprite;
		[SerializeField]
		UIButton BgArea;
		[SerializeField]
		UISprite BarSprite;
		[SerializeField]
		UITexture EmblemTexure;
		[SerializeField]
		UILabel NewLabel;

		/// <summary>
		/// CreateNewEmblem sets this path. Start also checks it as a marker that an emblem was
		/// already requested, and it is the key released on close.
		/// </summary>
		string emblemPath;

		void Start()
		{
			// CreateNewEmblem has already run, so Start must not begin a second load.
			if (emblemPath != null)
			{
				return;
			}
			MainPanel.alpha = 0;
			CreateNewEmblem(Data.Master.EmblemMgr.Get(2));
		}

		public void CreateNewEmblem(Emblem data)
		{
			// Keeps the panel invisible while the texture loads. PlayNewEmblem sets the alpha back
			// to 1.
			MainPanel.alpha = 0;
			// The handler list is cleared first, so repeated calls do not stack several close
			// handlers.
			BgArea.onClick.Clear();
			BgArea.onClick.Add(new EventDelegate(new EventDelegate.Callback(() => { CloseNewEmblem(); })));

			NewLabel.text = Data.SystemText.Get("Common_0142", new string[] { data._name });

			emblemPath = ResourcesManager.GetAssetTypePath(data._id.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, false);

			StartCoroutine(ResourcesManager.LoadAssetAsync(emblemPath, () =>
			{
				EmblemTexure.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(data._id.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true);
				StartCoroutine(PlayNewEmblem());
			}));
		}

		IEnumerator PlayNewEmblem()
		{
			// バック遮光
			BgSprite.alpha = 0.0f;
			TweenAlpha.Begin(BgSprite.gameObject, 0.3f, 0.75f);

			// バー
			BarSprite.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
			iTween.ScaleTo(BarSprite.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

			// Newの文字
			NewLabel.alpha = 0;
			TweenAlpha.Begin(NewLabel.gameObject, 0.5f, 1.0f);
			NewLabel.transform.transform.localPosition = Vector3.right * 160.0f;
			iTween.MoveTo(NewLabel.gameObject, iTween.Hash("position", Vector3.right * 120.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

			// エンブレム周り
			EmblemTexure.alpha = 0;
			MainPanel.alpha = 1.0f;

			// The whole sequence lasts 0.3 + 2.0 + 0.3 = 2.6 seconds after the texture arrives.
			// The popup then closes itself.
			yield return new WaitForSeconds(0.3f);

			EmblemTexure.alpha = 1.0f;
			EmblemTexure.transform.localScale = Vector3.one * 0.1f;
			iTween.ScaleTo(EmblemTexure.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

			// The effect starts at the emblem's world position, just as the emblem's scale-up
			// begins.
			GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_EMBLEM_GET_1, EmblemTexure.transform.position, null);

			yield return new WaitForSeconds(2.0f);

			TweenAlpha.Begin(BgSprite.gameObject, 0.3f, 0.0f);
			iTween.ScaleTo(BarSprite.gameObject, iTween.Hash("scale", new Vector3(1.0f, 0.01f, 1.0f), "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
			TweenAlpha.Begin(NewLabel.gameObject, 0.3f, 0.0f);
			iTween.MoveTo(NewLabel.gameObject, iTween.Hash("position", Vector3.right * 80.0f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
			TweenAlpha.Begin(EmblemTexure.gameObject, 0.3f, 0.0f);
			iTween.ScaleTo(EmblemTexure.gameObject, iTween.Hash("scale", Vector3.one * 0.9f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

			// This wait matches the 0.3-second fade-out tweens, so the object is destroyed only
			// after they end.
			yield return new WaitForSeconds(0.3f);

			CloseNewEmblem();
		}

		void CloseNewEmblem()
		{
			ResourcesManager.RemoveAsset(emblemPath);
			Destroy(this.gameObject);
		}
	}
}
