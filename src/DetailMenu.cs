/*
 * Shows the detail panel for the slot in Core.CurrentSlot, with an info tab and upgrade,
 * maintenance and demolish tabs whose buttons are hidden by the slot's isUpgradable,
 * isMaintainable and isDestroyable flags. OnEnable lays out the panels for the slot's module type,
 * opens a tab chosen from the slot's busy flag and state, and draws its values. FixedUpdate then
 * redraws once per second and re-runs SwitchTab whenever the slot state changes. ExecuteClicked
 * runs the open tab's action on the slot and rebuilds that tab, and drone station and tech lab
 * slots also fill the DetailMenuDrone and DetailMenuTech sub-panels.
 */
using static Enums;
using static Modules;
using UnityEngine;
using UnityEngine.UI;


public class DetailMenu : MonoBehaviour
{

    #region INSPECTOR_EDITOR_PUBLIC_TAG
    public Button btnClose;
    public Button btnTabInfo;
    public Button btnTabUpgrade;
    public Button btnTabMaintenance;
    public Button btnTabDemolish;
    public Text txtTitle;
    public Text txtDesc;
    public Text txtTitleStat;
    public Text txtTitleReq;
    public Image imgStatCircle;
    public Image imgStatCircleIcon;
    public Text txtStat1;
    public Text txtStatValue1;
    public Text txtStat2;
    public Text txtStatValue2;
    public Text txtStat3;
    public Text txtStatValue3;
    public Text txtStat4;
    public Text txtStatValue4;
    public GameObject pnlStat4;
    public Image imgStat4a;
    public Image imgStat4b;
    public GameObject pnlStat5;
    public Text txtStat5;
    public Text txtStatValue5;
    public Button btnStat5Ext;
    public Button btnStat5Add;
    public GameObject pnlStat6; //storage
    public Image imgStat6;
    public Text txtStat6; 
    public GameObject pnlInfo;
    public GameObject pnlRequirement;
    public GameObject pnlProgress;
    public Button btnExecute;
    public Text txtReqMemory;
    public Text txtReqCredit;
    public Text txtReqComponent;
    public Text txtReqTime;
    public Image imgProgressBar;
    public Text txtTimeRemain;
    public Button btnCancel;
    public GameObject pnlDroneStation;
    public GameObject pnlTechLab;
    #endregion

    #region PRIVATE_VARABLES
    /// <summary>
    /// Next Time.time at which FixedUpdate does its work; moving it one second ahead on each pass
    /// limits redraws to about once per second.
    /// </summary>
    private float timeKeeper;
    /// <summary>
    /// Flips between 0 and 1 on each throttled pass, so the add-worker button blinks between orange
    /// and green while the slot has no workers.
    /// </summary>
    private int tick;
    /// <summary>
    /// Slot state last seen by FixedUpdate. OnEnable resets it to Empty, so the first pass after
    /// opening rebuilds the tab for any slot whose state is not Empty.
    /// </summary>
    private SlotState currentState;
    /// <summary>
    /// Tab index: 0 info, 1 upgrade, 2 maintenance, 3 demolish. ExecuteClicked picks its action
    /// from this value.
    /// </summary>
    private int currentTab;
    private int currentSelectedDrone;
    #endregion

    #region UNITY_CALLBACKS

    /// <summary>
    /// Tab buttons pass fixed indices to SwitchTab. In the worker pair, the add button calls
    /// AddWorker and the other button calls RemoveWorker.
    /// </summary>
    void Start()
    {
        btnClose.onClick.AddListener(Close);
        btnTabInfo.onClick.AddListener(() => { SwitchTab(0); });
        btnTabUpgrade.onClick.AddListener(() => { SwitchTab(1); });
        btnTabMaintenance.onClick.AddListener(() => { SwitchTab(2); });
        btnTabDemolish.onClick.AddListener(() => { SwitchTab(3); });
        btnStat5Add.onClick.AddListener(AddWorker);
        btnStat5Ext.onClick.AddListener(RemoveWorker);
        btnExecute.onClick.AddListener(ExecuteClicked);
        btnCancel.onClick.AddListener(CancelClicked);
    }

    void OnEnable()
    {
        // Slot index 0 skips all setup and leaves the panels as they were last drawn.
        if (Core.currentSlotIndex == 0) return;
        Debug.Log("DetailMenu [" + Core.CurrentSlot.isUpgradable + "," + Core.CurrentSlot.isMaintainable + "," + Core.CurrentSlot.isWorkable +"]");

        txtTitleStat.text = "[" + Core.GetLabel("L19") + " " + Core.CurrentSlot.level + "] " + Core.GetLabel("L20");
        txtDesc.text = Core.CurrentSlot.desc;
        txtStat1.text = Core.GetLabel("L21");
        txtStat2.text = Core.GetLabel("L22");
        txtStat3.text = Core.GetLabel("L23");
        txtStat5.text = Core.GetLabel("R11");
        // Storage slots show the fill panel pnlStat6 and resource slots the consumption and
        // production panel pnlStat4. Every other module type shows neither.
        if (Core.CurrentSlot.moduleType == ModuleType.Storage)
        {
            pnlStat4.SetActive(false);
            pnlStat6.SetActive(true);
        }
        else if(Core.CurrentSlot.moduleType == ModuleType.Resource)
        {
            pnlStat4.SetActive(true);
            pnlStat6.SetActive(false);
        }
        else
        {
            pnlStat4.SetActive(false); 
            pnlStat6.SetActive(false);
        }
        // The worker row appears only when isWorkable is exactly 1.
        if (Core.CurrentSlot.isWorkable == 1)
        {          
            pnlStat5.SetActive(true);
        }
        else
        {           
            pnlStat5.SetActive(false);
        }
        
        // Both special sub-panels are hidden first so that a panel opened for a previous slot does
        // not stay visible. At most one is then shown and filled by its own Set call, and the
        // drone branch casts the slot to DroneControlStation.
        pnlDroneStation.SetActive(false);
        pnlTechLab.SetActive(false);
        if (Core.CurrentSlot.id == Settings.ID_DRONE_STATION)
        {
            pnlDroneStation.SetActive(true);
            var pnlDrone = pnlDroneStation.GetComponent<DetailMenuDrone>();
            pnlDrone.Set((DroneControlStation)Core.CurrentSlot);
        }
        else if (Core.CurrentSlot.id == Settings.ID_TECHLAB)
        {
            pnlTechLab.SetActive(true);
            var pnlTech = pnlTechLab.GetComponent<DetailMenuTech>();
            pnlTech.Set();
        }


        // Resetting the cached state makes FixedUpdate see a change on its next pass. A busy slot
        // opens on the tab that shows its progress: upgrade for Building or Upgrading, and
        // maintenance for any other busy state. An idle slot opens on the info tab.
        currentState = SlotState.Empty;
        if(Core.CurrentSlot.busy == 1)
        {
            if(Core.CurrentSlot.state == SlotState.Building || Core.CurrentSlot.state == SlotState.Upgrading)
            {
                SwitchTab(1);
            }
            else
            {
                SwitchTab(2);
            }
        }
        else
        {
            SwitchTab(0);
        }
        
        UpdateInterface();
    }

    void FixedUpdate()
    {
        if (Time.time < timeKeeper)
            return;

        timeKeeper = Time.time + 1;
        if (tick == 0)
            tick = 1;
        else
            tick = 0;

        // A state change, such as a finished upgrade, changes which requirement or progress panel
        // the current tab needs. The tab is therefore rebuilt before the values are redrawn.
        if (Core.CurrentSlot.state != currentState)
        {
            currentState = Core.CurrentSlot.state;
            SwitchTab(currentTab);
        }
        UpdateInterface();
    }

    /// <summary>
    /// Redraws the current slot's live values. It runs on enable, once a second from FixedUpdate
    /// and after worker changes, and it sets texts and colours only; panel visibility is left to
    /// OnEnable and SwitchTab.
    /// </summary>
    public void UpdateInterface()
    {
        txtTitle.text = "[" + Core.CurrentSlot.level + "] " + Core.CurrentSlot.name;
        // The format "+#;-#;0" puts a plus sign before positive values and shows zero as "0": 5
        // becomes "+5" and -3 becomes "-3".
        txtStatValue1.text = Core.CurrentSlot.MemoryConsumption.ToString("+#;-#;0");
        txtStatValue2.text = Core.CurrentSlot.ElectricityConsumption.ToString("+#;-#;0");
        txtStatValue3.text = Core.CurrentSlot.maintenance.ToString("0") + "%";

        // Memory is always drawn red. Electricity is red only when its consumption value is
        // negative, and maintenance turns red below 50.
        txtStatValue1.color = Settings.colorRed;
        txtStat1.color = Settings.colorRed;
        if (Core.CurrentSlot.ElectricityConsumption < 0)
        {
            txtStatValue2.color = Settings.colorRed;
            txtStat2.color = Settings.colorRed;
        } else
        {
            txtStatValue2.color = Settings.colorGreen;
            txtStat2.color = Settings.colorGreen;
        }
        if (Core.CurrentSlot.maintenance < 50)
        {
            txtStatValue3.color = Settings.colorRed;
            txtStat3.color = Settings.colorRed;
        }
        else
        {
            txtStatValue3.color = Settings.colorThemeGreen;
            txtStat3.color = Settings.colorThemeGreen;
        }

        imgStatCircle.fillAmount = Core.CurrentSlot.efficiency;
        if (Core.CurrentSlot.moduleType == ModuleType.Storage)
        {
            // The float cast avoids integer division: 30 stored of 120 gives a fill of 0.25 and
            // the text "30 / 120".
            imgStat6.fillAmount = (float)Core.CurrentSlot.stored / Core.CurrentSlot.Storage;
            txtStat6.text = Core.CurrentSlot.stored + " / " + Core.CurrentSlot.Storage;
        }
        else if(Core.CurrentSlot.moduleType == ModuleType.Resource)
        {             
            // Both icons are loaded from Resources using the paths the slot returns.
            imgStat4a.sprite = Resources.Load<Sprite>(Core.CurrentSlot.GetConsumptionResourceIcon());
            imgStat4b.sprite = Resources.Load<Sprite>(Core.CurrentSlot.GetProductionResourceIcon());
            txtStat4.text = Core.CurrentSlot.GetConsumptionResource().ToString("+#;-#;0");
            txtStatValue4.text = Core.CurrentSlot.GetProductionResource().ToString("+#;-#;0");
        }

        // Progress values are refreshed only while the slot is busy. Otherwise the bar keeps its
        // last values, which ExecuteClicked sets to zero.
        if(Core.CurrentSlot.busy == 1)
        {
            txtTimeRemain.text = Helper.getTimeString(Core.CurrentSlot.timeRemain);
            imgProgressBar.fillAmount = Core.CurrentSlot.timePercent;
        }

        if(Core.CurrentSlot.isWorkable == 1)
        {
            // Shows assigned workers over required workers, for example "2/4".
            txtStatValue5.text = Core.CurrentSlot.worker + "/" + Core.CurrentSlot.WorkerConsumption;
            if(Core.CurrentSlot.worker == 0)
            {
                if(tick == 1)
                {
                    btnStat5Add.image.color = Settings.colorThemeOrange;
                }
                else
                {
                    btnStat5Add.image.color = Settings.colorThemeGreen;
                }
            }
            else
            {
                btnStat5Add.image.color = Settings.colorThemeGreen;
            }
        }
        
        // L42 in green is kept for any state the switch does not list. For a started slot,
        // maintenance below 50 on a maintainable slot comes before having no workers, and only
        // then is efficiency shown: 0.75 gives L42 followed by "75%" in yellow, while 1 or more
        // stays green.
        string txtInfoPanel = Core.GetLabel("L42");
        Color imgInfoColor = Settings.colorGreen;
        switch (Core.CurrentSlot.state)
        {
            case SlotState.Started:
                if (Core.CurrentSlot.isMaintainable == 1 && Core.CurrentSlot.maintenance < 50)
                {
                    txtInfoPanel = Core.GetLabel("L49");
                    imgInfoColor = Settings.colorThemeOrange;
                }
                else if (Core.CurrentSlot.isWorkable == 1 && Core.CurrentSlot.worker == 0)
                {
                    txtInfoPanel = Core.GetLabel("L43");
                    imgInfoColor = Settings.colorThemeOrange;
                }
                else
                {
                    txtInfoPanel = Core.GetLabel("L42") + " " + (Core.CurrentSlot.efficiency * 100).ToString("0") + "%";
                    if(Core.CurrentSlot.efficiency < 1)
                    {
                        imgInfoColor = Settings.colorThemeYellow;
                    }
                    else
                    {
                        imgInfoColor = Settings.colorGreen;
                    }
                }
                break;
            case SlotState.Broken:
                txtInfoPanel = Core.GetLabel("L44");
                imgInfoColor = Settings.colorRed;
                break;
            case SlotState.Building:
                txtInfoPanel = Core.GetLabel("L47");
                imgInfoColor = Settings.colorThemeGreen;
                break;
            case SlotState.Upgrading:
                txtInfoPanel = Core.GetLabel("L45");
                imgInfoColor = Settings.colorThemeGreen;
                break;
            case SlotState.Maintaining:
                txtInfoPanel = Core.GetLabel("L46");
                imgInfoColor = Settings.colorThemeYellow;
                break;
            case SlotState.Repairing:
                txtInfoPanel = Core.GetLabel("L48");
                imgInfoColor = Settings.colorThemeYellow;
                break;
        }

        // The info panel's children are looked up by the names "Text" and "Image" on every redraw,
        // so those child names must stay as they are.
        pnlInfo.transform.Find("Text").GetComponent<Text>().text = txtInfoPanel;
        pnlInfo.transform.Find("Image").GetComponent<Image>().color = imgInfoColor;

        // The drone sub-panel is refreshed on every redraw so its bars and selection follow each
        // drone's maintenance.
        if (Core.CurrentSlot.id == Settings.ID_DRONE_STATION)
        {
            var pnlDrone = pnlDroneStation.GetComponent<DetailMenuDrone>();
            pnlDrone.SetUpdate((DroneControlStation) Core.CurrentSlot);
        }
    }


    #endregion
   

    #region TAB_FUNCTION


    /// <summary>
    /// Runs the open tab's action. Upgrade, Repair and Maintain return an empty string when they go
    /// ahead, and only then is the matching clock started. Demolish runs with no check, and the
    /// info tab does nothing.
    /// </summary>
    void ExecuteClicked()
    {
        string outputString = string.Empty;
        switch (currentTab)
        {
            case 1: //upgrade
                outputString = Core.CurrentSlot.Upgrade();
                if (outputString == string.Empty)
                {
                    Core.CurrentSlot.SetUpgradeClock();
                }
                
                break;
            case 2: //maintenance
                // On the maintenance tab a broken slot is repaired and a slot in any other state
                // is maintained.
                if(Core.CurrentSlot.state == SlotState.Broken)
                {
                    outputString = Core.CurrentSlot.Repair();
                    if (outputString == string.Empty)
                    {
                        Core.CurrentSlot.SetRepairClock();
                    }
                }
                else
                {
                    outputString = Core.CurrentSlot.Maintain();
                    if (outputString == string.Empty)
                    {
                        Core.CurrentSlot.SetMaintenanceClock();
                    }
                }
                break;
            case 3: //destroy
                Core.CurrentSlot.Demolish();
                break;

        }
        // The progress display is zeroed at once because UpdateInterface only refreshes it while
        // the slot is busy. SwitchTab then shows the panel the new state needs.
        txtTimeRemain.text = "00:00";
        imgProgressBar.fillAmount = 0;

        SwitchTab(currentTab);
    }

    /// <summary>
    /// Cancels the slot's running job and clears the text GameManager shows for this slot index.
    /// FixedUpdate rebuilds the tab once the state changes.
    /// </summary>
    void CancelClicked()
    {
        Core.CurrentSlot.Cancel();
        GameManager.instance.ClearSlotText(Core.currentSlotIndex);
    }


    /// <summary>
    /// Makes tab i active: plays the click sound, shows only the tab buttons the slot's flags
    /// allow, gives the active tab its "_over" sprite and the others "_up", and sets the
    /// requirement title and the progress and requirement panels. It runs on enable, from the tab
    /// buttons, after execute and on every state change.
    /// </summary>
    void SwitchTab(int i)
    {
        currentTab = i;

        SoundManager.instance.PlayFX();

        #region PREDEF_SETTINGS
        if (Core.CurrentSlot.isMaintainable == 0)
        {
            btnTabMaintenance.gameObject.SetActive(false);
        }
        else
        {
            btnTabMaintenance.gameObject.SetActive(true);
        }

        if (Core.CurrentSlot.isUpgradable == 0)
        {
            btnTabUpgrade.gameObject.SetActive(false);
        }
        else
        {
            btnTabUpgrade.gameObject.SetActive(true);
        }

        if (Core.CurrentSlot.isDestroyable == 0)
        {
            btnTabDemolish.gameObject.SetActive(false);
        }
        else
        {
            btnTabDemolish.gameObject.SetActive(true);
        }
        #endregion
        switch (i)
        {
            case 0:
                btnTabInfo.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_info_over");
                btnTabUpgrade.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_upgrade_up");
                btnTabMaintenance.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_mcheck_up");
                btnTabDemolish.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_demolish_up");
                pnlInfo.SetActive(true);
                SetPanelActive("L41", false, false);
                break;

            case 1: //upgrade
                btnExecute.image.sprite = Resources.Load<Sprite>("Sprites/btn_170x100_upgrade");
                btnTabInfo.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_info_up");
                btnTabUpgrade.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_upgrade_over");
                btnTabMaintenance.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_mcheck_up");
                btnTabDemolish.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_demolish_up");
                // Upgrade costs are written before the state checks so the requirement panel holds
                // them whenever it is shown. The upgrade tab button is made visible here even for
                // slots with isUpgradable 0.
                txtReqMemory.text = Core.CurrentSlot.MemoryConsumption.ToString("0.00");
                txtReqCredit.text = Core.CurrentSlot.CostCredit.ToString();
                txtReqComponent.text = Core.CurrentSlot.CostComponent.ToString();
                txtReqTime.text = Core.CurrentSlot.BuildTime.ToString();
                pnlInfo.SetActive(false);
                btnTabUpgrade.gameObject.SetActive(true);
                // This default is replaced by the chain below, which checks the maximum level
                // first. A slot at Core.maxLevel therefore shows L40 with both panels hidden, even
                // while it is building.
                SetPanelActive("L25", false, true);
                if (Core.CurrentSlot.level == Core.maxLevel)
                {
                    SetPanelActive("L40", false, false);
                }
                else if(Core.CurrentSlot.state == SlotState.Building)
                {
                    SetPanelActive("L27", true, false);
                }
                else if(Core.CurrentSlot.state == SlotState.Upgrading)
                {
                    SetPanelActive("L28", true, false);
                }
                else if (Core.CurrentSlot.state == SlotState.Started)
                {
                    SetPanelActive("L25", false, true);
                }
                else if (Core.CurrentSlot.state == SlotState.Broken)
                {
                    SetPanelActive("L32", false, false);
                }
                else
                {
                    SetPanelActive("L31", false, false);
                }

                break;
            case 2: //maintenance
                btnExecute.image.sprite = Resources.Load<Sprite>("Sprites/btn_170x100_maintenance");
                btnTabInfo.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_info_up");
                btnTabUpgrade.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_upgrade_up");
                btnTabMaintenance.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_mcheck_over");
                btnTabDemolish.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_demolish_up");
                pnlInfo.SetActive(false);
                // Maintaining and Repairing show the progress bar. Started shows maintenance costs
                // and Broken shows repair costs, matching what ExecuteClicked then runs, and any
                // other state shows only a title.
                if (Core.CurrentSlot.state == SlotState.Maintaining)
                {
                    SetPanelActive("L29", true, false);                    
                }
                else if (Core.CurrentSlot.state == SlotState.Repairing)
                {
                    SetPanelActive("L30", true, false);
                }
                else if (Core.CurrentSlot.state == SlotState.Started)
                {
                    txtReqMemory.text = Core.CurrentSlot.MaintenanceMemory.ToString("0.00");
                    txtReqCredit.text = Core.CurrentSlot.MaintenanceCredit.ToString();
                    txtReqComponent.text = Core.CurrentSlot.MaintenanceComponent.ToString();
                    txtReqTime.text = Core.CurrentSlot.MaintenanceTotal.ToString();
                    SetPanelActive("L26", false, true);                   
                }
                else if (Core.CurrentSlot.state == SlotState.Broken)
                {
                    txtReqMemory.text = Core.CurrentSlot.RepairMemory.ToString("0.00");
                    txtReqCredit.text = Core.CurrentSlot.RepairCredit.ToString();
                    txtReqComponent.text = Core.CurrentSlot.RepairComponent.ToString();
                    txtReqTime.text = Core.CurrentSlot.RepairTotal.ToString();
                    SetPanelActive("L33", false, true);
                }
                else
                {
                    SetPanelActive("L31", false, false);
                }

                break;
            case 3: //destroy
                btnExecute.image.sprite = Resources.Load<Sprite>("Sprites/btn_170x100_destroy");
                btnTabInfo.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_info_up");
                btnTabUpgrade.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_upgrade_up");
                btnTabMaintenance.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_mcheck_up");
                btnTabDemolish.image.sprite = Resources.Load<Sprite>("Sprites/btn_tab_demolish_over");
                pnlInfo.SetActive(false);
                // On this tab only a started slot gets the requirement panel. Maintaining and
                // repairing slots show their title without the progress bar.
                if (Core.CurrentSlot.state == SlotState.Maintaining)
                {
                    SetPanelActive("L29", false, false);
                }
                else if (Core.CurrentSlot.state == SlotState.Repairing)
                {
                    SetPanelActive("L30", false, false);
                }
                else if (Core.CurrentSlot.state == SlotState.Started)
                {
                    txtReqMemory.text = "-.--";
                    // The shown values are the negated first entries of costCredit and
                    // costComponent, so a first-level cost of 200 credits appears as "-200".
                    // Memory and time show placeholders.
                    txtReqCredit.text = (-Core.CurrentSlot.costCredit[0]).ToString();
                    txtReqComponent.text = (-Core.CurrentSlot.costComponent[0]).ToString();
                    txtReqTime.text = "--:--";
                    SetPanelActive("L34", false, true);
                }
                else if (Core.CurrentSlot.state == SlotState.Broken)
                {
                    SetPanelActive("L32", false, false);
                }
                else
                {
                    SetPanelActive("L31", false, false);
                }
                break;
        }
    }

    /// <summary>
    /// Sets the requirement title from a label key and shows or hides the progress and requirement
    /// panels.
    /// </summary>
    void SetPanelActive(string label, bool progress, bool req)
    {
        txtTitleReq.text = Core.GetLabel(label);

        pnlProgress.SetActive(progress);
        pnlRequirement.SetActive(req);
    }
    #endregion



    /// <summary>
    /// Worker changes are refused while the slot is busy. Otherwise the slot's AddWorker or
    /// RemoveWorker(1) runs, followed by a click sound and an immediate redraw so the count and
    /// blink colour update before the next pass.
    /// </summary>
    void AddWorker()
    {
        if (Core.CurrentSlot.busy == 1)
            return;

        Core.CurrentSlot.AddWorker();
        SoundManager.instance.PlayFX();
        UpdateInterface();
    }

    void RemoveWorker()
    {
        if (Core.CurrentSlot.busy == 1)
            return;

        Core.CurrentSlot.RemoveWorker(1);
        SoundManager.instance.PlayFX();
        UpdateInterface();
    }

    void Close()
    {
        // Hides this menu through GameManager with index 0.
        GameManager.instance.HideMenu(0);
    }
}
