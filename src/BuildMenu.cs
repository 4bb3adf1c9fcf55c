/*
 * Drives a two-tab build menu with eighteen build buttons. Each click creates a fresh module and
 * passes it to Build, which either hands it to GameManager.instance.BuildClicked or returns early.
 * Start registers every listener and fills each button's title, ID, description and four cost
 * fields. Set runs on enable and after each tab switch, and updates the Animator "State" of the
 * techlab and maintenance hub buttons from what Core.slots already holds. SetAnim drives a
 * tutorial highlight keyed by flashID. Build calls it with 0 so that the highlight ID is cleared
 * after use.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BuildMenu : MonoBehaviour {
	/// <summary>
	/// 0 shows pnlTab1 and 1 shows pnlTab2. The field starts at 0, so SwitchToPrevTab does nothing
	/// until the next tab has been opened.
	/// </summary>
	private int currentTabIndex;

	// Tabs
	public Button btnPrev;
	public Button btnNext;
	
	// Header
	public Button btnClose1;
	public Button btnClose2;
	
	// Tab content
	public GameObject pnlTab1;
	public GameObject pnlTab2;
	
	// Tab1
	public Button btnBuild0;
	public Button btnBuild1;
	public Button btnBuild2;
	public Button btnBuild3;
	public Button btnBuild4;
	public Button btnBuild5;
	public Button btnBuild6;
	public Button btnBuild7;
	public Button btnBuild8;

	// Tab2
	public Button btnBuild9;
	public Button btnBuild10;
	public Button btnBuild11;
	public Button btnBuild12;
	public Button btnBuild13;
	public Button btnBuild14;
	public Button btnBuild15;
	public Button btnBuild16;
	public Button btnBuild17;

	/// <summary>
	/// ID of the module whose button the tutorial highlights, or empty for no highlight. SetAnim's
	/// switch maps only the nine tab-one IDs to a button.
	/// </summary>
	public string flashID = string.Empty;

	// Use this for initialization
	void Start () {
		btnPrev.onClick.AddListener(SwitchToPrevTab);
		btnNext.onClick.AddListener(SwitchToNextTab);
		btnClose1.onClick.AddListener(Close);
		btnClose2.onClick.AddListener(Close);

		// Each click creates a new module instance, so Build never receives an object from an
		// earlier click.
		btnBuild0.onClick.AddListener(delegate {
			Build(new Modules.Reactor());
		});
		btnBuild1.onClick.AddListener(delegate {
			Build(new Modules.Battery());
		});
		btnBuild2.onClick.AddListener(delegate {
			Build(new Modules.Hab());
		});
		btnBuild3.onClick.AddListener(delegate {
			Build(new Modules.DroneControlStation());
		});
		btnBuild4.onClick.AddListener(delegate {
			Build(new Modules.Refinery());
		});
		btnBuild5.onClick.AddListener(delegate {
			Build(new Modules.ComponentFactory());
		});
		btnBuild6.onClick.AddListener(delegate {
			Build(new Modules.StoragePanOre());
		});
		btnBuild7.onClick.AddListener(delegate {
			Build(new Modules.StoragePan());
		});
		btnBuild8.onClick.AddListener(delegate {
			Build(new Modules.ComponentStorage());
		});
		btnBuild9.onClick.AddListener(delegate {
			Build(new Modules.FoodStorage());
		});
		btnBuild10.onClick.AddListener(delegate {
			Build(new Modules.WaterStorage());
		});
		btnBuild11.onClick.AddListener(delegate {
			Build(new Modules.OxygenGenerator());
		});
		btnBuild12.onClick.AddListener(delegate {
			Build(new Modules.GreenHouse());
		});
		btnBuild13.onClick.AddListener(delegate {
			Build(new Modules.Techlab());
		});
		btnBuild14.onClick.AddListener(delegate {
			Build(new Modules.MaintenanceHub());
		});
		// Buttons 15 to 17 are empty slots. Build(null) still runs SetAnim(0) and then returns
		// without building anything.
		btnBuild15.onClick.AddListener(delegate {
			Build(null);
		});
		btnBuild16.onClick.AddListener(delegate {
			Build(null);
		});
		btnBuild17.onClick.AddListener(delegate {
			Build(null);
		});

		// These instances are separate from the ones built on click. They are only read for their
		// first-level costs.
		SetTexts(Settings.ID_REACTOR, btnBuild0, new Modules.Reactor());
		SetTexts(Settings.ID_BATTERY, btnBuild1, new Modules.Battery());
		SetTexts(Settings.ID_HAB, btnBuild2, new Modules.Hab());
		SetTexts(Settings.ID_DRONE_STATION, btnBuild3, new Modules.DroneControlStation());
		SetTexts(Settings.ID_REFINERY, btnBuild4, new Modules.Refinery());
		SetTexts(Settings.ID_COMPONENT_FACTORY, btnBuild5, new Modules.ComponentFactory());
		SetTexts(Settings.ID_PAN_ORE_STORAGE, btnBuild6, new Modules.StoragePanOre());
		SetTexts(Settings.ID_PAN_STORAGE, btnBuild7, new Modules.StoragePan());
		SetTexts(Settings.ID_COMPONENT_STORAGE, btnBuild8, new Modules.ComponentStorage());
		SetTexts(Settings.ID_FOOD_STORAGE, btnBuild9, new Modules.FoodStorage());
		SetTexts(Settings.ID_WATER_STORAGE, btnBuild10, new Modules.WaterStorage());
		SetTexts(Settings.ID_OXYGEN_GENERATOR, btnBuild11, new Modules.OxygenGenerator());
		SetTexts(Settings.ID_GREENHOUSE, btnBuild12, new Modules.GreenHouse());
		SetTexts(Settings.ID_TECHLAB, btnBuild13, new Modules.Techlab());
		SetTexts(Settings.ID_MAINTENANCEHUB, btnBuild14, new Modules.MaintenanceHub());
		// An empty id makes SetTexts show a blank slot with "--" costs and the disabled
		// background. The module is never read, so null is accepted here.
		SetTexts(string.Empty, btnBuild15, null);
		SetTexts(string.Empty, btnBuild16, null);
		SetTexts(string.Empty, btnBuild17, null);
	}

	void OnEnable() {
		Set();
		Debug.Log("BuildMenu.OnEnable()");
	}
	
	/// <summary>
	/// If any slot holds a techlab, its button's State becomes -1. The maintenance hub button
	/// switches between -1 when a hub exists and 0 when none does. Each guard skips writing a value
	/// that is already set.
	/// </summary>
	void Set () {
		// Techlab
		int techlab = Core.slots.Where(x => x.id == Settings.ID_TECHLAB).Count();
		if(techlab > 0) {
			if(btnBuild13.GetComponent<Animator>().GetInteger("State") != -1) {
				btnBuild13.GetComponent<Animator>().SetInteger("State", -1);
			}
		}

		// Maintenance
		int maintenancehub = Core.slots.Where(x => x.id == Settings.ID_MAINTENANCEHUB).Count();
		if(maintenancehub > 0) {
			if(btnBuild14.GetComponent<Animator>().GetInteger("State") != -1) {
				btnBuild14.GetComponent<Animator>().SetInteger("State", -1);
			}
		}
		else {
			//No maintenancehub
			if(btnBuild14.GetComponent<Animator>().GetInteger("State") != 0) {
				btnBuild14.GetComponent<Animator>().SetInteger("State", 0);
			}
		}
	}
	
	void Build(Module module) {
		int techlab = Core.slots.Where(x => x.id == Settings.ID_TECHLAB).Count();
		// A repeat techlab or maintenance hub click returns before SetAnim, so flashID is kept and
		// nothing is built.
		if(techlab > 0 && module != null && module.id == Settings.ID_TECHLAB) {
			return;
		}

		int maintenancehub = Core.slots.Where(x => x.id == Settings.ID_MAINTENANCEHUB).Count();
		if(maintenancehub > 0 && module != null && module.id == Settings.ID_MAINTENANCEHUB) {
			return;
		}

		// Every other click reaches this call, including the null placeholders. While the tutorial
		// is on, it clears flashID after highlighting its button.
		SetAnim(0);

		Debug.Log((module != null ? module.id : string.Empty) + "XXX");
		if(module == null) {
			return;
		}
		
		GameManager.instance.BuildClicked(module);
	}

	/// <summary>
	/// Returns early when flashID is empty or Core.isTutorialOn is 0. Otherwise it sets State 1 on
	/// the matching button if that button's GameObject is active. The default trigger of 1 keeps
	/// flashID, while 0 empties it so later calls do nothing. For example, with flashID =
	/// ID_BATTERY and trigger 1, btnBuild1 gets State 1 and flashID stays.
	/// </summary>
	public void SetAnim (int trigger = 1) {
		Animator targetAnim = new Animator();

		if(flashID == string.Empty) {
			return;
		}

		if(Core.isTutorialOn == 0) {
			return;
		}

		switch(flashID) {
		case Settings.ID_REACTOR:
			targetAnim = btnBuild0.GetComponent<Animator>();
			break;
		case Settings.ID_BATTERY:
			targetAnim = btnBuild1.GetComponent<Animator>();
			break;
		case Settings.ID_HAB:
			targetAnim = btnBuild2.GetComponent<Animator>();
			break;
		case Settings.ID_DRONE_STATION:
			targetAnim = btnBuild3.GetComponent<Animator>();
			break;
		case Settings.ID_REFINERY:
			targetAnim = btnBuild4.GetComponent<Animator>();
			break;
		case Settings.ID_COMPONENT_FACTORY:
			targetAnim = btnBuild5.GetComponent<Animator>();
			break;
		case Settings.ID_PAN_ORE_STORAGE:
			targetAnim = btnBuild6.GetComponent<Animator>();
			break;
		case Settings.ID_PAN_STORAGE:
			targetAnim = btnBuild7.GetComponent<Animator>();
			break;
		case Settings.ID_COMPONENT_STORAGE:
			targetAnim = btnBuild8.GetComponent<Animator>();
			break;
		}

		if(targetAnim.gameObject.activeSelf) {
			targetAnim.SetInteger("State", 1);
		}
		
		if(trigger == 0) {
			flashID = string.Empty;
		}
	}
	
	void SetTexts(string id, Button btn, Module module) {
		// Each button must have children named TxtTitle, TxtID, TxtDesc and TxtCost1 to TxtCost4.
		// Otherwise GetComponent is called on a null Transform.
		Text txt = btn.transform.Find("TxtTitle").GetComponent<Text>();

		if(id == string.Empty) {
			// Set an empty button
			txt.text = string.Empty;

			txt = btn.transform.Find("TxtID").GetComponent<Text>();
			txt.text = string.Empty;

			txt = btn.transform.Find("TxtDesc").GetComponent<Text>();
			txt.text = string.Empty;

			txt = btn.transform.Find("TxtCost1").GetComponent<Text>();
			txt.text = "--";
			
			txt = btn.transform.Find("TxtCost2").GetComponent<Text>();
			txt.text = "--";
			
			txt = btn.transform.Find("TxtCost3").GetComponent<Text>();
			txt.text = "--";
			
			txt = btn.transform.Find("TxtCost4").GetComponent<Text>();
			txt.text = "--";

			btn.image.sprite = Resources.Load<Sprite>("Sprites/build_item_bg_disabled");
			
			return;
		}
		
		// The enabled background is loaded for every real module, so a slot that was once blank is
		// restored.
		btn.image.sprite = Resources.Load<Sprite>("Sprites/build_item_bg");

		// Name and description labels use the module id plus "_NAME" or "_DESC" as keys.
		txt.text = Core.GetLabel(id + "_NAME", string.Empty);

		txt = btn.transform.Find("TxtID").GetComponent<Text>();
		txt.text = id;
		
		txt = btn.transform.Find("TxtDesc").GetComponent<Text>();
		txt.text = Core.GetLabel(id + "_DESC", string.Empty);

		
		// Only index 0 of each cost array is shown. Memory uses one decimal, so 2.5 shows as
		// "2.5". The other three are rounded to whole numbers, so 12.6 shows as "13".
		txt = btn.transform.Find("TxtCost1").GetComponent<Text>();
		txt.text = module.memoryConsumption[0].ToString("0.0");
		
		txt = btn.transform.Find("TxtCost2").GetComponent<Text>();
		txt.text = module.costComponent[0].ToString("0");
		
		txt = btn.transform.Find("TxtCost3").GetComponent<Text>();
		txt.text = module.costCredit[0].ToString("0");
		
		txt = btn.transform.Find("TxtCost4").GetComponent<Text>();
		txt.text = module.buildTimeTotal[0].ToString("0");
	}

#region "Click events"
	void SwitchToPrevTab () {
		if(currentTabIndex == 0) {
			return;
		}
		
		// Set is called after the panel swap so the button states are refreshed once the other tab
		// becomes visible.
		currentTabIndex = 0;
		pnlTab1.SetActive(true);
		pnlTab2.SetActive(false);
		Set();
	}

	void SwitchToNextTab () {
		if(currentTabIndex == 1) {
			return;
		}
		
		currentTabIndex = 1;
		pnlTab1.SetActive(false);
		pnlTab2.SetActive(true);
		Set();
	}

	void Close () {
		// Both header close buttons end here.
		GameManager.instance.HideMenu(0);
	}
#endregion
}
