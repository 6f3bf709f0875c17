/*
 * Hooks this object's NGUI click and/or press events so that each one switches m_scene to the
 * state m_stateTable[(int)m_openIdx]. If no scene is assigned, it prints a message and registers
 * nothing.
 */
using UnityEngine;

public class MecanimChangeState : MonoBehaviour 
{
	[SerializeField] private MecanimSceneBase m_scene;
	[SerializeField] private MecanimStateBase[] m_stateTable;
	[SerializeField] private float m_openIdx;
	[SerializeField] private bool m_onPress;
	[SerializeField] private bool m_onClick = true;

	void Start () 
	{
		if( !m_scene )
		{
			print( "MecanimSceneBaseをセットしてください" );
			return;
		}

		if( m_onClick ){
			UIEventListener.Get(gameObject).onClick += OnClickFunc;
		}

		if (m_onPress) {
			UIEventListener.Get(gameObject).onPress += OnPressFunc;
		}
	}

	private void OnClickFunc(GameObject g )
	{
		// The float index is truncated toward zero, so 1.7 selects element 1.
		m_scene.ChangeState( m_stateTable[ (int)m_openIdx ], false, false );
	}

	private void OnPressFunc(GameObject g, bool state) {
		m_scene.ChangeState( m_stateTable[ (int)m_openIdx ], false, false );
	}
}
