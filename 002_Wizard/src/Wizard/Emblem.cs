/*
 * Models emblems the same way as titles: Emblem parses one master row and carries acquired and new
 * flags, and EmblemMgr stores them and finds one by ID, falling back to the default emblem.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	/// エンブレムの情報をまとめたクラスです。
	public class Emblem
	{
		private int _index = -1;
		
		public readonly int _id;
		public readonly bool _isSpecial;
		public readonly string _name;
		public readonly string _path;
		
		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }

		/// エンブレムの情報をまとめたクラスのコンストラクターです。
		public Emblem(string[] columns)
		{			
			// Columns in order: ID, special flag as an integer where 0 is false, key into the
			// emblem text table, image path.
			_id          = int.Parse( columns[_index += 1] );
			_isSpecial   = Convert.ToBoolean( int.Parse(columns[_index += 1]) );
			_name        = Data.Master.EmblemTextDic[columns[_index += 1]];
			_path        = columns[_index += 1];
			
			// Acquired state is read from loaded player data at construction; later changes go
			// through Acquired.
			IsAcquired         = Data.Load.data.IsAcquiredEmblem( _id );
			IsNew              = false;
		}

		/// エンブレムを獲得するメソッドです。
		public void Acquired()
		{
			// IsNew is set only on the change from not acquired to acquired.
			if (!IsAcquired)
			{
				IsAcquired = true;
				IsNew = true;
			}
		}

		/// 「NEW」を消すメソッドです。
		public void UnsetNew()
		{
			IsNew = false;
		}

		/// 「NEW」をつけるメソッドです。
		public void SetNew()
		{
			IsNew = true;
		}
	}

	/// エンブレムの情報を管理するクラスです。
	public class EmblemMgr
	{
		private List<Emblem> _list = new List<Emblem>();

		/// エンブレムの情報を管理するクラスのコンストラクターです。
		public EmblemMgr()
		{
		}

		/// エンブレムの情報を追加するメソッドです。
		public void Add(Emblem emblem)
		{
			_list.Add( emblem );
		}

		/// マスターに登録されているエンブレムの情報のリストを返すメソッドです。
		public List<Emblem> GetList()
		{
			return _list;
		}

		/// 指定したエンブレムIDのエンブレム情報を返すメソッドです。
		public Emblem Get(int id)
		{
			Emblem res = _list.Find
			(
				delegate(Emblem x)
				{
					return x._id == id;
				}
			);

			// A missing ID falls back to the default emblem once; null comes back only if the
			// default ID is not in the list either.
			if (res == null && id != Data.Load.data._defaultEmblemId) res = Get(Data.Load.data._defaultEmblemId); // デフォルト値
		
			return res;
		}

		/// 指定したエンブレムIDのエンブレム情報のパスを返すメソッドです。
		public string GetResourcePath(int id)
		{
			return Get( id )._path;
		}

		/// 指定したエンブレムIDのエンブレム情報を獲得状態にするメソッドです。
		public void Acquired( int id )
		{
			// Acquired, UnsetNew and SetNew all act on Get's result, so an unknown ID changes the
			// default emblem instead.
			Get( id ).Acquired();
		}

		/// 指定したエンブレムIDのエンブレムの「NEW」を消すメソッドです。
		public void UnsetNew( int id )
		{
			Get( id ).UnsetNew();
		}

		/// 指定したエンブレムIDのエンブレムの「NEW」をつけるメソッドです。
		public void SetNew( int id )
		{
			Get( id ).SetNew();
		}
	}
}
