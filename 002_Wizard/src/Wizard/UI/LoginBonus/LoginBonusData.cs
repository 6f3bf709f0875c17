/*
 * Turns login campaign JSON into typed objects for the login bonus code. Each of the three classes
 * stores the JsonData it is given and fills its properties only when Convert is called, so
 * properties read before that hold defaults: 0, false, null or DateTime.MinValue. ContinuousData
 * reads an ID and rewards, NormalData adds a title, the current reward index and a next-reward
 * flag, and SpecialData adds start and end times and a background image name.
 */
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
	using System;
	using System.Collections.Generic;
	using LitJson;

	/// 常設ログインキャンペーンデータの共通オブジェクトです。
	public class ContinuousData
	{
		LitJson.JsonData _info;
		public ContinuousData( LitJson.JsonData info )
		{
			this._info = info;
		}

		/// キャンペーンIDを返すプロパティです。
		public int Id { get; private set; }

		/// 報酬のリストを返すプロパティです。
		public List<Reward> RewardList { get; private set; }

		/// キャンペーンデータ本体を変換して、パースするメソッドです。
		public void Convert()
		{
			this.Id = this._info["campaign_id"].ToInt();
			// A fresh list on each call, so calling Convert twice does not duplicate rewards.
			this.RewardList = new List<Reward>();

			var counter = this._info["reward"].Count;
			for ( int i = 0; i < counter; i++ )
			{
				// One Reward per element of the reward array, in array order.
				this.RewardList.Add( new Reward( _info["reward"][i] ) );
			}
		}
	}

	/// 常設ログインキャンペーンデータを管理するクラスです。
	public class NormalData
	{
		LitJson.JsonData _info;
		public NormalData( LitJson.JsonData info )
		{
			this._info = info;
		}

		/// キャンペーンIDを返すプロパティです。
		public int Id { get; private set; }

		/// キャンペーンの名前を返すプロパティです。
		public string Title { get; private set; }

		/// 今回のログイン報酬のインデックスを返すプロパティです。
		public int ThisTimeRewardIndex { get; private set; }

		/// 次回のログイン報酬があるかどうかを返すプロパティです。
		public bool IsExistNextTimeReward { get; private set; }

		/// 報酬のリストを返すプロパティです。
		public List<Reward> RewardList { get; private set; }

		/// キャンペーンデータ本体を変換して、パースするメソッドです。
		public void Convert()
		{
			this.Id = this._info["campaign_id"].ToInt();
			this.Title = this._info["name"].ToString();
			// Subtracts one from now_count, e.g. 3 becomes index 2 into RewardList; a count of 0
			// gives -1.
			this.ThisTimeRewardIndex = this._info["now_count"].ToInt() - 1;
			this.IsExistNextTimeReward = this._info["is_next_reward"].ToBoolean();
			this.RewardList = new List<Reward>();

			var counter = this._info["reward"].Count;
			for ( int i = 0; i < counter; i++ )
			{
				// Same reward parsing as ContinuousData, repeated here.
				this.RewardList.Add( new Reward( _info["reward"][i] ) );
			}
		}
	}

	/// ログインキャンペーンデータを管理するクラスです。
	public class SpecialData
	{
		LitJson.JsonData _info;
		public SpecialData( LitJson.JsonData info )
		{
			this._info = info;
		}

		/// キャンペーンIDを返すプロパティです。
		public int Id { get; private set; }

		/// キャンペーンの名前を返すプロパティです。
		public string Title { get; private set; }

		/// 今回のログイン報酬のインデックスを返すプロパティです。
		public int ThisTimeRewardIndex { get; private set; }

		/// キャンペーン開始時刻を返すプロパティです。
		public DateTime StartDate { get; private set; }

		/// キャンペーン終了時刻を返すプロパティです。
		public DateTime EndDate { get; private set; }

		/// 背景画像の名前を返すプロパティです。
		public string BgImageName { get; private set; }

		/// 報酬のリストを返すプロパティです。
		public List<Reward> RewardList { get; private set; }

		/// キャンペーンデータ本体を変換して、パースするメソッドです。
		public void Convert()
		{
			this.Id = this._info["campaign_id"].ToInt();
			this.Title = this._info["name"].ToString();
			// Same offset as NormalData: now_count minus one.
			this.ThisTimeRewardIndex = this._info["now_count"].ToInt() - 1;
			// DateTime.Parse uses the current culture and throws when the text is not a
			// recognizable date.
			this.StartDate = DateTime.Parse(this._info["start_date"].ToString());
			this.EndDate = DateTime.Parse(this._info["end_date"].ToString());
			// Only the image name is kept; loading the image happens elsewhere.
			this.BgImageName = this._info["img"].ToString();
			this.RewardList = new List<Reward>();
			var counter = this._info["reward"].Count;
			for ( int i = 0; i < counter; i++ )
			{
				this.RewardList.Add( new Reward( _info[ "reward" ][ i ] ) );
			}
		}
	}
}
