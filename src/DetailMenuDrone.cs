/*
 * Drives the drone station sub-panel: one button per drone, whose sprite shows whether the drone
 * is built and whether it is selected, with a fill bar for its maintenance. DetailMenu calls Set
 * when it opens a drone station, which selects drone 0, and calls SetUpdate on every redraw;
 * clicking a button changes the selection. The selection sets currentAction through SetBuildReq,
 * SetMaintenanceReq or SetReqEmpty, and the execute button's BuildDrone acts on it. Each button
 * index is also used as an index into the station's drones, so drones needs at least as many
 * entries as btnDrones.
 */
using static Enums;
using static Modules;
using UnityEngine;
using UnityEngine.UI;

public class DetailMenuDrone : MonoBehaviour
{

    #region INSPECTOR_EDITOR_PUBLIC_TAG
    public GameObject pnlRequirement;
    public Button btnExecute;
    public Text txtTitle;
    public Text txtReqCredit;
    public Text txtReqComponent;
    public Button[] btnDrones;
    #endregion

    #region PRIVATE_VARABLES
    /// <summary>
    /// Index of the selected drone button; Set resets it to 0.
    /// </summary>
    private int currentSelected;
    private DroneControlStation droneStation;
    /// <summary>
    /// Pending execute action: 0 none, 1 build the selected drone, 2 maintain it.
    /// </summary>
    private int currentAction;
    /// <summary>
    /// Full maintenance level, raised by 50 for each level of techs[3]. With techs[3] at 2 it is
    /// 200, so a drone at 150 shows a bar three-quarters full.
    /// </summary>
    private int MaxDroneMaintenance
    {
        get
        {
            return 100 + 50 * TechManager.techs[3];
        }
    }
    #endregion

    #region UNITY_CALLBACKS

    void Start()
    {
        for (int i = 0; i < btnDrones.Length; i++)
        {
            // The loop variable is copied so each listener captures its own index instead of the
            // final loop value.
            int index = i;
            btnDrones[i].onClick.AddListener(() => { DroneSelectionChanged(index); });
        }

        btnExecute.onClick.AddListener(BuildDrone);
    }

    public void Set(DroneControlStation DroneStation)
    {
        droneStation = DroneStation;
        currentSelected = 0;
        // Drone 0 gets the selected sprite. If it is empty the build cost is offered; otherwise
        // its bar is set and maintenance is offered below 90, with the requirement panel hidden at
        // 90 or above.
        if (droneStation.drones[currentSelected].state == SlotState.Empty)
        {
            btnDrones[currentSelected].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_empty_selected");
            SetBuildReq(currentSelected);
        }
        else
        {
            btnDrones[currentSelected].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_full_selected");
            var img = btnDrones[0].transform.Find("ImgMaintenance").GetComponent<Image>();
            img.fillAmount = (float) droneStation.drones[0].maintenance / MaxDroneMaintenance;
            if (droneStation.drones[0].maintenance < 90)
            {
                SetMaintenanceReq(0);
            }
            else
            {
                SetReqEmpty();
            }
            
        }

        // The remaining buttons get unselected sprites, and only built drones have their bar set
        // here.
        for (int i = 1; i < btnDrones.Length; i++)
        {
            if(droneStation.drones[i].state == SlotState.Empty)
            {
                btnDrones[i].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_empty");
            }
            else
            {
                btnDrones[i].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_full");
                var img = btnDrones[i].transform.Find("ImgMaintenance").GetComponent<Image>();
                img.fillAmount = (float) droneStation.drones[i].maintenance / MaxDroneMaintenance;
            }
        }
    }

    /// <summary>
    /// Rebuilds every button sprite, adding the "_selected" suffix for the chosen one, empties the
    /// bars of empty drones and re-applies the build or maintenance requirement for the selected
    /// drone. A selected built drone at 90 or above leaves the requirement panel as it was.
    /// </summary>
    public void SetUpdate(DroneControlStation DroneStation)
    {
        droneStation = DroneStation;

        for (int i = 0; i < btnDrones.Length; i++)
        {
            string selectedText = currentSelected == i ? "_selected" : string.Empty;
            if (droneStation.drones[i].state == SlotState.Empty)
            {
                btnDrones[i].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_empty" + selectedText);
                var img = btnDrones[i].transform.Find("ImgMaintenance").GetComponent<Image>();
                img.fillAmount = 0f;
                if(selectedText != string.Empty)
                {
                    SetBuildReq(currentSelected);
                }
            }
            else
            {
                btnDrones[i].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_full" + selectedText);
                var img = btnDrones[i].transform.Find("ImgMaintenance").GetComponent<Image>();
                img.fillAmount = (float)droneStation.drones[i].maintenance / MaxDroneMaintenance;
                // The colour follows the raw maintenance value, not the fill fraction: 60 and up
                // is green, 40 to 59 orange and below 40 red, so 45 is orange.
                if(droneStation.drones[i].maintenance >= 60)
                {                    
                    img.color = Settings.colorGreen;
                }
                else if(droneStation.drones[i].maintenance >= 40)
                {
                    img.color = Settings.colorThemeOrange;
                }
                else
                {
                    img.color = Settings.colorRed;
                }
                if (selectedText != string.Empty && droneStation.drones[i].maintenance < 90)
                {
                    SetMaintenanceReq(i);
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// Clicking the already selected drone does nothing. Here the station is read from
    /// Core.CurrentSlot, not the cached field, and the old button returns to its unselected sprite
    /// before the new one is highlighted and given its action.
    /// </summary>
    void DroneSelectionChanged(int index)
    {
        if (currentSelected == index)
            return;
        DroneControlStation droneStation = (DroneControlStation) Core.CurrentSlot;
        if(droneStation.drones[currentSelected].state == SlotState.Empty)
        {
            btnDrones[currentSelected].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_empty");
        }
        else
        {
            btnDrones[currentSelected].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_full");
        }
        currentSelected = index;
        if (droneStation.drones[currentSelected].state == SlotState.Empty)
        {
            btnDrones[currentSelected].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_empty_selected");
            SetBuildReq(currentSelected);
        }
        else
        {
            btnDrones[currentSelected].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_full_selected");
            if (droneStation.drones[currentSelected].maintenance < 90)
            {
                SetMaintenanceReq(currentSelected);
            }
            else
            {
                SetReqEmpty();
            }

        }

    }
   
    void SetBuildReq(int index)
    {
        currentAction = 1;
        txtTitle.text = "[#" + index + "] " + Core.GetLabel("L38");
        pnlRequirement.SetActive(true);        
        txtReqCredit.text = droneStation.drones[index].buildCredit.ToString();
        txtReqComponent.text = droneStation.drones[index].buildComponent.ToString();
        btnExecute.image.sprite = Resources.Load<Sprite>("Sprites/btn_170x100_drone");
    }

    void SetMaintenanceReq(int index)
    {
        currentAction = 2;
        txtTitle.text = "[#" + index + "] " + Core.GetLabel("L39");
        pnlRequirement.SetActive(true);
        txtReqCredit.text = droneStation.drones[index].MaintenanceCredit.ToString();
        txtReqComponent.text = droneStation.drones[index].MaintenanceComponent.ToString();
        btnExecute.image.sprite = Resources.Load<Sprite>("Sprites/btn_170x100_maintenance");
    }

    void SetReqEmpty()
    {
        currentAction = 0;
        pnlRequirement.SetActive(false);
        txtTitle.text = string.Empty;
    }

    /// <summary>
    /// Runs currentAction for the selected drone, counting an empty string from
    /// Core.CheckResourceCost as success. On success a build marks the drone Started, and both
    /// actions set maintenance to MaxDroneMaintenance and fill the bar. The sound plays whatever
    /// the outcome, even when no action is pending.
    /// </summary>
    void BuildDrone()
    {
        switch (currentAction)
        {
            case 1:
                string outputString = Core.CheckResourceCost(0, droneStation.drones[currentSelected].buildCredit, droneStation.drones[currentSelected].buildComponent);
                if (outputString == string.Empty)
                {
                    SetReqEmpty();
                    btnDrones[currentSelected].image.sprite = Resources.Load<Sprite>("Sprites/btn_drone_full_selected");
                    droneStation.drones[currentSelected].state = SlotState.Started;
                    droneStation.drones[currentSelected].maintenance = MaxDroneMaintenance;
                    var img = btnDrones[currentSelected].transform.Find("ImgMaintenance").GetComponent<Image>();
                    img.fillAmount = 1f;
                }
                break;
            case 2:
                string outputString2 = Core.CheckResourceCost(0, droneStation.drones[currentSelected].MaintenanceCredit, droneStation.drones[currentSelected].MaintenanceComponent);
                if (outputString2 == string.Empty)
                {
                    SetReqEmpty();
                    droneStation.drones[currentSelected].maintenance = MaxDroneMaintenance;
                    var img = btnDrones[currentSelected].transform.Find("ImgMaintenance").GetComponent<Image>();
                    img.fillAmount = 1f;
                }
                break;
        }
        SoundManager.instance.PlayFX2();
    }
}
