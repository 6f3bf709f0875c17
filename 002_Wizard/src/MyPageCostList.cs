/*
 * Counts cards per cost, from either deck card objects or card ids, and draws the counts as a bar
 * chart of eight columns. Costs of 8 and above share the last bucket.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MyPageCostList : UIBase {

	/// <summary>
	/// Slots 0 to 8; slot 0 is counted but never drawn, because every display loop starts at 1.
	/// </summary>
	private const int max = 9;
	public float ListXSpace = 36;

	[SerializeField] private NguiObjs originalObj;

	private NguiObjs[] CostObjs;

	private bool firstSetting = false;

	/// <summary>
	/// マイページのデッキ一覧から、プレイヤーが持っているカードのコスト数を調べて入力
	/// </summary>
	/// <param name="list">List.</param>
	public void openCostList( List<UIBase_CardManager.CardObjData> list)
	{	
		int[] costs = new int[max];
		// Entries whose object is missing or inactive are skipped. Cost is parsed from a string,
		// and each entry adds its cardNum copies.
		foreach( var data in list)
		{
			// GameObjectが空だったらカードが存在していないと認識

			if( data.CardObj == null)
			{
				continue;
			}

			if( data.CardObj.activeSelf == false)
			{
				continue;
			}

			int num = Int32.Parse( data.Cost);
			if( num >= 8) {
				// ８以上は全部いちいれば良い
				costs[8] = costs[8] + data.cardNum;
			}
			else
			{
				// コスト格納
				costs[num] = costs[num] + data.cardNum;
			}
		}



		// costsを使用して棒グラフを作る
		settingLabels(costs);
	}

	/// <summary>
	/// 合成画面の一覧から、プレイヤーが持っているカードのコスト数を調べて入力
	/// </summary>
	public void openCostListId( List<int> list){
		int[] costs = new int[max];
		foreach( var cardData in list ) {
			// Each id in the list counts as one card.
			int num = Wizard.CardMaster.GetInstance().GetCardParameterFromId(cardData).Cost;
			// ８以上は全部いちいれば良い
			if( num >= 8) {
				costs[8]++;
			} else {
				costs[num]++;
			}
		}
		// costsを使用して棒グラフを作る
		settingLabels(costs);
	}

	private void settingLabels(int[] costs)
	{
		// 初回起動時
		if( !firstSetting)
		{
			firstSetting = true;
			// バーは８個
			CostObjs = new NguiObjs[ max];
			originalObj.gameObject.SetActive( false);
			for( int i = 1; i < CostObjs.Length; i++)
			{
				CostObjs[ i] = GameObject.Instantiate( originalObj) as NguiObjs;
				CostObjs[ i].transform.parent = base.transform;
				CostObjs[ i].transform.localScale = new Vector3( 1, 1, 1);
				CostObjs[ i].transform.localPosition = new Vector3( ListXSpace * i, 0, 0);
				CostObjs[ i].labels[0].text = "" + i;
				CostObjs[ i].gameObject.SetActive( true);

				// 8のものは表記に注意
				if( i >= 8){
					CostObjs[ i].labels[0].text = "8+";
				}
			}
		}

		// テキストの最大値取得
		int high = 0;
		// The tallest count becomes the 100% reference for every bar.
		for( int i = 1; i < CostObjs.Length; i++)
		{
			CostObjs[ i].labels[1].text = "" + costs[ i];
			if( costs[i] > high)
			{
				high = costs[i];
			}
		}

		for( int i = 1; i < CostObjs.Length; i++)
		{
			Vector3 vector = CostObjs[i].labels[1].transform.localPosition;
			// A zero count flattens the bar and leaves the label at its base height of 25.
			if( costs[i] == 0)
			{
				CostObjs[i].sprites[0].transform.localScale= new Vector3( 1f, 0f , 1);
				CostObjs[i].labels[1].transform.localPosition = new Vector3( vector.x, 25, vector.z);
			}
			else
			{
				// バーの大きさ最小が0.2なので、20%の底上げがかかる。なので、0にくる可能性はないから、最低の数値は1になる！！
				CostObjs[i].sprites[0].transform.localScale= new Vector3( 1, 0.2f + 0.8f* Mathf.Max( ( ( float)costs[i])/( ( float)high), 0.0f), 1);
				CostObjs[i].labels[1].transform.localPosition = new Vector3( vector.x, 25 + 55* Mathf.Max( ( ( float)costs[i])/( ( float)high), 0.0f), vector.z);
			}


			CostObjs[i].labels[1].text = "" + costs[ i];
		}
	}
}
