/*
 * Runs the resource trade panel. ResetSliders prepares each slider from current stock and storage,
 * ValueChangeCheck turns slider moves into quantities and a credit total, and ExecuteTrade
 * validates and applies them. Each slider's Background1 image fill records the stock level when
 * the panel opened, and the gap between that fill and the handle is the amount traded. Moving a
 * handle below the fill sells, while moving it above buys; the total fields carry the result from
 * the check to the trade button.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;

public class TradeMenu : MonoBehaviour {
	/// <summary>
	/// The sum of each quantity times its Core trade rate, as shown in txtTotal.
	/// </summary>
	float totalCost = 0;
	
	int totalPanteniteOre =0;
	int totalPantenite =0;
	int totalWater =0;
	int totalFood =0;
	int totalComponent =0;

	/// <summary>
	/// Storage capacities that turn slider fractions into units; they are set in ResetSliders.
	/// </summary>
	int maxPantenite =0;
	int maxPanteniteOre =0;
	int maxComponent =0;
	int maxWater =0;
	int maxFood =0;
	
	public Button btnExecute;
    public Button btnClose;

    public Text txtTitle;
    public Text txtDesc;
	public Text txtTotal;

    public Text txtTotalWorker;

	public Text txtTitle0;
	public Text txtTotal0;
	public Slider slider0;

	public Text txtTitle1;
	public Text txtTotal1;
	public Slider slider1;

	public Text txtTitle2;
	public Text txtTotal2;
	public Slider slider2;

	public Text txtTitle3;
	public Text txtTotal3;
	public Slider slider3;

    public Text txtTitle4;
    public Text txtTotal4;
    public Slider slider4;

	public Text txtCurrent0;
	public Text txtCurrent1;
	public Text txtCurrent2;
	public Text txtCurrent3;
	public Text txtCurrent4;

	void Start()
	{
		btnExecute.onClick.AddListener(ExecuteTrade);
        btnClose.onClick.AddListener(Close);

		slider0.onValueChanged.AddListener(delegate {ValueChangeCheck(); });
		slider1.onValueChanged.AddListener(delegate {ValueChangeCheck(); });
		slider2.onValueChanged.AddListener(delegate {ValueChangeCheck(); });
		slider3.onValueChanged.AddListener(delegate {ValueChangeCheck(); });
        slider4.onValueChanged.AddListener(delegate { ValueChangeCheck(); });

		txtTitle0.text = Core.GetLabel ("R9");
		txtTitle1.text = Core.GetLabel ("R10");
		txtTitle2.text = Core.GetLabel ("R5");
		txtTitle3.text = Core.GetLabel ("R7");
		txtTitle4.text = Core.GetLabel ("R3");

		txtCurrent0.text = string.Empty;
		txtCurrent1.text = string.Empty;
		txtCurrent2.text = string.Empty;
		txtCurrent3.text = string.Empty;
		txtCurrent4.text = string.Empty;
	}

	/// <summary>
	/// Zeroing the handles first also fires ValueChangeCheck through the listeners, while the
	/// capacities still hold their previous values.
	/// </summary>
	public void ResetSliders()
	{
		slider0.value = 0;
		slider1.value = 0;
		slider2.value = 0;
		slider3.value = 0;
		slider4.value = 0;

        int workerCost = 0;
        // Runs only when Core.workerStorage is positive. The worker cost is 10 with no workers,
        // otherwise a random 2 to 9 because the int Range excludes 10, and the HAB slots are
        // passed to Core.UpdateStorageMods.
        if(Core.workerStorage > 0)
        {
            var habs = Core.slots.Where(x => x.id == Settings.ID_HAB).ToList();
            if(Core.worker == 0)
            {
                workerCost = 10;
            }
            else
            {
                workerCost = UnityEngine.Random.Range(2, 10);
            }
            Core.UpdateStorageMods(workerCost, habs);

            txtDesc.text = Core.GetLabel("W7", workerCost.ToString());
        }

        // The format shows +7 for 7 and 0 for zero; zero is shown when there is no worker storage.
        txtTotalWorker.text = workerCost.ToString("+#;-#;0");

        maxPanteniteOre = Core.panteniteOreStorage;
        maxPantenite = Core.panteniteStorage;
        maxComponent = Core.componentStorage;
        // Food and water capacity are summed over slots by storage type rather than read from
        // Core.
        maxFood = Core.slots.Where(x => x.storageType == Enums.ResourceType.Food).Sum(x => x.Storage);
        maxWater = Core.slots.Where(x => x.storageType == Enums.ResourceType.Water).Sum(x => x.Storage);

		// With no ore capacity the component slider is hidden too, even if component storage
		// exists.
		if(maxPanteniteOre == 0)
        {
            slider0.gameObject.SetActive(false);
            slider4.gameObject.SetActive(false);
        }
		else
		{
            slider0.gameObject.SetActive(true);
            // The handle is set to the stock fraction and then copied into the fill. For example,
            // 50 ore of 200 gives 0.25.
            slider0.value = (float)Core.panteniteOre / maxPanteniteOre;
            slider0.transform.Find("Background1").GetComponent<Image>().fillAmount = slider0.value;

            if (maxComponent == 0)
            {
                slider4.gameObject.SetActive(false);
            }
            else
            {
                slider4.gameObject.SetActive(true);
                slider4.value = (float)Core.component / maxComponent;
                slider4.transform.Find("Background1").GetComponent<Image>().fillAmount = slider4.value;
            }
		}

		if(maxPantenite == 0)
			slider1.gameObject.SetActive(false);
		else
		{
			slider1.gameObject.SetActive(true);
            slider1.value = (float)Core.pantenite / maxPantenite;
            slider1.transform.Find("Background1").GetComponent<Image>().fillAmount = slider1.value;
		}
		
		if(maxWater == 0)
			slider2.gameObject.SetActive(false);
		else
		{
			slider2.gameObject.SetActive(true);
            slider2.value = (float)Core.water / maxWater;
            slider2.transform.Find("Background1").GetComponent<Image>().fillAmount = slider2.value;
		}

		if(maxFood == 0)
			slider3.gameObject.SetActive(false);
		else
		{
			slider3.gameObject.SetActive(true);
            slider3.value = (float)Core.food / maxFood;
            slider3.transform.Find("Background1").GetComponent<Image>().fillAmount = slider3.value;
		}

        // The ore and pantenite handles drop to zero, so their whole stock is offered for sale by
        // default. Water, food and components start at their current level and so trade nothing.
        slider0.value = 0;
        slider1.value = 0;

        ValueChangeCheck();
	}

	public void ValueChangeCheck()
	{		
		// Each quantity is the fill minus the handle, times capacity, truncated toward zero. For
		// example, fill 0.25, handle 0.1 and capacity 200 give 30 sold, while a handle at 0.4
		// gives -30, a purchase.
		totalPanteniteOre = (int)((slider0.transform.Find("Background1").GetComponent<Image>().fillAmount - slider0.value) * maxPanteniteOre);
		totalPantenite = (int)((slider1.transform.Find("Background1").GetComponent<Image>().fillAmount - slider1.value) * maxPantenite);
		totalWater = (int)((slider2.transform.Find("Background1").GetComponent<Image>().fillAmount - slider2.value) * maxWater);
		totalFood = (int)((slider3.transform.Find("Background1").GetComponent<Image>().fillAmount - slider3.value) * maxFood);
		totalComponent = (int)((slider4.transform.Find("Background1").GetComponent<Image>().fillAmount - slider4.value) * maxComponent);

        // Before objective set 2, components cannot be traded, and maxComponent stays zero until
        // the next ResetSliders.
        if (Core.currentObjectiveSet < 2)
        {
            totalComponent = 0;
            maxComponent = 0;
        }
		
		// Shows the amount that would remain, which is the handle times capacity.
		txtCurrent0.text = (slider0.value * maxPanteniteOre).ToString("0");
		txtCurrent1.text = (slider1.value * maxPantenite).ToString("0");
		txtCurrent2.text = (slider2.value * maxWater).ToString("0");
		txtCurrent3.text = (slider3.value * maxFood).ToString("0");
        txtCurrent4.text = (slider4.value * maxComponent).ToString("0");
		
		ColorTexts(totalPanteniteOre, txtTotal0);
		ColorTexts(totalPantenite, txtTotal1);
		ColorTexts(totalWater, txtTotal2);
		ColorTexts(totalFood, txtTotal3);
		ColorTexts(totalComponent, txtTotal4);

		txtTotal0.text = totalPanteniteOre.ToString("0") + " x " + Core.tradeRatePanteniteOre.ToString("0.00") + " = " + (totalPanteniteOre * Core.tradeRatePanteniteOre).ToString("0.00");
		txtTotal1.text = totalPantenite.ToString("0") + " x " + Core.tradeRatePantenite.ToString("0.00") + " = " + (totalPantenite * Core.tradeRatePantenite).ToString("0.00");
		txtTotal2.text = totalWater.ToString("0") + " x " + Core.tradeRateWater.ToString("0.00") + " = " + (totalWater * Core.tradeRateWater).ToString("0.00");
		txtTotal3.text = totalFood.ToString("0") + " x " + Core.tradeRateFood.ToString("0.00") + " = " + (totalFood * Core.tradeRateFood).ToString("0.00");
        txtTotal4.text = totalComponent.ToString("0") + " x " + Core.tradeRateComponent.ToString("0.00") + " = " + (totalComponent * Core.tradeRateComponent).ToString("0.00");

		// Each line's value is the quantity times Core's rate, and the sum is the total passed to
		// Core.CheckResourceCost.
		totalCost = totalPanteniteOre * Core.tradeRatePanteniteOre + totalPantenite * Core.tradeRatePantenite + totalWater * Core.tradeRateWater + totalFood * Core.tradeRateFood + totalComponent * Core.tradeRateComponent;
		
		txtTotal.text = totalCost.ToString("+#;-#;0");
        if (totalCost >= 0)
            txtTotal.color = Settings.colorThemeGreen;
        else
            txtTotal.color = Settings.colorThemeOrange;
	}

	private void ColorTexts(int val, Text txt)
	{
		if(val>=0)
			txt.color = Settings.colorGreen;
		else
			txt.color = Settings.colorRed;
	}
	
	public void ExecuteTrade()
	{
		// A handle at zero with water to sell means all water would go, so the trade is refused
		// with a warning. Food is handled the same way below.
		if(slider2.value == 0 && totalWater > 0)
		{
            Core.warningText = Core.GetLabel("A12");
            GameManager.instance.Log(Core.warningText, Enums.MessageType.Warning);

			return;
		}

		if(slider3.value == 0 && totalFood > 0)
		{
            Core.warningText = Core.GetLabel("A13");
            GameManager.instance.Log(Core.warningText, Enums.MessageType.Warning);

			return;
		}
		
		// Totals are negated because a positive total means selling. An empty result from the
		// check is the only path that applies the trade and closes the menu, while the HUD
		// refreshes either way.
		string res = Core.CheckResourceCost(0f, totalCost, 0);
		if(res == string.Empty)
		{
            Core.ExecuteTrade(-totalPanteniteOre, -totalPantenite, -totalWater, -totalFood, -totalComponent);
            GameManager.instance.HideMenu(0);
		}
		
		GameManager.instance.UpdateHUD();
	}

    private void Close()
    {
        GameManager.instance.HideMenu(0);
    }
}
