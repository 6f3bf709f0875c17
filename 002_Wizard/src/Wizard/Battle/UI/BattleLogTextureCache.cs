/*
 * Caches header textures for battle log entries, so that each distinct image is loaded once and
 * can be shared. Non-class cards are keyed by normal card ID plus an evolved flag, and class cards
 * by player or enemy side. The first CacheTexture call for a key creates an entry, registers the
 * target UITexture and starts a DetailPanelControl load, whose callback stores the texture and
 * assigns it to every queued target. Later calls for the same key only queue their target.
 * GetCachedTexture reads the stored texture, and Clear drops every entry and its queued targets.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Wizard.Battle.UI
{
	public static class BattleLogTextureCache
	{
		//キャッシュしているカードのテクスチャをカードID毎にリスト化
		private static List<CachedTextureCard> _cachedTextureCard = new List<CachedTextureCard>();

		//キャッシュしているクラスのテクスチャをプレイヤー,敵別でリスト化
		private static List<CachedTextureClass> _cachedTextureClass = new List<CachedTextureClass>();

		/// <summary>
		/// Holds the loaded texture plus the UITexture targets waiting for it.
		/// </summary>
		public class CachedTextureBase{
			/// <summary>
			/// Stays null until OnLoadEnd runs, so GetCachedTexture returns null while a load is
			/// pending.
			/// </summary>
			public Texture _tex = null;

			/// <summary>
			/// Created on the first AddOnLoadEndListener call, and set back to null once targets
			/// are notified or the entry is destroyed.
			/// </summary>
			List<UITexture> _onLoadEndListener = null;

			/// <summary>
			/// Nulls each queued target and drops the list, so a load that finishes later assigns
			/// its texture to no target.
			/// </summary>
			public void OnDestroy(){
				if( _onLoadEndListener != null ){
					for( int i = 0, max = _onLoadEndListener.Count; i < max; ++i ){
						_onLoadEndListener[i] = null;
					}
					_onLoadEndListener = null;
				}
			}

			public void AddOnLoadEndListener(UITexture tex){
				if( _onLoadEndListener == null ){
					_onLoadEndListener = new List<UITexture>();
				}
				_onLoadEndListener.Add(tex);
			}

			//ダウンロード完了時、登録しているオブジェクトにそのテクスチャをセットする
			private void NotifyLoadEnd(Texture tex){
				if( _onLoadEndListener != null ){
					for( int i = 0, max = _onLoadEndListener.Count; i < max; ++i ){
						// UnityEngine.Object overloads ==, so targets destroyed before the load
						// ended compare equal to null and are skipped.
						if( null == _onLoadEndListener[i] )continue;

						_onLoadEndListener[i].mainTexture = tex;
					}

					// Dropping the list means each queued target is assigned exactly once, by this
					// load.
					_onLoadEndListener = null;
				}
			}

			public void OnLoadEnd(Texture tex){
				// The texture is stored before targets are notified, so GetCachedTexture already
				// sees it while they update.
				_tex = tex;

				NotifyLoadEnd(tex);
			}
		}

		public class CachedTextureCard : CachedTextureBase{
			public int _cardID;
			public bool _isEvolve;
		}

		public class CachedTextureClass : CachedTextureBase{
			public bool _isPlayer;
		}

		//バトルログのカードテクスチャをキャッシュしておくメソッド
		public static void CacheTexture(BattleCardBase card, BattleLogItem.CardTextureOption textureOption, UITexture setTarget)
		{
			if (card == null)
				return;

			if (card.IsClass)
			{
				CacheTextureClass(card, setTarget);
			}
			else
			{
				CacheTextureCard(card, textureOption, setTarget);
			}
		}

		//クラステクスチャをキャッシュ
		private static void CacheTextureClass(BattleCardBase card, UITexture setTarget)
		{
			//引数のカードがキャッシュ済みであれば、
			var cachedObj = _cachedTextureClass.FirstOrDefault(c => c._isPlayer == card.IsPlayer);
			if (cachedObj != null)
			{
				//キャッシュしておいたテクスチャを渡すリストに追加
				cachedObj.AddOnLoadEndListener(setTarget);
				return;
			}

			//キャッシュしていなかった場合はキャッシュを作って追加しておく
			_cachedTextureClass.Add(cachedObj = new CachedTextureClass { _isPlayer = card.IsPlayer, _tex = null });
			cachedObj.AddOnLoadEndListener(setTarget);

			//キャッシュを取っておく先にそれだけ登録しておいて、
			//テクスチャのダウンロード終了時にキャッシュを取って置くように処理を差す
			ClassBattleCardBase sc = card as ClassBattleCardBase;
			// The texture is chosen by the skin_id of the class card's character, and setTarget is
			// passed to the loader as well as queued on the entry.
			DetailPanelControl.LoadClassHeaderTexture(
				GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByCharaId(sc.CharaId).skin_id,
				setTarget,
				(Texture tex) => {
					cachedObj.OnLoadEnd(tex);
				}
			);
		}

		//カードテクスチャをキャッシュ
		private static void CacheTextureCard(BattleCardBase card, BattleLogItem.CardTextureOption textureOption, UITexture setTarget)
		{
			//進化させるかどうか
			bool isEvolution = GetNeedEvolve(card.IsEvolution, textureOption);

			//引数のカードがキャッシュ済みであれば、
			var cachedObj = _cachedTextureCard.FirstOrDefault(c => c._cardID == card.BaseParameter.NormalCardId && c._isEvolve == isEvolution);
			if (cachedObj != null)
			{
				//キャッシュしておいたテクスチャを渡すリストに追加
				cachedObj.AddOnLoadEndListener(setTarget);
				return;
			}

			//キャッシュしていなかった場合はキャッシュを作って追加しておく
			_cachedTextureCard.Add(cachedObj = new CachedTextureCard { _cardID = card.BaseParameter.NormalCardId, _isEvolve = isEvolution, _tex = null });
			cachedObj.AddOnLoadEndListener(setTarget);

			//キャッシュを取っておく先にそれだけ登録しておいて、
			//テクスチャのダウンロード終了時にキャッシュを取って置くように処理を差す
			DetailPanelControl.LoadCardHeaderTexture(
				card.BaseParameter.NormalCardId,
				card.IsUnit,
				setTarget,
				isEvolution,
				true,
				(Texture tex) => {
					cachedObj.OnLoadEnd(tex);
				}
			);
		}

		//引数のカードのテクスチャがキャッシュされていた場合にはそれを返すメソッド
		public static Texture GetCachedTexture(BattleCardBase card, BattleLogItem.CardTextureOption textureOption)
		{
			// Returns null when the key was never cached or its load has not finished.
			if (card.IsClass)
			{
				return GetCachedTextureClass(card.IsPlayer);
			}
			else
			{
				return GetCachedTextureCard(card.BaseParameter.NormalCardId, GetNeedEvolve(card.IsEvolution, textureOption));
			}
		}

		//引数のカードのテクスチャがキャッシュされていた場合にはそれを返すメソッド
		private static Texture GetCachedTextureCard(int cardID, bool isEvolve)
		{
			for (int i = 0, max = _cachedTextureCard.Count; i < max; ++i)
			{
				if (_cachedTextureCard[i]._cardID == cardID && _cachedTextureCard[i]._isEvolve == isEvolve)
				{
					return _cachedTextureCard[i]._tex;
				}
			}

			return null;
		}

		private static Texture GetCachedTextureClass(bool isPlayer)
		{
			for (int i = 0, max = _cachedTextureClass.Count; i < max; ++i)
			{
				if (_cachedTextureClass[i]._isPlayer == isPlayer)
				{
					return _cachedTextureClass[i]._tex;
				}
			}

			return null;
		}

		public static void Clear()
		{
			// Entries are destroyed before removal, so callbacks still pending only write to
			// detached entries and touch no UI target.
			for (int i = 0; i < _cachedTextureCard.Count; i++)
				_cachedTextureCard[i].OnDestroy();

			_cachedTextureCard.Clear();

			for (int i = 0; i < _cachedTextureClass.Count; i++)
				_cachedTextureClass[i].OnDestroy();

			_cachedTextureClass.Clear();
		}

		public static int GetCachedTextureNum()
		{
			// Pending entries count too, because an entry is added before its load starts.
			return _cachedTextureCard.Count + _cachedTextureClass.Count;
		}

		/// <summary>
		/// 表示テクスチャオプションによりテクスチャを切り替えるかどうか判定
		/// </summary>
		private static bool GetNeedEvolve(bool isEvolveCard, BattleLogItem.CardTextureOption textureOption)
		{
			bool isEvolution = isEvolveCard;

			//強制通常状態
			if (textureOption == BattleLogItem.CardTextureOption.ForceNormal)
			{
				isEvolution = false;
			}
			else if (textureOption == BattleLogItem.CardTextureOption.ForceEvolution)
			{
				isEvolution = true;
			}

			return isEvolution;
		}
	}
}
