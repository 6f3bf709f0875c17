/*
 * Pairs a public UITexture reference with a texture name, defaulting to empty.
 */
using UnityEngine;

public class UIBase_Textuer : MonoBehaviour {

	public UITexture	texObj;
	public string		TextuerName = string.Empty;
}
