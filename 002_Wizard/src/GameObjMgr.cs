/*
 * Owns the main and sub UI containers, which hang under the GameMgr host object, and creates
 * prefab or GameObject copies as children of a chosen parent. The parent can be one of those
 * containers, the camera container, the battle UI container, or the ToolboxGame UIManager and its
 * root. Most helpers go through NGUITools.AddChild; the camera-container helpers call Instantiate
 * and then reparent. Only the AddUIContainerChildPrefab overloads record their results, so
 * DisposeUIGameObj destroys just those objects. CreateUIContainer must run before the container
 * helpers, and it needs the GameMgr instance with its PrefabMgr and host object already set.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjMgr
{
	GameObject m_GameObj;
	GameObject m_UIContainer;
	Camera	   m_UIContainerCamera;
	GameObject m_SubUIContainer;
	Camera	   m_SubUICam;
	GameObject m_CameraContainer;

	/// <summary>
	/// Filled only by the AddUIContainerChildPrefab overloads and emptied by DisposeUIGameObj.
	/// </summary>
	IList<GameObject>	m_AddedUIGameObj = new List<GameObject>();

	public GameObjMgr(GameObject GameObj)
	{
		m_GameObj = GameObj;
	}

	// UIのコンテナを作成です
	public void CreateUIContainer()
	{
		// Each container is built only while its field is null, so repeat calls keep the existing
		// ones. Each prefab is loaded into PrefabMgr before CreateIns is asked for it.
		if( m_UIContainer == null )
		{
			GameMgr.PrefabMgrIns().Load( "Prefab/Container/_UIContainer");
			m_UIContainer = ( GameObject )GameMgr.PrefabMgrIns().CreateIns( "Prefab/Container/_UIContainer" );
			m_UIContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
		}
		
		if( m_SubUIContainer == null )
		{
			GameMgr.PrefabMgrIns().Load( "Prefab/Container/_SubUIContainer");
			m_SubUIContainer = ( GameObject )GameMgr.PrefabMgrIns().CreateIns( "Prefab/Container/_SubUIContainer" );
			m_SubUIContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			// The camera is found by the child name "Camera". If that child is missing, FindChild
			// returns null and GetComponent throws.
			m_SubUICam = m_SubUIContainer.transform.FindChild( "Camera" ).GetComponent<Camera>( ); //メインカメラの真下は汚染されるので別途Prefabを作成
		}
	}

	public void DisposeUIGameObj()
	{
		for( int i = 0; i < m_AddedUIGameObj.Count; i++ )
		{
			// Objects already destroyed elsewhere compare equal to null under Unity's overloaded
			// check, so they are skipped.
			if( m_AddedUIGameObj[i] != null )
			{
				if(m_AddedUIGameObj[i].GetComponent<Renderer>() != null)
					MonoBehaviour.Destroy( m_AddedUIGameObj[i].GetComponent<Renderer>().material );
				MonoBehaviour.Destroy( m_AddedUIGameObj[i] );
			}
		}

		// The list is cleared even for entries that were skipped as null.
		m_AddedUIGameObj.Clear();
	}

	// BattleUIContainerの子にする
	public GameObject AddBattleUIContainerChild(GameObject g){
		// The parent comes from BattleMgrBase.GetIns(), not from a field of this class.
		return NGUITools.AddChild( BattleMgrBase.GetIns().m_BtlUIContainer, g );	
	}
	// UIContainerの子にする。UI(のper)はGameObjMgr以下にしないといけない制限
	public GameObject AddUIContainerChild(GameObject GameObj)
	{
		return NGUITools.AddChild( this.m_UIContainer, GameObj );
	}

	// UIContainerの子にする。直接Prefabを指定するメソッド
	// クライアント側が指定したPrefabパスのものを持ってくるのでPrefabは簡単に作成してください
	// UIContainerの子にする。UI(のper)はGameObjMgr以下にしないといけない制限
	public GameObject AddUIContainerChildPrefab(string str)
	{	
		// The prefab is fetched by path from PrefabMgr. The new child is tracked so that
		// DisposeUIGameObj can destroy it.
		GameObject t = NGUITools.AddChild( this.m_UIContainer, GameMgr.PrefabMgrIns().Get( str ) );
		
		m_AddedUIGameObj.Add(t);
		
		return t;
	}
	public GameObject AddUIContainerChildPrefab(GameObject GameObj)
	{	
		GameObject t = NGUITools.AddChild( this.m_UIContainer, GameObj );
		
		m_AddedUIGameObj.Add(t);
		
		return t;
	}
	
	// SubUIContainerの子にする。UI(のper)はGameObjMgr以下にしないといけない制限
	public GameObject AddSubUIContainerChild(GameObject GameObj)
	{
		return NGUITools.AddChild( this.m_SubUIContainer, GameObj );
	}
	
	// SubUIContainerの子にする。直接Prefabを指定するメソッド
	// クライアント側が指定したPrefabパスのものを持ってくるのでPrefabは簡単に作成してください
	// SubUIContainerの子にする。UI(のper)はGameObjMgr以下にしないといけない制限
	public GameObject AddSubUIContainerChildPrefab(string str)
	{	
		// Unlike the main UI container overloads, this result is not tracked, so the caller must
		// destroy it.
		GameObject t = NGUITools.AddChild( this.m_SubUIContainer, GameMgr.PrefabMgrIns().Get( str ) );
		
		return t;
	}
	public GameObject AddSubUIContainerChildPrefab(GameObject GameObj)
	{
		return NGUITools.AddChild( this.m_SubUIContainer, GameObj );
	}
	
	// CameraContainerの子にする。Prefabを直接指定するメソッド
	// クライアント側が指定したPrefabパスのものを持ってくるので
	// Prefabは簡単に作成してください
	public GameObject AddCameraContainerChild(GameObject GameObj)
	{
		GameObject t = MonoBehaviour.Instantiate( GameObj ) as GameObject;

		t.transform.parent = this.m_CameraContainer.transform;

		return t;
	}

	// CameraContainerの子にする。直接Prefabを指定するメソッド
	// クライアント側が指定したPrefabパスのものを持ってくるので
	// Prefabは簡単に作成してください
	public GameObject AddCameraContainerChildPrefab(string str)
	{
		GameObject t = GameObject.Instantiate(GameMgr.PrefabMgrIns().Get( str ) )as GameObject;

		t.transform.parent = this.m_CameraContainer.transform;

		return t;
	}

	public GameObject AddUIManagerChildPrefab(GameObject gobj)
	{
		GameObject t = NGUITools.AddChild(Wizard.ToolboxGame.UIManager.gameObject ,gobj);

		return t;
	}

	public GameObject AddUIManagerChildPrefab(string str)
	{
		GameObject t = NGUITools.AddChild( Wizard.ToolboxGame.UIManager.gameObject, GameMgr.PrefabMgrIns().Get( str ) );

		return t;
	}

	public NguiObjs AddUIManagerChildPrefab(NguiObjs gobj)
	{
		GameObject t = NGUITools.AddChild(Wizard.ToolboxGame.UIManager.gameObject ,gobj.gameObject);

		// Returns the component on the new copy, not the NguiObjs that was passed in.
		return t.GetComponent<NguiObjs>();
	}

	public GameObject AddUIManagerRootChildPrefab(GameObject gobj)
	{
		GameObject t = NGUITools.AddChild(Wizard.ToolboxGame.UIManager.UIManagerRoot.gameObject ,gobj);

		return t;
	}

	public GameObject AddUIManagerRootChildPrefab(string str)
	{
		GameObject t = NGUITools.AddChild( Wizard.ToolboxGame.UIManager.UIManagerRoot.gameObject, GameMgr.PrefabMgrIns().Get( str ) );

		return t;
	}

	/// <summary>
	/// Describes the get game object.
	/// </summary>
	/// <returns>The game object.</returns>
	public GameObject GetGameObj()
	{
		return m_GameObj;
	}

	/// <summary>
	/// UIContainerを取得する
	/// </summary>
	public GameObject GetUIContainer()
	{
		return m_UIContainer;
	}

	/// <summary>
	/// UIContainerのカメラを取得する
	/// </summary>
	public Camera GetUIContainerCam()
	{
		return m_UIContainerCamera;
	}
	
	
	/// <summary>
	/// SubUIContainerを取得する
	/// </summary>
	public GameObject GetSubUIContainer()
	{
		return m_SubUIContainer;
	}
	
	/// <summary>
	/// SubUIContainerのカメラを取得する
	/// </summary>
	public Camera GetSubUICamera()
	{
		return m_SubUICam;
	}

	public GameObject GetCameraContainer()
	{
		return m_CameraContainer;
	}
}
