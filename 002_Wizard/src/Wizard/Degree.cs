/*
 * Describes player titles loaded from master rows and tracks whether each is acquired and newly
 * acquired. DegreeMgr holds every Degree in a list, looks one up by ID with a fallback to the
 * default title, and forwards acquire and new-flag changes to it.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 称号の情報をまとめたクラス
	/// </summary>
	public class Degree
	{
		private int _index = -1;
		
		public readonly int _id;
		public readonly bool _isSpecial;
		public readonly string _name;
		public readonly string _path;
		
		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }

		/// <summary>
		/// 称号の情報をまとめたクラスのコンストラクター
		/// </summary>
		public Degree(string[] columns)
		{			
			// Columns are read in fixed order: ID, special flag, text key, image path; _index
			// starts at -1 so the first += 1 reads column 0.
			_id          = int.Parse( columns[_index += 1] );
			// The flag column is parsed as an integer, so "0" gives false and any other integer
			// gives true.
			_isSpecial   = Convert.ToBoolean( int.Parse(columns[_index += 1]) );
			// The third column is a key into the title text table, not the display name itself.
			_name        = Data.Master.DegreeTextDic[columns[_index += 1]];
			_path        = columns[_index += 1];
			
			// The starting acquired state comes from loaded player data; IsNew always starts
			// false.
			IsAcquired         = Data.Load.data.IsAcquiredDegree( _id );
			IsNew              = false;
		}

		/// <summary>
		/// 称号を獲得する
		/// </summary>
		public void Acquired()
		{
			// Only the first acquisition raises IsNew; acquiring an owned title changes nothing.
			if (!IsAcquired)
			{
				IsAcquired = true;
				IsNew = true;
			}
		}

		/// <summary>
		/// 新規獲得フラグを落とす
		/// </summary>
		public void UnsetNew()
		{
			IsNew = false;
		}

		/// <summary>
		/// 新規獲得フラグを立てる
		/// </summary>
		public void SetNew()
		{
			IsNew = true;
		}
	}

	/// <summary>
	/// 称号の情報を管理するクラス
	/// </summary>
	public class DegreeMgr
	{
		private List<Degree> _list = new List<Degree>();

		/// <summary>
		/// 称号の情報を管理するクラスのコンストラクター
		/// </summary>
		public DegreeMgr()
		{
		}

		/// <summary>
		/// 称号の情報を追加する
		/// </summary>
		public void Add(Degree degree)
		{
			_list.Add( degree );
		}

		/// <summary>
		/// 称号の情報を取得する
		/// </summary>
		public List<Degree> GetList()
		{
			return _list;
		}

		/// <summary>
		/// 称号の情報（Degree）を称号のIDで取得する
		/// </summary>
		public Degree Get(int id)
		{
			Degree res = _list.Find
			(
				delegate(Degree x)
				{
					return x._id == id;
				}
			);

			// Unknown IDs resolve to the default title; the ID check stops the recursion, so the
			// result is null only when the default is missing too.
			if (res == null && id != Data.Load.data._defaultDegreeId) res = Get(Data.Load.data._defaultDegreeId); // デフォルト値
		
			return res;
		}

		/// <summary>
		/// 称号の画像パスを称号のIDで取得する
		/// </summary>
		public string GetResourcePath(int id)
		{
			// Uses the same fallback, so an unknown ID returns the default title's path.
			return Get( id )._path;
		}

		/// <summary>
		/// 称号のIDで対象の称号を獲得する
		/// </summary>
		public void Acquired( int id )
		{
			Get( id ).Acquired();
		}

		/// <summary>
		/// 称号のIDで対象の称号の新規獲得フラグを落とす
        /// </summary>
		public void UnsetNew( int id )
		{
			Get( id ).UnsetNew();
		}

		/// <summary>
		/// 称号のIDで対象の称号の新規獲得フラグを立てる
		/// </summary>
		public void SetNew( int id )
		{
			Get( id ).SetNew();
		}
	}
}
