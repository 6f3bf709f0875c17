/*
 * Generic base for scene singletons. The static instance property returns a cached T; on first
 * access it finds one in the loaded scene with FindObjectOfType and logs an error if none exists.
 * Awake runs the same lookup, so the cache is filled when the object wakes. Unity's == treats a
 * destroyed object as null, so the lookup runs again after the cached object is destroyed.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	// 排他制御・インスタンス
	private static T _instance;

	// 初期化前のGetSceneリクエストを保存する為のフラグ
	protected bool _isRedy = false;

	/// <summary>
	/// このシングルトンクラスのインスタンス
	/// </summary>
	public static T instance
	{
		get
		{
			
			//まだ設定されてなければ、シーン内から取ってくる
			if( _instance == null )
			{
				// FindObjectOfType returns some active object of type T, so if the scene holds
				// several, this code does not decide which one is picked.
				_instance = (T)FindObjectOfType(typeof(T));
				
				// nullだったら......
				if( _instance == null )
				{
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// インスタンスがあるか
	/// </summary>
	/// <returns></returns>
	public static bool IsInstanceEmpty(){ return ( _instance == null ); }

	/// <summary>
	/// 初期化が済んでるか
	/// </summary>
	public bool isRedy { get{ return _isRedy; } }

	void Awake()
	{
		// インスタンスが無かったら
		if (_instance == null) {
			
			//まだ設定されてなければ、シーン内から取ってくる
			if( _instance == null )
			{
				// The lookup goes through the scene rather than using this, so the cached instance
				// can be another T already present.
				_instance = (T)FindObjectOfType(typeof(T));
				
				// nullだったら......
				if( _instance == null )
				{
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
		}
	}
}
