using UnityEngine;

/// <summary>
/// The parts of a battle card object that the card views and their effects reach: the wrapper
/// that is moved and turned, the collider, the parameter labels on the field and in the hand, the
/// frame effects and the meshes of the normal and evolved field card.
/// </summary>
public class CardTemplate : MonoBehaviour
{
	[SerializeField]
	public GameObject CardWrapObjTemp;

	[SerializeField]
	public BoxCollider Collider;

	[SerializeField]
	public GameObject CardNormalTemp;

	[SerializeField]
	public LODGroup CardNormalLodGroup;

	[SerializeField]
	public GameObject FieldNormalMeshTemp;

	[SerializeField]
	public GameObject FieldEvolMeshTemp;

	[SerializeField]
	public GameObject SkillIconTemp;

	/// <summary>Attack and life on the field card.</summary>
	[SerializeField]
	public UILabel AtkLabelTemp;

	[SerializeField]
	public UILabel LifeLabelTemp;

	/// <summary>Cost, attack and life on the card in the hand.</summary>
	[SerializeField]
	public UILabel NormalCostLabelTemp;

	[SerializeField]
	public UILabel NormalAtkLabelTemp;

	[SerializeField]
	public UILabel NormalLifeLabelTemp;

	[SerializeField]
	public GameObject FrameEffectNormal;

	[SerializeField]
	public GameObject FrameEffectEvolve;

	[SerializeField]
	public GameObject FrameEffectHandCard;

	[SerializeField]
	public GameObject _spellBoostFrameEffect;
}
