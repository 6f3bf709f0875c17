/*
 * Fills the header labels that show what a two-pick entry costs in each of three currencies and
 * how much of each the player holds. It reads arena data entry 0 and PlayerStaticData on every
 * OnEnable, so the numbers refresh each time the object is shown.
 */
using UnityEngine ;

using Wizard ;

public class TwoPickHeadLine : MonoBehaviour {

	[SerializeField]
	private UILabel	TicketName	= null ;
	[SerializeField]
	private UILabel	TicketNumTitle	= null ;
	[SerializeField]
	private UILabel	TicketNum	= null ;
	[SerializeField]
	private UILabel	TicketCost	= null ;
	[SerializeField]
	private UILabel	RupyName	= null ;
	[SerializeField]
	private UILabel	RupyNumTitle	= null ;
	[SerializeField]
	private UILabel	RupyNum	= null ;
	[SerializeField]
	private UILabel	RupyCost	= null ;
	[SerializeField]
	private UILabel	CrystalName	= null ;
	[SerializeField]
	private UILabel	CrystalNumTitle	= null ;
	[SerializeField]
	private UILabel	CrystalNum	= null ;
	[SerializeField]
	private UILabel	CrystalCost	= null ;

	//--------------------------------------------------
	// Unity standard methods.
	//--------------------------------------------------

	void OnEnable()
	{
		// Assumes Data.ArenaActiveList.dataArray has at least one entry; an empty array throws
		// IndexOutOfRangeException here.
		int nTicketCost = Data.ArenaActiveList.dataArray[0].ticketCost;
		int nRupyCost = Data.ArenaActiveList.dataArray[0].rupyCost;
		int nCrystalCost = Data.ArenaActiveList.dataArray[0].cost;

		SystemText systemText = Wizard.Data.SystemText;

		this.TicketName.text	= systemText.Get("Common_0114");
		this.TicketNumTitle.text	= systemText.Get("Shop_0044");
		this.TicketNum.text		= Data.ArenaActiveList.dataArray[0].ticketNum.ToString();
		// The cost is passed as the single substitution argument to the system text template.
		this.TicketCost.text	= systemText.Get("Arena_0045", new string[]{ nTicketCost.ToString() });
		this.RupyName.text		= systemText.Get("Common_0115");
		this.RupyNumTitle.text	= systemText.Get("Shop_0044");
		// The held ticket count comes from arena data, while rupy and crystal holdings come from
		// PlayerStaticData.
		this.RupyNum.text		=    PlayerStaticData.UserRupyCount.ToString();
		this.RupyCost.text		= systemText.Get("Arena_0047", new string[]{ nRupyCost.ToString() });
		this.CrystalName.text	= systemText.Get("Common_0201");
		this.CrystalNumTitle.text	= systemText.Get("Shop_0044");
		this.CrystalNum.text	=    PlayerStaticData.UserCrystalCount.ToString();
		this.CrystalCost.text	= systemText.Get("Arena_0046", new string[]{ nCrystalCost.ToString() });
	}

}
