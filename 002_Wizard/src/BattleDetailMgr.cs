using UnityEngine;

/// <summary>
/// The card detail objects of the battle scene: the detail panel and the normal, field and skill
/// detail views.
/// </summary>
public class BattleDetailMgr
{
	public DetailPanelControl m_DetailPanelControl;
	public GameObject m_DetailNormal;
	public GameObject m_DetailField;
	public GameObject m_DetailSkill;

	public BattleDetailMgr(DetailPanelControl detailPanelControl, GameObject detailNormal, GameObject detailField, GameObject detailSkill)
	{
		m_DetailPanelControl = detailPanelControl;
		m_DetailNormal = detailNormal;
		m_DetailField = detailField;
		m_DetailSkill = detailSkill;
	}
}
