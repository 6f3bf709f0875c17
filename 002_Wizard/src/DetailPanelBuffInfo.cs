/*
 * Puts a name into one serialized label and buff text, through SetWrapText, into another, and
 * exposes that buff label.
 */
using UnityEngine;

public class DetailPanelBuffInfo : MonoBehaviour
{
// Fields
[SerializeField] private UILabel m_charName;
[SerializeField] private UILabel m_buff;

    // キャラ名
	public void SetLabel(string charName , string buff )
	{
		m_charName.text = charName;
		m_buff.SetWrapText( buff );
	}
	public UILabel GetLabel()
	{
	    return m_buff;
	}
}
