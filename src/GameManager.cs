/*
 * Runs the main game scene from a single MonoBehaviour. Awake keeps one instance in the static
 * field, and Init wires the buttons and starts the clock. Update runs at most one step per second
 * of level time: it advances busy slot timers and counts down the trade timer, and every third
 * step it also refreshes resources, the HUD, alarms, slot efficiency bars and the game-over check.
 * Only one menu panel is open at a time, tracked by currentMenuType, and previousMenuType lets a
 * replaced menu reopen when the newer one closes. CheckMessages steps through tutorial messages
 * and objective sets using the shared static Core state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Awake sets this to the first GameManager, and any later copy destroys its own GameObject, so
	/// other code reaches the live manager through GameManager.instance.
	/// </summary>
	public static GameManager instance = null;
	public PlayGamesScript playGamesScript;

	/// <summary>
	/// Holds a menu that was open when ShowMenu opened another one; HideMenu reopens it once the
	/// newer menu closes and then sets it back to Empty.
	/// </summary>
	private Enums.MenuType previousMenuType;
	private Enums.MenuType currentMenuType;

	/// <summary>
	/// Set true only at the end of Init; Update does nothing until then.
	/// </summary>
	private bool  isStarted;
	/// <summary>
	/// Counts steps down; at 0 it is reset to 3 and then decremented, so the heavy refresh runs on
	/// the first step and on every third step after it (0 → refresh, 2, 1, 0 → refresh).
	/// </summary>
	private int   counter;
	/// <summary>
	/// Flips between 0 and 1 on each step; the trade button and zero-efficiency slot bars blink on
	/// it.
	/// </summary>
	private int   tick;
	/// <summary>
	/// Level-time threshold in seconds; a step runs only once Time.timeSinceLevelLoad reaches it,
	/// and then it grows by 1, so steps are at most one per second of level time.
	/// </summary>
	private float timeKeeper;

	public Image imgShip;

	public GameObject pnlBase;
	public GameObject quad;
	public Slider     pnlBaseSlider;
	public GameObject MessageBox;
	public GameObject WarningBox;
	public GameObject BuildMenu;
	public GameObject DetailMenu;
	public GameObject CommandMenu;
	public GameObject TradeMenu;
	public GameObject OptionsMenu;
	public GameObject RevealAnim;
	public Button     btnMenuPause;
	public Button     btnTrade;
	public Text       txtTradeTime;
	public Image      imgTrade;
	public Button     btnMenuObjective;
	public Button     btnMenuAlarm;

	public Text  TxtMemory;
	public Text  TxtCredit;
	public Text  TxtWorker;
	public Text  TxtElectricity;
	public Text  TxtElectricityGen;
	public Text  TxtComponent;
	public Text  TxtPrice;
	public Text  TxtLog;
	public Image ImgLog;

	public Image imgWarnMemory;
	public Image imgWarnElectricity;
	public Image imgWarnComponent;
	public Image imgWarnWorker;
	public Image imgWarnCredit;

	/// <summary>
	/// Index 0 opens the mining tab of the command menu; every other index is the button for
	/// Core.slots at the same index.
	/// </summary>
	public Button[] btnSlots;
	public Button   BuildModule;

	private void Awake()
	{
		Debug.Log("Game Manager Awake()");
		if( instance == null)
			instance = this;
		else if( instance != this)
			Destroy( gameObject);

		// Keeps the game running when unfocused and stops the screen sleeping, so the per-second
		// clock keeps advancing; frame rate is capped at 30.
		Application.runInBackground = true;
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Init runs before sign-in and loads saved prefs first, because it reads Core.slots to set
		// slot images.
		Init();

		// Uses the first PlayGamesScript found in the scene and signs in right away; ReportScore
		// later goes through this same reference.
		playGamesScript = FindObjectOfType<PlayGamesScript>();
		playGamesScript.SignIn();
	}

	private void Init()
	{
		// Loading prefs must come first so that Core.slots holds the saved modules before their
		// sprites are applied below.
		Core.LoadUserPrefs();
		btnMenuPause.onClick.AddListener( () => { ShowMenu( Enums.MenuType.OptionsMenu); });
		btnTrade.onClick.AddListener( () => { ShowMenu( Enums.MenuType.TradeMenu); });
		btnMenuObjective.onClick.AddListener( () => { ShowMenu( Enums.MenuType.CommandMenu, Enums.CommandMenuType.Objectives); });
		btnMenuAlarm.onClick.AddListener( () => { ShowMenu( Enums.MenuType.CommandMenu, Enums.CommandMenuType.Alarms); });

		RevealAnim.transform.Find( "BtnClose").GetComponent<Button>().onClick.AddListener( HideRevealAnimation);

		// Slot 0 has no module menu; it always opens the command menu on its mining tab.
		btnSlots[0].onClick.AddListener( () => { ShowMenu( Enums.MenuType.CommandMenu, Enums.CommandMenuType.Mining); });
		for( int i = 1; i < btnSlots.Length; i++)
		{
			// Copies the loop index, because a lambda capturing i directly would see its final
			// value (btnSlots.Length) in every listener.
			int j = i;
			btnSlots[i].onClick.AddListener( () => { SlotClicked(j); });
			SetSlotImage( i, Core.slots[i].spriteCurrent);
		}
		
		// The slider's new value is ignored here because ZoomToBase reads pnlBaseSlider.value
		// itself.
		pnlBaseSlider.onValueChanged.AddListener( (float a) => { ZoomToBase(); });
		
		Debug.Log("Game started!");
		// Starting at 0 makes the first Update step run on the first frame after Init.
		timeKeeper = 0;
		isStarted  = true;
		Core.isGameOver = false;
	}

	public void ZoomToBase()
	{
		// Maps slider value s to value = (2 - s) / 2. For example, s = 1 gives 0.5, so scaleX =
		// 29.4081 + 2.9995995 = 32.4076995 and scaleY = 10.8394 + 1.106 = 11.9454. With s = 0,
		// value is 1, giving scaleX 35.407299 and scaleY 13.0514.
		float value  = (2f - pnlBaseSlider.value) / 2f;
		float scaleX = (29.4081f + (2.9995995f * value / 0.5f));
		float scaleY = (10.8394f + (1.106f * value / 0.5f));
		// The base panel is scaled uniformly by value in x and y, while the quad grows linearly
		// with value; the two-argument Vector3 gives z = 0.
		pnlBase.transform.localScale = new Vector3( value, value);
		quad.transform.localScale    = new Vector3( scaleX, scaleY);
	}

	public void ShowMenu( Enums.MenuType type, Enums.CommandMenuType commandMenuType = Enums.CommandMenuType.Mining)
	{
		// The trade menu is refused while the trade timer is still running or while the tutorial
		// message index is below 4.
		if( type == Enums.MenuType.TradeMenu && ( Core.tradeTimeRemain != 0 || Core.msgIndex < 4)) return;
		if( currentMenuType != Enums.MenuType.Empty)
		{
			// close current before show new Menu
			Enums.MenuType lastMenuType = currentMenuType;
			// Passing 1 closes the open menu without resetting the trade timer. lastMenuType is
			// kept because HideMenu sets currentMenuType to Empty, and storing it in
			// previousMenuType makes closing the new menu reopen the old one.
			HideMenu( 1);
			previousMenuType = lastMenuType;
		}
		switch( type)
		{
			case Enums.MenuType.TradeMenu:
			{
				var comp = TradeMenu.GetComponent<TradeMenu>();
				// Sliders are reset before the panel is shown, so each visit starts from a fresh
				// state.
				comp.ResetSliders();
				TradeMenu.SetActive( true);
				// Re-evaluates tutorial progress now that the trade menu is open.
				CheckMessages();
			} break;
			case Enums.MenuType.CommandMenu:
			{
				var comp = CommandMenu.GetComponent<CommandMenu>();
				CommandMenu.SetActive( true);
				// The tab is switched after activation, and isOpen is set so that UpdateHUD also
				// refreshes this menu on each refresh step.
				comp.SwitchTab( commandMenuType);
				CommandMenu.GetComponent<CommandMenu>().isOpen = true;
			} break;
			case Enums.MenuType.DetailMenu:
			{
				DetailMenu.SetActive( true);			
			} break;
			case Enums.MenuType.BuildMenu:
			{
				BuildMenu.SetActive( true);
				var comp = BuildMenu.GetComponent<BuildMenu>();
				// flashID is set by CheckMessages during the tutorial to mark the module to build
				// next; SetAnim(1) is played only when it is non-empty.
				if( !string.IsNullOrEmpty( comp.flashID))
					comp.SetAnim( 1);
			} break;
			case Enums.MenuType.WarningBox:
			{
				var comp = WarningBox.GetComponent<WarningBox>();
				// The warning shown comes from Core.warningText, which is also written to the log
				// line with a negative sound.
				comp.SetText( Core.warningText);
				WarningBox.SetActive( true);
				Log( Core.warningText);
				SoundManager.instance.PlayNegative();
			} break;
			case Enums.MenuType.OptionsMenu:
			{
				OptionsMenu.SetActive( true);			
			} break;
		}
		// Recorded after the switch, so an unhandled type still becomes the current menu.
		currentMenuType = type;
		SoundManager.instance.PlayFX2();
	}

	public void HideMenu(int param = 0)
	{
		switch( currentMenuType)
		{
			case Enums.MenuType.TradeMenu:
			{
				SoundManager.instance.PlayMetal();
				TradeMenu.SetActive( false);			
				// Param 0 (the default, used by the close button path) restarts the trade timer at
				// tradeTimeTotal. Param 1, used when ShowMenu swaps menus, leaves the timer as it
				// is.
				if( param == 0) Core.tradeTimeRemain = Core.tradeTimeTotal;
				// Returns the ship animation to idle; UpdateTradeCounter sets it to 1 when the
				// timer reaches 16.
				imgShip.GetComponent<Animator>().SetInteger( "Param", 0);
				CheckMessages();
			} break;
			case Enums.MenuType.CommandMenu:
			{
				CommandMenu.SetActive( false);			
				CommandMenu.GetComponent<CommandMenu>().isOpen = false;
			} break;
			case Enums.MenuType.DetailMenu:
			{
				DetailMenu.SetActive( false);			
			} break;
			case Enums.MenuType.BuildMenu:
			{
				SoundManager.instance.PlayMetal();
				BuildMenu.SetActive( false);			
			} break;
			case Enums.MenuType.WarningBox:
			{
				Core.warningText = string.Empty;
				WarningBox.SetActive( false);
				// Once the game is over, closing the warning box resets saved prefs and returns to
				// scene 0.
				if( Core.isGameOver) ResetAndExit();
			} break;
			case Enums.MenuType.OptionsMenu:
			{
				OptionsMenu.SetActive( false);			
			} break;
		}
		currentMenuType = Enums.MenuType.Empty;
		// Reopens a menu that was replaced earlier, then clears the link so it reopens only once.
		if( previousMenuType != Enums.MenuType.Empty)
		{
			ShowMenu( previousMenuType);
			previousMenuType = Enums.MenuType.Empty;
		}
		SoundManager.instance.PlayFX2();
	}

	public void ClearSlot( int index)
	{
		// Replaces the slot's module with a fresh empty Module that keeps the same index, shows
		// the empty-slot animation, and zeroes the efficiency bar ("Image1").
		Core.slots[ index] = new Module( string.Empty) { index = index };
		SlotAnimTrigger( index, "Empty");
		var img = btnSlots[ index].transform.Find( "Image1").GetComponent<Image>();
		img.fillAmount = 0;
	}

	private void SlotClicked( int slotIndex)
	{
		// Stores the chosen index in Core so the build or detail menu knows which slot it acts on.
		// A slot with no module id opens the build menu; any other opens the detail menu.
		Core.currentSlotIndex = slotIndex;
		Debug.Log("SlotClicked(" + slotIndex + ")");
		if( string.IsNullOrEmpty( Core.slots[ slotIndex].id))
		{
			ShowMenu( Enums.MenuType.BuildMenu);
		}
		else
		{
			Core.currentSlotIndex = slotIndex;
			ShowMenu( Enums.MenuType.DetailMenu);
		}
		SoundManager.instance.PlayFX2();
	}

	public void BuildClicked( Module module)
	{
		Debug.Log("BuildClicked(" + module.id + ")");
		// Build returns a message string, and only an empty one is treated as success. Any other
		// result leaves the menu open and the slot unchanged.
		var msg = module.Build();
		if( msg == string.Empty)
		{
			UpdateHUD();
			// The built module becomes the current slot's module, takes that slot's index and
			// starts its build clock before the slot shows the Building animation.
			Core.CurrentSlot = module;
			Core.CurrentSlot.index = Core.currentSlotIndex;
			Core.CurrentSlot.SetBuildClock();
			SlotAnimTrigger( Core.currentSlotIndex, "Building");
			Debug.Log( "Building " + module.id + " index: " + Core.currentSlotIndex);
			SoundManager.instance.PlayFX2();
			HideMenu( 0);
		}		
	}

	private void Update()
	{
		if( !isStarted)
			return;

		if( Core.isGameOver) return;

		// Steps run at most once per second of level time; if frames lag, later frames catch up
		// one step each.
		if( Time.timeSinceLevelLoad < timeKeeper) return;
		timeKeeper++;
		if( tick == 0) tick = 1;
		else tick = 0;


		// busy == 1 marks a slot whose timer is running. The query is lazy, so Count and foreach
		// each re-filter Core.slots.
		var buildingSlots = Core.slots.Where( x => x.busy == 1);
		if( buildingSlots.Count() > 0)
		{
			foreach( var slot in buildingSlots)
			{
				slot.Update();
				var clock = btnSlots[ slot.index].transform.Find( "Image").GetComponent<Image>();
				// The radial clock fill comes from the remaining and total time; its colour is
				// blue while building, green while upgrading and orange for any other state.
				clock.fillAmount = Helper.GetPercent( slot.timeRemain, slot.timeTotal);
				if( slot.state == Enums.SlotState.Building)
					clock.color = Settings.colorThemeBlue;
				else if( slot.state == Enums.SlotState.Upgrading)
					clock.color = Settings.colorThemeGreen;
				else
					clock.color = Settings.colorThemeOrange;
				
				// check if timer completed
				if( slot.busy == 0)
				{
					clock.fillAmount = 0;
					btnSlots[ slot.index].image.sprite = Resources.Load<Sprite>( "Sprites/" + slot.spriteFull);
				}
			}
		}
		// The trade timer counts down on every step, not only on refresh steps.
		UpdateTradeCounter();

		// Objective sets 0 and 1 are checked on every step so tutorial messages react quickly; all
		// sets are checked again on refresh steps.
		if( Core.currentObjectiveSet < 2) CheckMessages();
		if( counter == 0)
		{
			counter = 3;
			// Resources are not updated while the trade menu is open, so values stay fixed during
			// a trade.
			if( currentMenuType != Enums.MenuType.TradeMenu)
				Core.UpdateResources();
			UpdateHUD();
			// check if all alarms cleared
			AlarmManager.CheckAlarms();

			CheckMessages();
			foreach( var m in Core.slots)
			{
				// Skips slot 0, empty slots and slots still building; every other slot's bar shows
				// its efficiency.
				if( m.index == 0) continue;
				if( string.IsNullOrEmpty( m.id)) continue;
				if( m.state == Enums.SlotState.Building) continue;
				var img = btnSlots[ m.index].transform.Find( "Image1").GetComponent<Image>();
				img.fillAmount = m.efficiency;
				
				// Colour thresholds: exactly 1 is green, above 0.5 is yellow, above 0 is red. For
				// example, 0.5 is red because the test is strict. Zero efficiency blinks a full
				// red bar on alternate steps using tick.
				if( m.efficiency == 1)
					img.color = new Color32( 0,255,0,255);
				else if( m.efficiency > .5)
					img.color = new Color32( 255,255,0,255);
				else if( m.efficiency > 0)
					img.color = new Color32( 255,0,0,255);
				else
				{
					img.color = Settings.colorRed;
					if( tick == 0)
						img.fillAmount = 1;
					else
						img.fillAmount = 0;
				}
			}
			GameOverCheck();
		}
		counter--;
	}

	public void ClearSlotText( int index)
	{
		var img = btnSlots[ index].transform.Find( "Image").GetComponent<Image>();
		img.fillAmount = 0;
	}

	private void UpdateTradeCounter()
	{
		// At 16 remaining, the ship animation gets Param 1.
		if( Core.tradeTimeRemain == 16)
		{
			imgShip.GetComponent<Animator>().SetInteger( "Param", 1);
		}
		// Under 5 remaining, after the tutorial has passed message 3, the button alternates colour
		// and sprite with tick; otherwise it shows the normal look.
		if( Core.tradeTimeRemain < 5 && Core.msgIndex > 3)
		{
			if( tick == 1)
			{
				txtTradeTime.color = Settings.colorThemeYellow;
				imgTrade.sprite = Resources.Load<Sprite>( "Sprites/btn_trade_bg0");
			}
			else
			{
				txtTradeTime.color = Settings.colorThemeGray;
				imgTrade.sprite = Resources.Load<Sprite>( "Sprites/btn_trade_bg");
			}
		}
		else
		{
			txtTradeTime.color = Settings.colorThemeGray;
			imgTrade.sprite = Resources.Load<Sprite>( "Sprites/btn_trade_bg");
		}
		// Decrements by one per step and stops at 0, so a timer set to 7 reaches 0 after seven
		// steps. Both branches together do the same as a decrement floored at 0.
		if( Core.tradeTimeRemain == 1)
		{
			Core.tradeTimeRemain = 0;
		}
		else if( Core.tradeTimeRemain > 1)
		{
			Core.tradeTimeRemain--;
		}
		txtTradeTime.text = Helper.getTimeString( Core.tradeTimeRemain);
	}

	public void UpdateHUD()
	{
		// A memory fraction such as 0.853 shows as "85.3%"; at or above Config.memoryOverflowLimit
		// it turns orange.
		TxtMemory.text = (Core.GetMemoryPercent * 100f).ToString( "0.0") + "%";
		if( Core.GetMemoryPercent >= Config.memoryOverflowLimit)
		{
			TxtMemory.color = Settings.colorThemeOrange;
		}
		else
			TxtMemory.color = Settings.colorThemeGreen;
		
		TxtElectricity.text = Core.electricity.ToString( "0");
		// The format "+#;-#;0" shows 12 as "+12", -3 as "-3" and 0 as "0"; the colour below
		// follows the same sign.
		TxtElectricityGen.text = Core.electricityGen.ToString( "+#;-#;0");
		TxtComponent.text = Core.component.ToString();
		// The "N" format adds group separators and decimals according to the current culture.
		TxtCredit.text = Core.credit.ToString( "N");

		TxtWorker.text =  Core.workerBusy + "/" +  Core.worker;

		if( Core.electricityGen > 0)
		{
			TxtElectricityGen.color = Color.green;
		}
		else if( Core.electricityGen < 0)
		{
			TxtElectricityGen.color = Color.red;
		}
		else
		{
			TxtElectricityGen.color = Settings.colorThemeBlue;
		}
		// The command menu is refreshed only while it is marked open.
		var comp = CommandMenu.GetComponent<CommandMenu>();
		if( comp.isOpen)
		{
			comp.UpdateMenu();
		}
	}

	// Helper function to show messages
	public void CheckMessages()
	{
		// Each ShowMessageBox call increments Core.msgIndex, so a case that passes its gate shows
		// its label and moves on to the next case. A case that returns early is retried on the
		// next call. flashID marks the module the build menu should highlight.
		var buildMenu = BuildMenu.GetComponent<BuildMenu>();

		if( Core.currentObjectiveSet == 0)
		{
			switch( Core.msgIndex)
			{
				case 0:
					ShowMessageBox( Core.GetLabel( "T0"));
					SlotAnimTrigger( 4, "Flash");
					buildMenu.flashID = Settings.ID_REACTOR;
					break;
				case 1:
					// Message 1 shows nothing; it waits until the player closes the box and then
					// jumps to 2.
					if( Core.msgboxOpened) return;
					Core.msgIndex = 2;
					break;
				case 2:
					if( Core.GetSlots( Settings.ID_REACTOR).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T2"));
					Core.ObjectiveCompleted( 1);
					SlotAnimTrigger( 5, "Flash");
					buildMenu.flashID = Settings.ID_HAB;
					break;
				case 3:
					if( Core.msgIndex == 3 && Core.GetSlots( Settings.ID_HAB).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T3"));
					Core.ObjectiveCompleted( 2);
					// Starts the first trade countdown at 7 steps, which lets the trade menu open
					// at message 4 once it reaches 0.
					Core.tradeTimeRemain = 7;
					break;
				case 4:
					if( Core.worker == 0) return;
					ShowMessageBox( Core.GetLabel( "T4"));
					break;
				case 5:
					var reactor = Core.slots.FirstOrDefault( x => x.id == Settings.ID_REACTOR);
					// Waits until the reactor has exactly as many workers as it consumes.
					if( reactor.worker != reactor.WorkerConsumption) return;
					ShowMessageBox( Core.GetLabel( "T5"));
					Core.ObjectiveCompleted( 3);
					buildMenu.flashID = Settings.ID_DRONE_STATION;
					break;
				case 6:
					if( Core.msgboxOpened) return;
					ShowMessageBox( Core.GetLabel( "T6"));
					SlotAnimTrigger( 6, "Flash");
					break;
				case 7:
					if( Core.GetSlots( Settings.ID_DRONE_STATION).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T7"));
					Core.ObjectiveCompleted( 4);
					break;
			}
		}
		else if( Core.currentObjectiveSet == 1)
		{
			switch( Core.msgIndex)
			{
				case 8:
					ShowMessageBox( Core.GetLabel( "T8"));
					break;
				case 9:
					var station = ( Modules.DroneControlStation) Core.slots.FirstOrDefault( x => x.id == Settings.ID_DRONE_STATION);
					// Needs at least three drones in the Started state at the drone station.
					if( station.drones.Where( x => x.state == Enums.SlotState.Started).Count() < 3) return;
					ShowMessageBox( Core.GetLabel( "T9"));
					Core.ObjectiveCompleted( 1);
					buildMenu.flashID = Settings.ID_PAN_ORE_STORAGE;
					break;
				case 10:
					if( Core.GetSlots( Settings.ID_PAN_ORE_STORAGE).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T10"));
					Core.ObjectiveCompleted( 2);
					break;
				case 11:
					if( Core.msgboxOpened) return;
					ShowMessageBox( Core.GetLabel( "T11"));
					break;
				case 12:
					if( Core.GetSlots( Settings.ID_REFINERY).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T12"));
					Core.ObjectiveCompleted( 3);
					break;
				case 13:
					if( Core.GetSlots( Settings.ID_PAN_STORAGE).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T13"));
					Core.ObjectiveCompleted( 4);
					break;
			}
		}
		else if( Core.currentObjectiveSet == 2)
		{
			switch( Core.msgIndex)
			{
				case 14:
					ShowMessageBox( Core.GetLabel( "T14"));
					break;
				case 15:
					if( Core.GetSlots( Settings.ID_REACTOR).Where( x => x.level > 1).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T15"));
					Core.ObjectiveCompleted( 1);
					break;
				case 16:
					// Only a started habitat above level 1 counts; the shield and battery cases
					// apply the same test to their modules.
					if( Core.slots.Where( x => x.id == Settings.ID_HAB && x.state == Enums.SlotState.Started && x.level > 1).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T16"));
					Core.ObjectiveCompleted( 2);
					break;
				case 17:
					if( Core.slots.Where( x => x.id == Settings.ID_SHIELD_GENERATOR && x.state == Enums.SlotState.Started && x.level > 1).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T17"));
					Core.ObjectiveCompleted( 3);
					break;
				case 18:
					if( Core.slots.Where( x => x.id == Settings.ID_BATTERY && x.state == Enums.SlotState.Started && x.level > 1).Count() == 0) return;
					ShowMessageBox( Core.GetLabel( "T18"));
					Core.ObjectiveCompleted( 4);
					break;
			}
		}
		else if( Core.currentObjectiveSet == 3)
		{
			// From set 3 on, the first call shows the set's intro message. Each objective is then
			// reported at most once, guarded by its objectiveNState flag, and at most one
			// objective per call because each branch returns.
			if( Core.msgIndex == 19)
			{
				ShowMessageBox( Core.GetLabel( "T19"));
				return;
			}
			else if( ( Core.GetSlots( Settings.ID_FOOD_STORAGE).Count() > 0) && ( Core.objective1State == 0))
			{
				ShowMessageBox( Core.GetLabel( "T20"));
				Core.ObjectiveCompleted( 1);
				return;
			}
			var foodStorage = Core.slots.FirstOrDefault( x => x.id == Settings.ID_FOOD_STORAGE && x.state == Enums.SlotState.Started);
			if( foodStorage == null) return;
			// A started food storage must hold more than 90% of a positive capacity; for example,
			// with Storage 1000, stored must exceed 900. The water case below uses the same test.
			if( ( foodStorage.Storage > 0) && ( foodStorage.stored > foodStorage.Storage * 0.9) && ( Core.objective2State == 0))
			{
				ShowMessageBox( Core.GetLabel( "T21"));
				Core.ObjectiveCompleted( 2);
				return;
			}
			else if( ( Core.GetSlots( Settings.ID_WATER_STORAGE).Count() > 0) && ( Core.objective3State == 0))
			{
				ShowMessageBox( Core.GetLabel( "T22"));
				Core.ObjectiveCompleted( 3);
				return;
			}
			var waterStorage = Core.slots.FirstOrDefault( x => x.id == Settings.ID_WATER_STORAGE && x.state == Enums.SlotState.Started);
			if( waterStorage == null) return;
			if( ( waterStorage.Storage > 0) && ( waterStorage.stored > waterStorage.Storage * 0.9) && ( Core.objective4State == 0))
			{
				ShowMessageBox( Core.GetLabel( "T23"));
				Core.ObjectiveCompleted( 4);
				return;
			}
			else return;
		}
		else if( Core.currentObjectiveSet == 4)
		{
			if( Core.msgIndex == 24)
			{
				ShowMessageBox( Core.GetLabel( "T24"));
				return;
			}
			else if( ( Core.GetSlots( Settings.ID_COMPONENT_FACTORY).Count() > 0) && ( Core.objective1State == 0))
			{
				// Instead of showing a message, msgIndex is set to 29, the index the set 5 branch
				// tests to show its intro label.
				Core.msgIndex = 29;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.GetSlots( Settings.ID_OXYGEN_GENERATOR).Count() > 0) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 29;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else if( ( Core.GetSlots( Settings.ID_GREENHOUSE).Count() > 0) && ( Core.objective3State == 0))
			{
				Core.msgIndex = 29;
				Core.ObjectiveCompleted( 3);
				return;
			}
			else if( ( Core.credit >= 25000) && ( Core.objective4State == 0))
			{
				Core.msgIndex = 29;
				Core.ObjectiveCompleted( 4);
				return;
			}
		}
		else if( Core.currentObjectiveSet == 5)
		{
			if( Core.msgIndex == 29)
			{
				ShowMessageBox( Core.GetLabel( "T29"));
				return;
			}
			else if( ( Core.worker >= 50) && ( Core.objective1State == 0))
			{
				Core.msgIndex = 30;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.slots.Where( x => x.id == Settings.ID_BATTERY).Select( x => x.Storage).Sum() >= 30000) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 30;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else
			{
				var station = Core.slots.Where( x => x.id == Settings.ID_DRONE_STATION).Cast<Modules.DroneControlStation>().ToList();
				// The count is summed across all drone stations and must exceed 5, so 6 drones are
				// needed.
				if( ( station.Select( x => x.DroneCount).Sum() > 5) && Core.objective3State == 0)
				{
					Core.msgIndex = 30;
					Core.ObjectiveCompleted( 3);
					return;
				}
				else if( ( Core.credit >= 50000) && ( Core.objective4State == 0))
				{
					Core.msgIndex = 30;
					Core.ObjectiveCompleted( 4);
					return;
				}
			}
		}
		else if( Core.currentObjectiveSet == 6)
		{
			if( Core.msgIndex == 30)
			{
				ShowMessageBox( Core.GetLabel( "T30"));
				return;
			}
			else if( ( Core.tradedPanteniteOre <= -10000) && ( Core.objective1State == 0))
			{
				Core.msgIndex = 31;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.slots.Where( x => x.id == Settings.ID_BATTERY).Select( x => x.Storage).Sum() >= 50000) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 31;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else
			{
				var station = Core.slots.Where( x => x.id == Settings.ID_DRONE_STATION).Cast<Modules.DroneControlStation>().ToList();
				if( ( station.Select( x => x.DroneCount).Sum() > 9) && ( Core.objective3State == 0))
				{
					Core.msgIndex = 31;
					Core.ObjectiveCompleted( 3);
					return;
				}
				else if( ( Core.credit >= 100000) && ( Core.objective4State == 0))
				{
					Core.msgIndex = 31;
					Core.ObjectiveCompleted( 4);
					return;
				}
			}
		}
		else if( Core.currentObjectiveSet == 7)
		{
			if( Core.msgIndex == 31)
			{
				ShowMessageBox( Core.GetLabel( "T31"));
				return;
			}
			else if( ( Core.worker >= 100) && ( Core.objective1State == 0))
			{
				Core.msgIndex = 32;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.tradedPantenite <= -15000) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 32;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else
			{
				var station = Core.slots.Where( x => x.id == Settings.ID_DRONE_STATION).Cast<Modules.DroneControlStation>().ToList();
				if( ( station.Select( x => x.DroneCount).Sum() > 13) && ( Core.objective3State == 0))
				{
					Core.msgIndex = 32;
					Core.ObjectiveCompleted( 3);
					return;
				}
				else if( ( Core.credit >= 150000) && ( Core.objective4State == 0))
				{
					Core.msgIndex = 32;
					Core.ObjectiveCompleted( 4);
					return;
				}
			}
		}
		else if( Core.currentObjectiveSet == 8)
		{
			if( Core.msgIndex == 32)
			{
				ShowMessageBox( Core.GetLabel( "T32"));
				return;
			}
			else if( ( Core.worker >= 150) && ( Core.objective1State == 0))
			{
				Core.msgIndex = 33;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.tradedComponent <= -20000) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 33;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else if( ( Core.credit >= 250000) && ( Core.objective3State == 0))
			{
				Core.msgIndex = 33;
				Core.ObjectiveCompleted( 3);
				return;
			}
			else
			{
				// The list is sorted by TotalWorth from highest to lowest, so Last is the lowest;
				// the objective is met when the named company is not in last place.
				if( Core.companies.OrderByDescending( x => x.TotalWorth).ToList().Last().Name != "NovaMine" && ( Core.objective4State == 0))
				{
					Core.msgIndex = 33;
					Core.ObjectiveCompleted( 4);
					return;
				}
			}
		}
		else if( Core.currentObjectiveSet == 9)
		{
			if( Core.msgIndex == 33)
			{
				ShowMessageBox( Core.GetLabel( "T33"));
				return;
			}
			else if( ( Core.slots.Single( x => x.id == Settings.ID_SHIELD_GENERATOR).level > 7) && ( Core.objective1State == 0))
			{
				Core.msgIndex = 34;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.tradedComponent <= -50000) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 34;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else if( ( Core.credit >= 500000) && ( Core.objective3State == 0))
			{
				Core.msgIndex = 34;
				Core.ObjectiveCompleted( 3);
				return;
			}
			else
			{
				var companies = Core.companies.OrderByDescending( x => x.TotalWorth).ToList();
				// Index 2 is the third-highest TotalWorth.
				if( companies[2].Name == "NovaMine" && ( Core.objective4State == 0))
				{
					Core.msgIndex = 34;
					Core.ObjectiveCompleted( 4);
					return;
				}
			}
		}
		else if( Core.currentObjectiveSet == 10)
		{
			if( Core.msgIndex == 34)
			{
				ShowMessageBox( Core.GetLabel( "T34"));
				return;
			}
			else if( ( Core.worker >= 200) && ( Core.objective1State == 0))
			{
				Core.msgIndex = 35;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.tradedComponent <= -75000) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 35;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else if( ( Core.credit >= 750000) && ( Core.objective3State == 0))
			{
				Core.msgIndex = 35;
				Core.ObjectiveCompleted( 3);
				return;
			}
			else
			{
				var station = Core.slots.Where( x => x.id == Settings.ID_DRONE_STATION).Cast<Modules.DroneControlStation>().ToList();
				if( ( station.Select( x => x.DroneCount).Sum() > 18) && ( Core.objective4State == 0))
				{
					Core.msgIndex = 35;
					Core.ObjectiveCompleted( 4);
					return;
				}
			}
		}
		else if( Core.currentObjectiveSet == 11)
		{
			if( Core.msgIndex == 35)
			{
				ShowMessageBox( Core.GetLabel( "T35"));
				return;
			}
			else if( ( Core.worker >= 250) && ( Core.objective1State == 0))
			{
				Core.msgIndex = 36;
				Core.ObjectiveCompleted( 1);
				return;
			}
			else if( ( Core.tradedComponent <= -100000) && ( Core.objective2State == 0))
			{
				Core.msgIndex = 36;
				Core.ObjectiveCompleted( 2);
				return;
			}
			else if( ( Core.credit >= 1000000) && ( Core.objective3State == 0))
			{
				Core.msgIndex = 36;
				Core.ObjectiveCompleted( 3);
				return;
			}
			else
			{
				var companies = Core.companies.OrderByDescending( x => x.TotalWorth).ToList();
				// Index 0 is the highest TotalWorth, so the named company must lead.
				if( companies[0].Name == "NovaMine" && ( Core.objective4State == 0))
				{
					Core.msgIndex = 36;
					Core.ObjectiveCompleted( 4);
					return;
				}
			}
		}
		else if( Core.currentObjectiveSet == 12)
		{
			if( Core.msgIndex == 36)
			{
				ShowMessageBox( Core.GetLabel( "T36"));
				return;
			}
			else if( ( Core.msgIndex == 37) && !Core.msgboxOpened)
			{
				ShowMessageBox( Core.GetLabel( "T37"));
				return;
			}
		}
	}

	public void ClaimObjectiveReward()
	{
		int amount = 0;
		// The integer Range(0, 10) yields 0 to 9, so values 7 to 9 (three in ten) choose the R8
		// reward and the rest choose R3.
		int value  = UnityEngine.Random.Range( 0, 10);
		var text   = RevealAnim.transform.Find( "Text").GetComponent<Text>();
		if( value > 6)
		{
			// For objective set 2, this gives 800 + 800 + 100..400, so 1700 to 2000. The other
			// branch gives 400 + 400 + 50..200, so 850 to 1000. The amount goes into a different
			// argument of CheckResourceCost in each branch.
			amount = 800 + ( Core.currentObjectiveSet * 400) + ( 100 * UnityEngine.Random.Range( 1, 5));
			text.text = "+" + amount + " " + Core.GetLabel( "R8");
			Core.CheckResourceCost( 0, amount, 0);
		}
		else
		{
			amount = 400 + ( Core.currentObjectiveSet * 200) + ( 50 * UnityEngine.Random.Range( 1, 5));
			text.text = "+" + amount + " " + Core.GetLabel( "R3");
			Core.CheckResourceCost( 0, 0, amount);
		}
		// Shows the reveal animation; its close button calls HideRevealAnimation, wired in Init.
		RevealAnim.SetActive( true);
		RevealAnim.GetComponent<Animator>().SetInteger( "Param", 1);
		SoundManager.instance.PlayAchievement();
	}

	private void ShowMessageBox( string msg, string portrait = "Elizabeth")
	{
		Debug.Log( "ShowMessageBox");
		// msgIndex advances even when the tutorial is off, so objectives still progress without
		// any box being shown.
		Core.msgIndex++;
		if( Core.isTutorialOn == 0)
			return;
		// This flag gates the CheckMessages cases that wait for the player to close the box.
		Core.msgboxOpened = true;
		var msgBox = MessageBox.GetComponent<MessageBox>();
		msgBox.SetText( msg);
		// The default portrait argument loads portrait1; any other value loads portrait2.
		if( portrait == "Elizabeth")
			MessageBox.transform.Find( "Img").GetComponent<Image>().sprite = Resources.Load<Sprite>( "Sprites/portrait1");
		else
			MessageBox.transform.Find( "Img").GetComponent<Image>().sprite = Resources.Load<Sprite>( "Sprites/portrait2");
		MessageBox.SetActive( true);
	}

	public void HideMessageBox()
	{
		// Does nothing when no box is open, so repeated calls are harmless.
		if( !Core.msgboxOpened) return;
		MessageBox.SetActive( false);
		Core.msgboxOpened = false;
	}

	public void Log( string msg, Enums.MessageType type = Enums.MessageType.Message, string param = "")
	{
		// Warnings play the negative sound, turn the log orange and flash its image; every other
		// type plays the log sound in green.
		if( type == Enums.MessageType.Warning)
		{
			SoundManager.instance.PlayNegative();
			TxtLog.color = Settings.colorThemeOrange;
			var anim = ImgLog.GetComponent<Animator>();
			anim.SetTrigger( "Flash");
		}
		else
		{
			SoundManager.instance.PlayLog();
			TxtLog.color = Settings.colorThemeGreen;
		}

		// Every "XXX" in the message is replaced by param when one is given.
		if( param != string.Empty)
			msg = msg.Replace( "XXX", param);
		TxtLog.text = msg;
	}

	public void BtnMenuAlarmTrigger( int active)
	{
		var anim = btnMenuAlarm.GetComponent<Animator>();
		// The value passed in becomes the alarm button animator's Param.
		anim.SetInteger( "Param", active);
	}

	public void SlotAnimTrigger( int index, string trigger)
	{
		var anim = btnSlots[ index].GetComponent<Animator>();
		// Flash is skipped when the tutorial is off or the slot is not empty. The other triggers
		// set Param 0, 2 or 3 with their own backgrounds, and an unknown trigger changes nothing.
		if( trigger == "Flash")
		{
			if( Core.isTutorialOn == 0)
				return;
			if( Core.slots[ index].state != Enums.SlotState.Empty)
				return;
			anim.SetInteger( "Param", 1);
			SetSlotImage( index, "module_empty_flash");
		}
		else if( trigger == "Empty")
		{
			anim.SetInteger( "Param", 0);
			SetSlotImage( index, "module_empty");
		}
		else if( trigger == "Building")
		{
			anim.SetInteger( "Param", 2);
			SetSlotImage( index, "module_building");
		}
		else if( trigger == "Full")
		{
			anim.SetInteger( "Param", 3);
			SetSlotImage( index, "module_empty");
		}
	}

	public void SetSlotImage( int index, string img)
	{
		// Loads the sprite by name from Resources under "Sprites/" onto the slot's "Bg" child.
		btnSlots[ index].transform.Find( "Bg").GetComponent<Image>().sprite = Resources.Load<Sprite>( "Sprites/" + img);
	}

	private void HideRevealAnimation()
	{	
		Debug.Log("HideRevealAnimation");
		// Resets Param before hiding, so the animation starts again from idle the next time it
		// opens.
		RevealAnim.GetComponent<Animator>().SetInteger( "Param", 0);
		RevealAnim.SetActive( false);

	}

	// check if game enters a game over status
	private void GameOverCheck()
	{
		// Core decides whether the game is over. Saved prefs are reset immediately and the warning
		// box is shown; Update stops stepping while isGameOver is set, and closing the box calls
		// ResetAndExit.
		Core.GameOverCheck();
		if( Core.isGameOver)
		{
			Core.ResetUserPrefs();
			ShowMenu( Enums.MenuType.WarningBox);	
		}
	}

	public void FlashWarn( Enums.ResourceType type)
	{
		// Resource types not listed here flash nothing.
		switch( type)
		{
			case Enums.ResourceType.Memory:
				imgWarnMemory.GetComponent<Animator>().SetTrigger( "trigger");
				break;
			case Enums.ResourceType.Electricity:
				imgWarnElectricity.GetComponent<Animator>().SetTrigger( "trigger");
				break;
			case Enums.ResourceType.Component:
				imgWarnComponent.GetComponent<Animator>().SetTrigger( "trigger");
				break;
			case Enums.ResourceType.Worker:
				imgWarnWorker.GetComponent<Animator>().SetTrigger( "trigger");
				break;
			case Enums.ResourceType.Credit:
				imgWarnCredit.GetComponent<Animator>().SetTrigger( "trigger");
				break;
			default: break;
		}
	}

	public void ReportScore( long score)
	{
		// Forwards the score to the PlayGamesScript found in Awake.
		playGamesScript.UpdateScore( score);
	}

	public void SaveAndExit()
	{
		Debug.Log("SaveAndExit()");
		// Totals are computed before prefs are saved, then scene 0 is loaded.
		Core.GetTotalValue();
		Core.SaveUserPrefs();
		SceneManager.LoadScene( 0);
	}

	public void ResetAndExit()
	{
		Debug.Log("ResetAndExit()");
		// Clears saved progress before returning to scene 0.
		Core.ResetUserPrefs();
		SceneManager.LoadScene( 0);
	}

}
