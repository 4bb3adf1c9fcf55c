/*
 * Drives a six-tab command menu: Start wires every button and fills fixed titles with text from
 * Core.GetLabel, SwitchTab shows one panel and highlights its tab button, and UpdateMenu refreshes
 * only the tab last chosen. The resource, objective and alarm tabs are drawn here from the static
 * Core, Stats and AlarmManager values. The mining, corporate and life-support tabs hand off to
 * components on their panels. The chosen tab is kept in currentTabType, so outside callers can
 * call UpdateMenu again and again to redraw it. Claiming the objective reward zeroes the four
 * objective states, moves to the next objective set and then calls GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;


public class CommandMenu : MonoBehaviour
{
    public bool isOpen;
    /// <summary>
    /// Written by SwitchTab and read by UpdateMenu; until SwitchTab runs, UpdateMenu draws whatever
    /// tab this field holds from the Inspector or the enum default.
    /// </summary>
    public Enums.CommandMenuType currentTabType;
    public GameObject pnlMining;
    public GameObject pnlLifeSupport;
    /// <summary>
    /// Panel for the Resources tab; its button is btnCommand, so the command names map to the
    /// Resources enum value.
    /// </summary>
    public GameObject pnlCommand;
    public GameObject pnlCorporate;
    public GameObject pnlObjective;
    public GameObject pnlAlarm;
    public Button btnMining;
    public Button btnLifeSupport;
    public Button btnCommand;
    public Button btnCorporate;
    public Button btnObjective;
    public Button btnAlarm;
    public Button btnClose;
    public Button btnClose2;
    public Button btnReward;

    public Text txtTitle;
    //Resources tab
    public Text txtMemory;
    public Text txtElectricity;
    public Text txtComponent;
    public Text txtPoint;
    public Text txtWater;
    public Text txtOxygen;
    public Text txtFood;
    public Text txtCredit;
    public Text txtPanteniteOre;
    public Text txtPantenite;
    public Text txtWorker;
    public Text txtMorale;

    public Image imgMemory;
    public Image imgElectricity;
    public Image imgComponent;
    public Image imgPoint;
    public Image imgWater;
    public Image imgOxygen;
    public Image imgFood;
    public Image imgCredit;
    public Image imgPanteniteOre;
    public Image imgPantenite;
    public Image imgWorker;
    public Image imgMorale;

    public Text txtTitleMemory;
    public Text txtTitleElectricity;
    public Text txtTitleComponent;
    public Text txtTitlePoint;
    public Text txtTitleWater;
    public Text txtTitleOxygen;
    public Text txtTitleFood;
    public Text txtTitleCredit;
    public Text txtTitlePanteniteOre;
    public Text txtTitlePantenite;
    public Text txtTitleWorker;
    public Text txtTitleMorale;

    //Objective tab
    public Image imgObjective1;
    public Image imgObjective2;
    public Image imgObjective3;
    public Image imgObjective4;

    public Text txtObjective1;
    public Text txtObjective2;
    public Text txtObjective3;
    public Text txtObjective4;

    //Alarm panel
    public GameObject pnlAlarmMemory;
    public GameObject pnlAlarmElectricity;
    public GameObject pnlAlarmOxygen;
    public GameObject pnlAlarmWater;
    public GameObject pnlAlarmFood;
    public GameObject pnlAlarmWaterStorage;
    public GameObject pnlAlarmFoodStorage;
    public GameObject pnlAlarmShield;
    public GameObject pnlAlarmHab;
    public GameObject pnlAlarmBattery;

    public Text txtAlarmDesc;


    // Use this for initialization
    void Start()
    {
        // Both close buttons call the same Close, and each tab button passes a fixed enum value to
        // SwitchTab.
        btnClose.onClick.AddListener(() => Close());
        btnClose2.onClick.AddListener(() => Close());
        btnReward.onClick.AddListener(() => ClaimReward());
        btnMining.onClick.AddListener(() => SwitchTab(Enums.CommandMenuType.Mining));
        btnCommand.onClick.AddListener(() => SwitchTab(Enums.CommandMenuType.Resources));
        btnCorporate.onClick.AddListener(() => SwitchTab(Enums.CommandMenuType.Corporations));
        btnObjective.onClick.AddListener(() => SwitchTab(Enums.CommandMenuType.Objectives));
        btnAlarm.onClick.AddListener(() => SwitchTab(Enums.CommandMenuType.Alarms));
        btnLifeSupport.onClick.AddListener(() => SwitchTab(Enums.CommandMenuType.LifeSupport));

        // Transform.Find looks for a direct child with this exact name; if the child is missing it
        // returns null, the GetComponent call throws, and the rest of Start does not run, so the
        // panels must keep these child names.
        pnlMining.transform.Find("PnlMiningTxtTitle0").GetComponent<Text>().text = Core.GetLabel("DRONESTATION_NAME");
        pnlMining.transform.Find("PnlMiningTxtTitle1").GetComponent<Text>().text = Core.GetLabel("REFINERY_NAME");
        pnlMining.transform.Find("PnlMiningTxtTitle2").GetComponent<Text>().text = Core.GetLabel("COMPONENTFACTORY_NAME");
        pnlMining.transform.Find("PnlMiningTxtTitle3").GetComponent<Text>().text = Core.GetLabel("PANORESTORAGE_NAME");
        pnlMining.transform.Find("PnlMiningTxtTitle4").GetComponent<Text>().text = Core.GetLabel("PANSTORAGE_NAME");
        pnlMining.transform.Find("PnlMiningTxtTitle5").GetComponent<Text>().text = Core.GetLabel("COMPONENTSTORAGE_NAME");

        pnlLifeSupport.transform.Find("PnlLifeSupportTxtTitle0").GetComponent<Text>().text = Core.GetLabel("WATERSTORAGE_NAME");
        pnlLifeSupport.transform.Find("PnlLifeSupportTxtTitle1").GetComponent<Text>().text = Core.GetLabel("GREENHOUSE_NAME");
        pnlLifeSupport.transform.Find("PnlLifeSupportTxtTitle2").GetComponent<Text>().text = Core.GetLabel("OXYGENGENERATOR_NAME");
        pnlLifeSupport.transform.Find("PnlLifeSupportTxtTitle3").GetComponent<Text>().text = Core.GetLabel("FOODSTORAGE_NAME");
        pnlLifeSupport.transform.Find("PnlLifeSupportTxtTitle4").GetComponent<Text>().text = Core.GetLabel("HAB_NAME");

        // Only the first three life-support images get captions, and they reuse keys R5 to R7,
        // which also title the water, oxygen and food bars below.
        pnlLifeSupport.transform.Find("PnlLifeSupportImage0").GetComponent<Image>().transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("R5");
        pnlLifeSupport.transform.Find("PnlLifeSupportImage1").GetComponent<Image>().transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("R6");
        pnlLifeSupport.transform.Find("PnlLifeSupportImage2").GetComponent<Image>().transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("R7");

        // These titles are set once here and are not set again when a tab is redrawn.
        txtTitleMemory.text = Core.GetLabel("R1");
        txtTitleElectricity.text = Core.GetLabel("R2");
        txtTitleComponent.text = Core.GetLabel("R3");
        txtTitlePoint.text = Core.GetLabel("R4");
        txtTitleWater.text = Core.GetLabel("R5");
        txtTitleOxygen.text = Core.GetLabel("R6");
        txtTitleFood.text = Core.GetLabel("R7");
        txtTitleCredit.text = Core.GetLabel("R8");
        txtTitlePanteniteOre.text = Core.GetLabel("R9");
        txtTitlePantenite.text = Core.GetLabel("R10");
        txtTitleWorker.text = Core.GetLabel("R11");
        txtTitleMorale.text = Core.GetLabel("R12");
    }


    public void SwitchTab(Enums.CommandMenuType type)
    {
        currentTabType = type;
        // The click sound plays on every call, even when the current tab is chosen again.
        SoundManager.instance.PlayFX();
        // Each comparison is true for at most one panel, so one of the six is active; an enum
        // value that matches none of them hides them all.
        pnlMining.SetActive(type == Enums.CommandMenuType.Mining);
        pnlCommand.SetActive(type == Enums.CommandMenuType.Resources);
        pnlCorporate.SetActive(type == Enums.CommandMenuType.Corporations);
        pnlObjective.SetActive(type == Enums.CommandMenuType.Objectives);
        pnlAlarm.SetActive(type == Enums.CommandMenuType.Alarms);
        pnlLifeSupport.SetActive(type == Enums.CommandMenuType.LifeSupport);

        // The chosen tab's button gets the _over sprite and the others _up, e.g. choosing Mining
        // loads Sprites/btn_tab_mining_over for btnMining and Sprites/btn_tab_command_up for
        // btnCommand; all six sprites are loaded again on each switch.
        btnMining.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_mining_" + (type == Enums.CommandMenuType.Mining ? "over" : "up"));
        btnCommand.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_command_" + (type == Enums.CommandMenuType.Resources ? "over" : "up"));
        btnCorporate.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_corporate_" + (type == Enums.CommandMenuType.Corporations ? "over" : "up"));
        btnObjective.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_objective_" + (type == Enums.CommandMenuType.Objectives ? "over" : "up"));
        btnAlarm.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_alarm_" + (type == Enums.CommandMenuType.Alarms ? "over" : "up"));
        btnLifeSupport.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_lifesupport_" + (type == Enums.CommandMenuType.LifeSupport ? "over" : "up"));
        // The title key is L followed by 80 plus the enum's integer value, so a value of 2 reads
        // key L82.
        txtTitle.text = Core.GetLabel("L" + (80 + (int)type));
        // Redraws the new tab at once, so it never shows the values from its last visit.
        UpdateMenu();
    }

    public void UpdateMenu()
    {
        // Only the current tab is refreshed; hidden tabs keep their old values until they are
        // chosen again.
        switch (currentTabType)
        {
            case Enums.CommandMenuType.Mining:
                UpdateTab0();
                break;
            case Enums.CommandMenuType.Resources:
                UpdateTab1();
                break;
            case Enums.CommandMenuType.Corporations:
                UpdateTab2();
                break;
            case Enums.CommandMenuType.Objectives:
                UpdateTab3();
                break;
            case Enums.CommandMenuType.Alarms:
                UpdateTab4();
                break;
            case Enums.CommandMenuType.LifeSupport:
                UpdateTab5();
                break;
            // Values outside the six tabs refresh nothing.
            default:
                break;
        }
    }


    private void UpdateTab0()
    {
        // Mining content comes from a MenuProduction component, which must sit on the same
        // GameObject as pnlMining.
        MenuProduction pnl = pnlMining.GetComponent<MenuProduction>();
        pnl.Set();
    }

    private void UpdateTab1()
    {
        // Memory uses the fixed 00.00 format, so 3.5 of 12 shows as 03.50/12.00; its fill divides
        // without the float cast used by the bars below.
        txtMemory.text = Core.memory.ToString("00.00") + "/" + Core.memoryStorage.ToString("00.00");
        imgMemory.fillAmount = Core.memory / Core.memoryStorage;

        txtElectricity.text = Core.electricity + "/" + Core.electricityStorage;
        // The float cast keeps the division fractional, e.g. 30 of 120 gives a fill of 0.25 and
        // not the integer 0.
        imgElectricity.fillAmount = (float)Core.electricity / Core.electricityStorage;

        // The +#;-#;0 format puts a sign on the rate: 5 prints +5, -3 prints -3 and 0 prints 0,
        // and current/maximum follows in brackets.
        txtComponent.text = Core.componentGen.ToString("+#;-#;0") + " (" + Core.component + "/" + Core.componentStorage + ")";
        imgComponent.fillAmount = (float)Core.component / Core.componentStorage;

        // Points and credits have no bar, only a number.
        txtPoint.text = Core.point.ToString();

        txtWater.text = Core.waterGen.ToString("+#;-#;0") + " (" + Core.water + "/" + Core.waterStorage + ")";
        imgWater.fillAmount = (float)Core.water / Core.waterStorage;

        txtOxygen.text = Core.oxygenGen.ToString("+#;-#;0") + " (" + Core.oxygen + "/" + Core.oxygenStorage + ")";
        imgOxygen.fillAmount = (float)Core.oxygen / Core.oxygenStorage;

        txtFood.text = Core.foodGen.ToString("+#;-#;0") + " (" + Core.food + "/" + Core.foodStorage + ")";
        imgFood.fillAmount = (float)Core.food / Core.foodStorage;

        // Morale has no value of its own here; its bar copies the food fill and is coloured the
        // same way as food.
        imgMorale.fillAmount = imgFood.fillAmount;

        txtCredit.text = Core.credit.ToString();

        txtPanteniteOre.text = Core.panteniteOreGen.ToString("+#;-#;0") + " (" + Core.panteniteOre + "/" + Core.panteniteOreStorage + ")";
        imgPanteniteOre.fillAmount = (float)Core.panteniteOre / Core.panteniteOreStorage;

        txtPantenite.text = Core.panteniteGen.ToString("+#;-#;0") + " (" + Core.pantenite + "/" + Core.panteniteStorage + ")";
        imgPantenite.fillAmount = (float)Core.pantenite / Core.panteniteStorage;

        // The text shows busy workers first, but the bar shows total workers over worker capacity.
        txtWorker.text = Core.workerBusy + " (" + Core.worker + "/" + Core.workerStorage + ")";
        imgWorker.fillAmount = (float)Core.worker / Core.workerStorage;

        // Colours are set after all the fills, so they match this refresh; memory and worker use
        // the one-argument ColorByValue and the others pass true, while the component bar's colour
        // is not changed.
        imgMemory.color = Helper.ColorByValue(imgMemory.fillAmount);
        imgElectricity.color = Helper.ColorByValue(imgElectricity.fillAmount, true);
        imgWater.color = Helper.ColorByValue(imgWater.fillAmount, true);
        imgOxygen.color = Helper.ColorByValue(imgOxygen.fillAmount, true);
        imgPanteniteOre.color = Helper.ColorByValue(imgPanteniteOre.fillAmount, true);
        imgPantenite.color = Helper.ColorByValue(imgPantenite.fillAmount, true);
        imgWorker.color = Helper.ColorByValue(imgWorker.fillAmount);
        imgMorale.color = Helper.ColorByValue(imgMorale.fillAmount, true);
        imgFood.color = Helper.ColorByValue(imgFood.fillAmount, true);
    }

    private void UpdateTab2()
    {
        MenuCorporate pnl = pnlCorporate.GetComponent<MenuCorporate>();
        pnl.Set();
    }
    private void UpdateTab3()
    {
        // Objective labels are keyed by set number and slot, e.g. set 2 reads M2-1 to M2-4.
        txtObjective1.text = Core.GetLabel("M" + Core.currentObjectiveSet + "-1");
        txtObjective2.text = Core.GetLabel("M" + Core.currentObjectiveSet + "-2");
        txtObjective3.text = Core.GetLabel("M" + Core.currentObjectiveSet + "-3");
        txtObjective4.text = Core.GetLabel("M" + Core.currentObjectiveSet + "-4");

        // Each icon comes from a saved stat that defaults to 0 when the key is absent, and the
        // sprite name is icon_objective followed by that number.
        int state = Stats.GetInt("OBJECTIVE_STATE1", 0);
        imgObjective1.sprite = Resources.Load<Sprite>("Sprites/icon_objective" + state);
        state = Stats.GetInt("OBJECTIVE_STATE2", 0);
        imgObjective2.sprite = Resources.Load<Sprite>("Sprites/icon_objective" + state);
        state = Stats.GetInt("OBJECTIVE_STATE3", 0);
        imgObjective3.sprite = Resources.Load<Sprite>("Sprites/icon_objective" + state);
        state = Stats.GetInt("OBJECTIVE_STATE4", 0);
        imgObjective4.sprite = Resources.Load<Sprite>("Sprites/icon_objective" + state);

        // The reward button depends on Core's in-memory states, not on the Stats values used for
        // the icons; ClaimReward writes both together.
        if (Core.objective1State == (int)Enums.TaskState.Completed && Core.objective2State == (int)Enums.TaskState.Completed 
            && Core.objective3State == (int)Enums.TaskState.Completed && Core.objective4State == (int)Enums.TaskState.Completed)
        {
            btnReward.gameObject.SetActive(true);
        }
        else
        {
            btnReward.gameObject.SetActive(false);
        }


    }

    private void UpdateTab4()
    {
        // Each alarm passes its panel, an index from 1 for its A label, and whether its flag
        // equals 1; any other flag value counts as off.
        SetAlarmTexts(pnlAlarmMemory, 1, AlarmManager.alarmMemory == 1);
        SetAlarmTexts(pnlAlarmElectricity, 2, AlarmManager.alarmElectricity == 1);
        SetAlarmTexts(pnlAlarmOxygen, 3, AlarmManager.alarmOxygen == 1);
        SetAlarmTexts(pnlAlarmWater, 4, AlarmManager.alarmWater == 1);
        SetAlarmTexts(pnlAlarmFood, 5, AlarmManager.alarmFood == 1);
        SetAlarmTexts(pnlAlarmWaterStorage, 6, AlarmManager.alarmWaterStorage == 1);
        SetAlarmTexts(pnlAlarmFoodStorage, 7, AlarmManager.alarmFoodStorage == 1);
        SetAlarmTexts(pnlAlarmShield, 8, AlarmManager.alarmShield == 1);
        SetAlarmTexts(pnlAlarmHab, 9, AlarmManager.alarmHab == 1);
        SetAlarmTexts(pnlAlarmBattery, 10, AlarmManager.alarmBattery == 1);

        // The shared description always shows AlarmManager's current tip, whichever alarms are on.
        txtAlarmDesc.text = AlarmManager.alarmTip;
    }

    private void UpdateTab5()
    {

        // Life-support content comes from a MenuLifeSupport component on the same GameObject as
        // pnlLifeSupport.
        MenuLifeSupport pnl = pnlLifeSupport.GetComponent<MenuLifeSupport>();
        pnl.Set();

    }

    private void SetAlarmTexts(GameObject obj, int index, bool state)
    {
        // Sets the panel's TxtTitle child to label A followed by the index, e.g. 4 reads A4.
        obj.transform.Find("TxtTitle").GetComponent<Text>().text = Core.GetLabel("A" + index);
        Animator anim = obj.GetComponent<Animator>();
        if (state)
        {
            // Param 1 and 0 switch the panel's Animator; the Animator must define an integer
            // parameter named Param.
            anim.SetInteger("Param", 1);
        }
        else
        {
            anim.SetInteger("Param", 0);
        }
    }

    private void ClaimReward()
    {
        //Complete all mentor's objectives
        Core.currentObjectiveSet++;
        // The set number has just gone up, e.g. from 0 to 1, so the next objective redraw reads
        // keys M1-1 to M1-4, and Config's oxygen and food consumption multipliers rise by 0.05.
        // Core and Stats are both reset so the icons and the reward check agree.
        Core.objective1State = 0;
        Core.objective2State = 0;
        Core.objective3State = 0;
        Core.objective4State = 0;
        Stats.Set("OBJECTIVE_STATE1", Core.objective1State);
        Stats.Set("OBJECTIVE_STATE2", Core.objective2State);
        Stats.Set("OBJECTIVE_STATE3", Core.objective3State);
        Stats.Set("OBJECTIVE_STATE4", Core.objective4State);

        // Hidden at once; with all states now 0, the next objective redraw would also keep it
        // hidden.
        btnReward.gameObject.SetActive(false);
        Animator anim = GameManager.instance.btnMenuObjective.GetComponent<Animator>();
        anim.SetTrigger("Empty");

        // Saves after the counters change, and the GameManager calls run last, once the new set
        // and zeroed states are in place.
        Core.SaveUserPrefs();

        GameManager.instance.CheckMessages();
        GameManager.instance.ClaimObjectiveReward();
    }

    private void Close()
    {
        // Hiding is left to GameManager; nothing here changes isOpen.
        GameManager.instance.HideMenu(0);
    }
}
