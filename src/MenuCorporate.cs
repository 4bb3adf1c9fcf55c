/*
 * Company ranking panel. Set writes the player's current total value into the "NovaMine" entry,
 * sorts all companies by worth and fills the score rows, highlighting the player's row, then shows
 * the traded-amount statistics. Start only localizes the stat names and wires up the leaderboard
 * button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuCorporate : MonoBehaviour
{
	public GameObject[] items; //score table items

	public Button btnLeaderboard;
	public Text txtStat1Val, txtStat2Val, txtStat3Val, txtStat4Val, txtStat5Val;
	public Text TxtStat1, TxtStat2, TxtStat3, TxtStat4, TxtStat5; //stat names

	//set UI values here
	public void Start() {
		TxtStat1.text = Core.GetLabel("R3");
		TxtStat2.text = Core.GetLabel("R10");
		TxtStat3.text = Core.GetLabel("R9");
		TxtStat4.text = Core.GetLabel("R5");
		TxtStat5.text = Core.GetLabel("R7");
		btnLeaderboard.onClick.AddListener(ShowLeaderboard);
	}

	//set data 
	public void Set() {
		//set your company's worth value
		Core.companies.Single(x=>x.Name == "NovaMine").TotalWorth = Core.GetTotalValue();

		//list current listed copmanies total worths
		List<Company> CompList = Core.companies.OrderByDescending(x=>x.TotalWorth).ToList();

		//set score table UI
		for (int i=0; i< CompList.Count(); i++) {
			// Rows are filled in rank order, so items needs at least as many entries as
			// Core.companies; each row's icon sprite is picked by the company ID suffix.
			items[i].transform.Find("TxtTitle").GetComponent<Text>().text = CompList[i].Name;
			items[i].transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite> ("Sprites/corporate_icon"+CompList[i].ID);
			items[i].transform.Find("TxtAmount").GetComponent<Text>().text = CompList[i].TotalWorth.ToString("N");
			// The player's row stays fully opaque, while the other rows get alpha 100 of 255.
			if (CompList[i].Name == "NovaMine")
				items[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			else
				items[i].GetComponent<Image>().color = new Color32(255, 255, 255, 100);
		}
		//set statics
		txtStat1Val.text = Core.tradedComponent.ToString("+#;-#;0");
		txtStat2Val.text = Core.tradedPanteniteOre.ToString("+#;-#;0");
		txtStat3Val.text = Core.tradedPantenite.ToString("+#;-#;0");
		txtStat4Val.text = Core.tradedWater.ToString("+#;-#;0");
		txtStat5Val.text = Core.tradedFood.ToString("+#;-#;0");
	}

	public void ShowLeaderboard() {
		GameManager.instance.playGamesScript.ShowLeaderboard();
	}
}
