/*
 * On Start, puts the system text found under the serialized ID into this object's UILabel, if one
 * is present.
 */
using static Wizard.Data;
using UnityEngine;

public class StaticTextForUILabel : MonoBehaviour 
{
	[SerializeField]
	private string m_textID = string.Empty;

	private void Start()
	{
		UILabel target = GetComponent<UILabel> ();
		if ( target )
		{
			target.text = SystemText.Get(m_textID);
		}
	}
}
