/*
 * Unity component holding a serialized string array, GimicAudioList, set in the inspector.
 */
using UnityEngine;

public class AudioList : MonoBehaviour {
	[SerializeField]
	public string[] GimicAudioList;
}
