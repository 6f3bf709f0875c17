/*
 * Shows a multi-page tips window for one tips kind and records that the kind has been seen.
 * CreateTips loads the tips CSV asynchronously. _CsvLoadEnd keeps the rows for the requested kind
 * and loads each distinct image and prefab they name. _ResourceLoadEnd starts the fade and shows
 * page 0. Clicks advance the pages, and after the last page the Destroy coroutine sets the kind's
 * bit in a bitmask stored in player prefs, which IsFirstTipsOpen also reads, then destroys the
 * object; OnDestroy releases the loaded assets and re-enables the back key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tellalin.Extensions;

namespace Wizard
{
	public class FirstTips : MonoBehaviour
	{
		/// <summary>
		/// Column indexes into each CSV row, so their order must match the CSV's column order.
		/// </summary>
		protected enum Csv
		{
			TipsType = 0,
			TextId,
			Mask,
			PrefabName,
			ImageName,
		};

		/// <summary>
		/// These values are matched against the numeric first CSV column and used as bit positions
		/// in the stored seen-flags: Deck is bit 0 and CardDestruct is bit 11.
		/// </summary>
		public enum TipsType
		{
			Deck = 0,			//	デッキ編成
			CardCreate,			//	カード作成
			TwoPick,			//	2pickイベント
			MyPage,				//	マイページ
			Battle,				//	戦闘
			Card,				//	カード表示
			VideoSharing,		//	動画共有
			VideoRecordingIosJpn,	//	動画保存Ios日本
			VideoRecordingIosEng,	//	動画保存IosEng
			VideoRecordingAndroidEng,	//	動画保存AndroidEng
			ShopCardPack,		//	ショップ	カードパックの引き方
			CardDestruct,		//	カード破棄
		};

		private const float TWEEN_ALPHA_TIME = 0.5f;		//	透過開閉時間
		private const string TIPS_CSV_NAME = "firsttips";	//	CSVベース名

		[SerializeField]
		private UITexture 		m_ImageTex;
		[SerializeField]
		private UILabel 		m_WindowLabel;
		[SerializeField]
		private GameObject		m_NextTextMarkObject;
		[SerializeField]
		private GameObject		m_MaskObject;
		[SerializeField]
		private TweenAlpha		m_TweenAlpha;

		private ArrayList		m_Csv;
		private List<string[]> 	m_TipsData;
		private TipsType 	m_TipsType;
		private int 		m_PageNo;
		private int 		m_PageMaxNo;
		private GameObject		m_TipsPrefab;
		/// <summary>
		/// Set when the closing fade starts, so any later clicks are ignored.
		/// </summary>
		private bool			m_DestoryFlg;

		/// <summary>
		/// Every path loaded for this window, including the CSV, is released in one call from
		/// OnDestroy.
		/// </summary>
		private List<string>			m_AssetFileList = new List<string>();
		private Cute.ResourcesManager.AssetLoadPathType m_AssetType = Cute.ResourcesManager.AssetLoadPathType.FirstTips;

		public void CreateTips(TipsType in_TipsType)
		{
			// The back key stays disabled until OnDestroy turns it back on.
			GameMgr.InputMgrIns().isBackKeyEnable = false;
			m_TweenAlpha.enabled = false;

			m_AssetFileList.Clear();
			m_TipsType = in_TipsType;
			List<string>	loadList = new List<string>();

			// csv読み込み
			string	tipsCsvAssetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(TIPS_CSV_NAME, Cute.ResourcesManager.AssetLoadPathType.Master);
			loadList.Add(tipsCsvAssetPath);
			m_AssetFileList.Add(tipsCsvAssetPath);

			//　csvの読み込みのみ
			UIManager.GetInstance().StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( loadList, _CsvLoadEnd, true ) );
		}

		protected void _CsvLoadEnd()
		{
			string	animCsvPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath("etc/firsttips", Cute.ResourcesManager.AssetLoadPathType.Master, true);
			
			TextAsset	textAsset = Cute.Toolbox.ResourcesManager.LoadObject<TextAsset>( animCsvPath, true );
			m_Csv = Cute.Utility.ConvertCSV( textAsset.text, true );

			// 種類で絞り込み
			m_TipsData = new List<string[]>();
			foreach ( ArrayList cl in m_Csv )
			{
				string[] tmp = (string[])(cl.ToArray( typeof( string ) ));
				// Only rows whose first column equals the requested kind are kept, in file order,
				// which becomes page order. For Battle (4), only rows starting with "4" remain.
				if (int.Parse(tmp[(int)Csv.TipsType]) == (int)m_TipsType)
				{
					m_TipsData.Add(tmp);
				}
			}
			m_PageMaxNo = m_TipsData.Count;

			//読み込みリストを取得
			List<string>	loadList = new List<string>();
			foreach ( var row in m_TipsData )
			{
				string	path;
				// 画像
				if ( row[(int)Csv.ImageName] != string.Empty )
				{
					path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(row[(int)Csv.ImageName], m_AssetType);
					// Skips a path already queued when several pages share the same image or
					// prefab.
					if ( loadList.Contains( path ) == false ) 
					{
						loadList.Add(path);
						m_AssetFileList.Add(path);
					}
				}
				// エフェクト
				if ( row[(int)Csv.PrefabName] != string.Empty)
				{
					path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(row[(int)Csv.PrefabName], m_AssetType);
					if ( loadList.Contains( path ) == false )
					{
						loadList.Add(path);
						m_AssetFileList.Add(path);
					}
				}
			}
			UIManager.GetInstance().StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( loadList, _ResourceLoadEnd, true ) );
		}

		protected void _ResourceLoadEnd()
		{
			m_TweenAlpha.enabled = true;
			_PageSet(0);
		}

		/// <summary>
		/// With three pages, page 0 is already shown, clicks one and two show pages 1 and 2, and
		/// the third click makes m_PageNo equal to 3, which closes the window.
		/// </summary>
		public void TipsClickCallBack()
		{
			if (!m_DestoryFlg)
			{
				m_PageNo++;
				// まだ表示するページがある
				if (m_PageMaxNo > m_PageNo)
				{
					GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_FEED_TEXT );
					_PageSet(m_PageNo);
				}
				// 最終ページ
				else if (m_PageMaxNo == m_PageNo)
				{
					GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_CANCEL );
					m_TweenAlpha.PlayReverse();
					m_DestoryFlg = true;
					StartCoroutine(Destroy());
				}
			}
		}

		protected void _PageSet(int in_PageNo)
		{
			m_PageNo = in_PageNo;

			// ウィンドウ文章
			SystemText	systemText = Data.SystemText;
			m_WindowLabel.SetWrapText(systemText.Get(m_TipsData[m_PageNo][(int)Csv.TextId]));

			// ネクストページマーク表示
			if ( m_PageMaxNo != 1 )
			{
				m_NextTextMarkObject.SetActive( true );
			}
			else
			{
				m_NextTextMarkObject.SetActive( false );
			}

			// マスクする
			if ( m_TipsData[m_PageNo][(int)Csv.Mask] == "1" )
			{
				m_MaskObject.SetActive(true);
			}
			else
			{
				m_MaskObject.SetActive(false);
			}
			
			// 画像
			string	path;
			// An empty image name leaves the previous page's texture in place.
			if( m_TipsData[m_PageNo][(int)Csv.ImageName] != string.Empty )
			{
				path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(m_TipsData[m_PageNo][(int)Csv.ImageName], m_AssetType, true);
				Texture	image = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( path, true );
				m_ImageTex.mainTexture = image;
			}

			// プレハブ生成
			string	tipsPrefabName = m_TipsData[m_PageNo][(int)Csv.PrefabName];
			if ( m_TipsData[m_PageNo][(int)Csv.PrefabName] != string.Empty )
			{
				// The previous page's instance is destroyed before the new one is placed at the
				// origin under the image texture, with unit scale.
				if (m_TipsPrefab != null)
				{
					GameObject.Destroy(m_TipsPrefab);
				}
				path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(tipsPrefabName, m_AssetType, true);
				m_TipsPrefab = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>( path, true );
				m_TipsPrefab = ((GameObject)GameObject.Instantiate( m_TipsPrefab ) );
				m_TipsPrefab.transform.parent =  m_ImageTex.gameObject.transform;
				m_TipsPrefab.transform.localPosition = Vector3.zero;
				m_TipsPrefab.transform.localScale = Vector3.one;
			}
			// ページ遷移で使わない
			else if (m_TipsPrefab != null)
			{
				GameObject.Destroy(m_TipsPrefab);
				m_TipsPrefab = null;
			}
		}

		//	まだ開いていないか
		public static bool IsFirstTipsOpen(TipsType in_TipsType)
		{
			//	ビットフラグが立っていなかったら…
			int value = int.Parse(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FIRST_TIPS));
			// A set bit means the tips were already shown. For Card (5), a stored value of 32
			// returns false.
			if ((value & (1 << (int)in_TipsType)) != 0)
			{
				return	false;
			}
			return	true;
		}

		private IEnumerator Destroy()
		{
			float time = 0.0f;
			// Waits 0.5 s of frame time so the reverse fade can play before the flag is saved and
			// the object is destroyed.
			while (time < TWEEN_ALPHA_TIME)
			{
				time += Time.deltaTime;
				yield return null;
			}
			
			int value = int.Parse(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FIRST_TIPS));
			// Masking with 0x1f keeps the shift between 0 and 31.
			value |= 1 << ((int)m_TipsType & 0x1f);
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.FIRST_TIPS, value.ToString());
			Destroy(gameObject);
		}

		protected void OnDestroy()
		{
			// Releases nothing if no asset list was built.
			if ( 0 != m_AssetFileList.Count )
			{
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(m_AssetFileList);
			}
			GameMgr.InputMgrIns().isBackKeyEnable = true;
		}
	}
}
