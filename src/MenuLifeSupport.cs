/*
 * Life-support panel. Set pulls stored amounts, per-building production and use, worker
 * consumption and the three state values from Core, then pushes them into texts, fill bars and
 * status badges. Nothing here refreshes on its own, so Set must be called again whenever the
 * numbers change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuLifeSupport : MonoBehaviour
{
	//bars
	public Text txtStorage0, txtStorage1, txtStorage2;

	//consume - generate _ values
	public Text txtValue0, txtValue1, txtValue2, txtValue3;

	//worker consumptions
	public Text txtCons0, txtCons1, txtCons2;

	//fillamounts
	public Image imgStorage0, imgStorage1, imgStorage2;

	//status images
	public Image imgStateWater, imgStateOxygen, imgStateFood;


	//all UI texts will be set according to Core sets
	public void Set()
	{
		txtStorage0.text = Core.water + "/" + Core.waterStorage;
		txtStorage1.text = Core.food + "/" + Core.foodStorage;
		txtStorage2.text = Core.worker + "/" + Core.workerStorage;

		// Greenhouse water counts only negative WaterConsumption from slots with level above zero,
		// and the sign of the sum is kept by the format; the oxygen generator line below works the
		// same way.
		txtValue0.text = Core.slots.Where(x=>x.WaterConsumption < 0 && x.level > 0 && x.id == Settings.ID_GREENHOUSE).Select(x=>x.WaterConsumption).Sum().ToString("+#;-#;0");
		txtValue1.text = Core.slots.Where(x=>x.FoodConsumption > 0 && x.level > 0).Select(x=>x.FoodConsumption).Sum().ToString("+#;-#;0");
		txtValue2.text = Core.slots.Where(x=>x.WaterConsumption < 0 && x.level > 0 && x.id == Settings.ID_OXYGEN_GENERATOR).Select(x=>x.WaterConsumption).Sum().ToString("+#;-#;0");
		txtValue3.text = Core.slots.Where(x=>x.OxygenConsumption > 0 && x.level > 0).Select(x=>x.OxygenConsumption).Sum().ToString("+#;-#;0");

		// The product is truncated toward zero before the minus sign is added, so 3.5 displays as
		// "-3".
		txtCons0.text = "-" + (int)(Core.worker*Config.multiplierWaterConsp);
		txtCons1.text = "-" + (int)(Core.worker*Config.multiplierOxygenConsp);
		txtCons2.text = "-" + (int)(Core.worker*Config.multiplierFoodConsp);

		// The float cast keeps the fill fractional; integer division would give 0 until storage is
		// full.
		imgStorage0.fillAmount = Core.water/(float)Core.waterStorage;
		imgStorage1.fillAmount = Core.food/(float)Core.foodStorage;
		imgStorage2.fillAmount = Core.worker/(float)Core.workerStorage;

		SetStateImage(imgStateWater, Core.stateWater);
		SetStateImage(imgStateOxygen, Core.stateOxygen);
		SetStateImage(imgStateFood, Core.stateFood);
	}

	private void SetStateImage(Image img, Enums.LifeSupportState state) {
		
		Text txt = img.transform.Find("Text").GetComponent<Text>();

		// Until objective set 4 is reached, every badge shows gray with the "---" label, whatever
		// the state.
		if (Core.currentObjectiveSet < 4) {
			img.color = Settings.colorThemeGray;
			txt.text = Core.GetLabel("---");
			return;
		}

		switch (state) {
			case Enums.LifeSupportState.Dangerous :
				img.color = Settings.colorRed;
				txt.text = Core.GetLabel("DANGEROUS");
				break;
			case Enums.LifeSupportState.Poor :
				img.color = Settings.colorThemeOrange;
				txt.text = Core.GetLabel("POOR");
				break;
			case Enums.LifeSupportState.Good :
		        img.color = Settings.colorThemeYellow;
				txt.text = Core.GetLabel("GOOD");
				break;
			// VeryGood and Excellent share the green colour and differ only in their label.
			case Enums.LifeSupportState.VeryGood :
		        img.color = Settings.colorGreen;
				txt.text = Core.GetLabel("VERY_GOOD");
				break;
			case Enums.LifeSupportState.Excellent :
		        img.color = Settings.colorGreen;
				txt.text = Core.GetLabel("EXCELLENT");
				break;
		}
	}
}
