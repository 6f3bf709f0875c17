/*
 * Plain data holders for shop entries. A sale entry has a name, a path, a free flag and optional
 * crystal and rupy costs that are null when not set. A reward entry has a type, a detail id and a
 * count.
 */
using System;
using Cute;
using static Wizard.Data;

namespace Wizard
{
	public class ShopCommonSaleInfo
	{
		public ShopCommonSaleInfo()
		{
		}
		
		public string name { get; set; }

		public string path { get; set; }

		public bool isFree { get; set; }

        // nullable型
		public int? costCrystal { get; set; }

        // nullable型
        public int? costRupy { get; set; }
	}
    
    public class ShopCommonRewardInfo
    {
	    public ShopCommonRewardInfo()
	    {
	    }   

	    public int Type { get; set; }
	    
		public int DetailId { get; set; }
		
		public int Num { get; set; }
    }
}
