/*
 * Module models the building in one base slot: its level, lifecycle state, job timer, assigned
 * workers, stored amount and maintenance. Per-level arrays supply its numbers. Running values read
 * index level-1, and build, upgrade and cost values read index level, which is the next step. A
 * Set*Clock method starts a timed job. Each later Update call counts it down and, on completion,
 * moves the state on and refills maintenance. Efficiency comes from worker staffing and
 * maintenance and scales most consumption getters. Worker counts are shared with Core.workerBusy,
 * so every assign and release adjusts both. LoadUserData and SaveUserData persist the fields
 * through Stats under "MODULE_<index>_" keys.
 */
using UnityEngine;

public class Module
{
    /// <summary>
    /// busy is 1 while a timed job runs. timeTotal and timeRemain count that job in Update calls.
    /// stored is the amount currently held. maintenanceAlarm is 1 once the low-maintenance warning
    /// has been logged, until Update or Start clears it. worker is the number of workers assigned
    /// here.
    /// </summary>
    public int index = 0, level = 0, busy = 0, timeTotal = 0, timeRemain = 0, stored = 0, maintenanceAlarm = 0, worker = 0;
    public string id = string.Empty, name = string.Empty, desc = string.Empty;
    
    /// <summary>
    /// These flags are compared against 0. isMaintainable 0 freezes maintenance changes, and
    /// isWorkable 0 makes efficiency depend on maintenance alone.
    /// </summary>
    public int isUpgradable = 1;
    public int isMaintainable = 1;
    public int isWorkable = 1;
    public int isDestroyable = 1;

    /// <summary>
    /// spriteCurrent is the sprite shown now. spriteFull is the sprite used whenever the state is
    /// not Empty, Broken or Building.
    /// </summary>
    public string spriteCurrent = "module_empty";
    public string spriteFull = "module_empty";

    public Enums.ModuleType moduleType { get; set; }
    public Enums.ResourceType storageType { get; set; }
    public Enums.ResourceType consumptionType { get; set; }
    public Enums.ResourceType productionType { get; set; }
    public Enums.SlotState state = Enums.SlotState.Started;

    /// <summary>
    /// Fraction of the current job already done. For example, timeTotal 8 with timeRemain 2 gives 6
    /// / 8 = 0.75.
    /// </summary>
    public float timePercent
    {
        get
        {
            return ((float)(timeTotal - timeRemain) / timeTotal);
        }
    }

    /// <summary>
    /// Entries are indexed by level. Running values use [level - 1], while build times and costs
    /// use [level], so index 0 is the initial build.
    /// </summary>
    public int[] storage { get; set; }
    public float[] memoryConsumption { get; set; }
    public int[] electricityConsumption { get; set; }
    public int[] panteniteOreConsumption { get; set; }
    public int[] panteniteConsumption { get; set; }
    public int[] componentConsumption { get; set; }
    public int[] foodConsumption { get; set; }
    public int[] waterConsumption { get; set; }
    public int[] oxygenConsumption { get; set; }
    public int[] workerConsumption { get; set; }

    public int[] buildTimeTotal { get; set; }
    public int[] costCredit { get; set; }
    public int[] costComponent { get; set; }

    /// <summary>
    /// maintenance runs from 0 up to MaintenanceMax. The private fields below are per-level bases
    /// that the public getters multiply by level. The credit and component bases are negative.
    /// </summary>
    public int maintenance = 100;
    private int maintenanceTotal = 20;
    private float maintenanceMemory = 2.5f;
    private int maintenanceCredit = -200, maintenanceComponent = -80;

    private int repairTotal = 8;
    private float repairMemory = 10;
    private int repairCredit = -650, repairComponent = -550;

    /// <summary>
    /// Multiplier recomputed by UpdateEfficiency. It is 0 when idle or unstaffed, and below 1 when
    /// understaffed or when maintenance is under 50.
    /// </summary>
    public float efficiency = 1f;

    /// <summary>
    /// A new module starts Empty whatever the field initializer says. Its display name and
    /// description come from labels keyed by id plus "_NAME" or "_DESC".
    /// </summary>
    public Module(string ID)
    {
        id = ID;
        state = Enums.SlotState.Empty;
        name = Core.GetLabel(id + "_NAME", string.Empty);
        desc = Core.GetLabel(id + "_DESC", string.Empty);
    }

    /// <summary>
    /// index must be set before this call because every key embeds it, for example
    /// "MODULE_3_LEVEL". After the fields are read, the sprite, the subclass data and then
    /// efficiency are refreshed so derived values match the loaded state.
    /// </summary>
    public void LoadUserData()
    {
        id = Stats.GetString("MODULE_" + index + "_ID", string.Empty);
        level = Stats.GetInt("MODULE_" + index + "_LEVEL", 0);
        // Enum.Parse throws if the saved string is not a SlotState member name. A missing key
        // falls back to "Empty".
        state = (Enums.SlotState)System.Enum.Parse(typeof(Enums.SlotState), Stats.GetString("MODULE_" + index + "_STATE", Enums.SlotState.Empty.ToString()));
        busy = Stats.GetInt("MODULE_" + index + "_BUSY", 0);
        timeRemain = Stats.GetInt("MODULE_" + index + "_TIME_REMAIN", 0);
        timeTotal = Stats.GetInt("MODULE_" + index + "_TIME_TOTAL", 0);
        stored = Stats.GetInt("MODULE_" + index + "_STORED", 0);
        maintenance = Stats.GetInt("MODULE_" + index + "_MAINTENANCE", 0);
        worker = Stats.GetInt("MODULE_" + index + "_WORKER", 0);
        
        SetSprite();
        LoadUserData2();
        UpdateEfficiency();
    }

    /// <summary>
    /// Hook for subclasses to read their own keys. It runs after the base fields load and before
    /// efficiency is recomputed.
    /// </summary>
    public virtual void LoadUserData2()
    {
    }

    /// <summary>
    /// Writes exactly the keys LoadUserData reads, then lets subclasses add theirs.
    /// </summary>
    public void SaveUserData()
    {
        Stats.Set("MODULE_" + index + "_ID", id);
        Stats.Set("MODULE_" + index + "_LEVEL", level);
        Stats.Set("MODULE_" + index + "_STATE", state.ToString());
        Stats.Set("MODULE_" + index + "_BUSY", busy);
        Stats.Set("MODULE_" + index + "_TIME_REMAIN", timeRemain);
        Stats.Set("MODULE_" + index + "_TIME_TOTAL", timeTotal);
        Stats.Set("MODULE_" + index + "_STORED", stored);
        Stats.Set("MODULE_" + index + "_MAINTENANCE", maintenance);
        Stats.Set("MODULE_" + index + "_WORKER", worker);
        
        SaveUserData2();
    }

    public virtual void SaveUserData2()
    {
    }

    /// <summary>
    /// A module keeps working while it is being maintained or upgraded. Empty, Building, Broken and
    /// Repairing all make the storage and consumption getters return 0.
    /// </summary>
    public bool isStateOk
    {
        get
        {
            if (state == Enums.SlotState.Started)
            {
                return true;
            }
            else if (state == Enums.SlotState.Maintaining)
            {
                return true;
            }
            else if (state == Enums.SlotState.Upgrading)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Capacity at the current level. Electricity and Memory storage grow by 20% per point of
    /// techs[1] or techs[2]; for example, base 100 with techs[1] = 2 gives 100 * 1.4 = 140. The int
    /// cast truncates the result.
    /// </summary>
    public int Storage
    {
        get
        {
            if (storage == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    if (storageType == Enums.ResourceType.Electricity)
                    {
                        return (int)(storage[level - 1] * (1 + (0.20 * TechManager.techs[1])));
                    }
                    else if (storageType == Enums.ResourceType.Memory)
                    {
                        return (int)(storage[level - 1] * (1 + (0.20 * TechManager.techs[2])));
                    }
                    else
                    {
                        return storage[level - 1];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Remaining room, found as capacity minus what is already stored.
    /// </summary>
    public int StorageAvailable
    {
        get
        {
            if (storage == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    return Storage - stored;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other consumption getters, this one recomputes efficiency first, so it never uses
    /// a stale multiplier.
    /// </summary>
    public float MemoryConsumption
    {
        get
        {
            if (memoryConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    UpdateEfficiency();
                    return memoryConsumption[level - 1] * efficiency;
                }
            }
        }
    }

    /// <summary>
    /// Positive values are scaled by efficiency and then raised by 20% per point of techs[0], while
    /// negative values get efficiency only. For example, 10 at efficiency 0.5 with techs[0] = 1
    /// gives 5 * 1.2 = 6. The int cast truncates toward zero, so -7 * 0.5 becomes -3.
    /// </summary>
    public int ElectricityConsumption
    {
        get
        {
            if (electricityConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    if (electricityConsumption[level - 1] > 0)
                    {
                        return (int)((electricityConsumption[level - 1] * efficiency) * (1 + (0.20 * TechManager.techs[0])));
                    }
                    else
                    {
                        return (int)((electricityConsumption[level - 1] * efficiency));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Worker capacity at this level, not scaled by efficiency. AddWorker uses it as the limit and
    /// UpdateEfficiency as the divisor.
    /// </summary>
    public int WorkerConsumption
    {
        get
        {
            if (workerConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    return workerConsumption[level - 1];
                }
            }
        }
    }

    /// <summary>
    /// Scaled by efficiency only, with no tech bonus for either sign.
    /// </summary>
    public int PanteniteOreConsumption
    {
        get
        {
            if (panteniteOreConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    return (int)(panteniteOreConsumption[level - 1] * efficiency);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same sign rule as electricity, with the positive side boosted by techs[4].
    /// </summary>
    public int PanteniteConsumption
    {
        get
        {
            if (panteniteConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    if (panteniteConsumption[level - 1] > 0)
                    {
                        return (int)((panteniteConsumption[level - 1] * efficiency) * (1 + (0.20 * TechManager.techs[4])));
                    }
                    else
                    {
                        return (int)((panteniteConsumption[level - 1] * efficiency));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows the same sign rule, with the positive side boosted by techs[5].
    /// </summary>
    public int ComponentConsumption
    {
        get
        {
            if (componentConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    if (componentConsumption[level - 1] > 0)
                    {
                        return (int)((componentConsumption[level - 1] * efficiency) * (1 + (0.20 * TechManager.techs[5])));
                    }
                    else
                    {
                        return (int)((componentConsumption[level - 1] * efficiency));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Food, water and oxygen are scaled by efficiency only, for both signs.
    /// </summary>
    public int FoodConsumption
    {
        get
        {
            if (foodConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    return (int)(foodConsumption[level - 1] * efficiency);
                }
            }
        }
    }

    public int WaterConsumption
    {
        get
        {
            if (waterConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    return (int)(waterConsumption[level - 1] * efficiency);
                }
            }
        }
    }

    public int OxygenConsumption
    {
        get
        {
            if (oxygenConsumption == null)
            {
                return 0;
            }
            else
            {
                if (isStateOk == false)
                {
                    return 0;
                }
                else
                {
                    return (int)(oxygenConsumption[level - 1] * efficiency);
                }
            }
        }
    }

    /// <summary>
    /// Reads index level, so this is the time to reach the next level. At level 0 it is the build
    /// time, and at level 1 it is the upgrade to level 2.
    /// </summary>
    public int BuildTime
    {
        get
        {
            if (buildTimeTotal == null)
            {
                return 0;
            }
            else
            {
                return buildTimeTotal[level];
            }
        }
    }

    /// <summary>
    /// Costs are indexed the same way as BuildTime. The credit value is widened to float on return.
    /// </summary>
    public float CostCredit
    {
        get
        {
            if (costCredit == null)
            {
                return 0;
            }
            else
            {
                return costCredit[level];
            }
        }
    }

    public int CostComponent
    {
        get
        {
            if (costComponent == null)
            {
                return 0;
            }
            else
            {
                return costComponent[level];
            }
        }
    }

    /// <summary>
    /// Maintenance job length is 20 Update calls per level, or 0 when the module is Empty or
    /// Broken.
    /// </summary>
    public int MaintenanceTotal
    {
        get
        {
            if (state == Enums.SlotState.Empty || state == Enums.SlotState.Broken)
            {
                return 0;
            }
            else
            {
                return maintenanceTotal * level;
            }
        }
    }

    public float MaintenanceMemory
    {
        get
        {
            if (state == Enums.SlotState.Empty || state == Enums.SlotState.Broken)
            {
                return 0;
            }
            else
            {
                return maintenanceMemory * level;
            }
        }
    }

    /// <summary>
    /// Depends on the current maintenance value. At level 2 with maintenance 60, (-200 + 100 - 60)
    /// * 2 = -320, and with maintenance 20 it is (-200 + 100 - 20) * 2 = -240.
    /// </summary>
    public int MaintenanceCredit
    {
        get
        {
            if (state == Enums.SlotState.Empty || state == Enums.SlotState.Broken)
            {
                return 0;
            }
            else
            {
                return (maintenanceCredit + 100 - maintenance) * level;
            }
        }
    }

    /// <summary>
    /// Uses the same formula with base -80. At level 1 with maintenance 60, -80 + 100 - 60 = -40,
    /// and with maintenance 10 the result is +10.
    /// </summary>
    public int MaintenanceComponent
    {
        get
        {
            if (state == Enums.SlotState.Empty || state == Enums.SlotState.Broken)
            {
                return 0;
            }
            else
            {
                return (maintenanceComponent + 100 - maintenance) * level;
            }
        }
    }

    /// <summary>
    /// Grows by 20 per level above 1, so level 1 gives 100 and level 3 gives 140.
    /// </summary>
    public int MaintenanceMax
    {
        get
        {
            return 100 + (20 * (level - 1));
        }
    }

    /// <summary>
    /// Repair always takes 8 Update calls, while its memory, credit and component costs below scale
    /// with level.
    /// </summary>
    public int RepairTotal
    {
        get
        {
            return repairTotal;
        }
    }

    public float RepairMemory
    {
        get
        {
            return repairMemory * level;
        }
    }

    public int RepairCredit
    {
        get
        {
            return repairCredit * level;
        }
    }

    public int RepairComponent
    {
        get
        {
            return repairComponent * level;
        }
    }

    /// <summary>
    /// A non-workable module gets 1 unless maintenance drops below 50, where the factor is
    /// maintenance / 50 (25 gives 0.5). A workable module gets 0 with no worker data, while
    /// Building or Broken, or with nobody assigned. Otherwise it gets workers / capacity, times the
    /// same maintenance factor under 50. For example, 2 of 4 workers at maintenance 40 gives 0.5 *
    /// 0.8 = 0.4.
    /// </summary>
    private void UpdateEfficiency()
    {
        if (isWorkable == 0)
        {
            if (isMaintainable == 0 || maintenance >= 50)
            {
                efficiency = 1f;
            }
            else if (maintenance < 50)
            {
                efficiency = (1f * maintenance) / 50;
            }
        }
        else
        {
            if (workerConsumption == null)
            {
                efficiency = 0f;
            }
            else if (state == Enums.SlotState.Building || state == Enums.SlotState.Broken || worker == 0)
            {
                efficiency = 0f;
            }
            else if (maintenance < 50)
            {
                efficiency = (1f * worker) / WorkerConsumption * ((1f * maintenance) / 50);
            }
            else
            {
                efficiency = (1f * worker) / WorkerConsumption;
            }
        }
    }

    /// <summary>
    /// Only works in Started and clamps at MaintenanceMax. At level 2 (max 120), maintenance 110
    /// plus 20 stops at 120.
    /// </summary>
    public void IncreaseMaintenance(int point)
    {
        if (isMaintainable == 0)
        {
            return;
        }

        if (state != Enums.SlotState.Started)
        {
            return;
        }

        if (maintenance + point <= MaintenanceMax)
        {
            maintenance += point;
        }
        else
        {
            maintenance = MaintenanceMax;
        }
    }

    /// <summary>
    /// Drops maintenance for a running module and breaks it once maintenance reaches 0 or below.
    /// Below 20 the loss is a steady 2 per call.
    /// </summary>
    public void DecreaseMaintenance()
    {
        if (isMaintainable == 0)
        {
            return;
        }

        if (state != Enums.SlotState.Started)
        {
            return;
        }

        if (maintenance < 20)
        {
            maintenance -= 2;
        }
        else
        {
            // The int overload of Random.Range excludes its maximum. For example, maintenanceDrop
            // 3 plus currentObjectiveSet 2 removes 1 to 4.
            maintenance -= Random.Range(1, Core.maintenanceDrop + Core.currentObjectiveSet);
        }
        
        if (maintenance < 50)
        {
            // The alarm flag makes the warning log only once per low spell, until Update or Start
            // resets it.
            if (maintenanceAlarm == 0)
            {
                maintenanceAlarm = 1;
                GameManager.instance.Log("Warning! Low maintenance on " + name, Enums.MessageType.Message);
            }
        }

        if (maintenance > 0)
        {
            return;
        }

        // Workers housed in a worker-storage module are removed from Core before the stored count
        // is wiped.
        if (storageType == Enums.ResourceType.Worker)
        {
            Core.RemoveWorkers(stored);
        }

        state = Enums.SlotState.Broken;
        SetSprite();
        GameManager.instance.SetSlotImage(index, spriteCurrent);

        // Assigned workers go back to the free pool before worker is zeroed, so Core.workerBusy
        // stays consistent.
        Core.workerBusy -= worker;
        worker = 0;
        stored = 0;
        maintenance = 0;

        UpdateEfficiency();
    }

    public void SetSprite()
    {
        switch (state)
        {
            case Enums.SlotState.Empty:
                spriteCurrent = "module_empty";
                break;
            case Enums.SlotState.Broken:
                spriteCurrent = "module_broken";
                break;
            case Enums.SlotState.Building:
                spriteCurrent = "module_building";
                break;
            default:
                spriteCurrent = spriteFull;
                break;
        }
    }

    /// <summary>
    /// Sets stored to full capacity, which is 0 when the state is not one isStateOk accepts.
    /// </summary>
    public void FillStorage()
    {
        stored = Storage;
    }
    
    /// <summary>
    /// Build checks the level-1 price at index 0, and Upgrade checks the next level at index level.
    /// The string from Core.CheckResourceCost is passed back unchanged.
    /// </summary>
    public string Build()
    {
        return Core.CheckResourceCost(memoryConsumption[0], costCredit[0], costComponent[0]);
    }
    
    public string Upgrade()
    {
        return Core.CheckResourceCost(memoryConsumption[level], costCredit[level], costComponent[level]);
    }

    public string Maintain()
    {
        return Core.CheckResourceCost(MaintenanceMemory, MaintenanceCredit, MaintenanceComponent);
    }

    public string Repair()
    {
        return Core.CheckResourceCost(RepairMemory, RepairCredit, RepairComponent);
    }

    /// <summary>
    /// Refunds the build cost by passing negated credit and component with no memory. It then
    /// releases stored and assigned workers from Core before the slot is cleared and the menu
    /// returns to the HUD.
    /// </summary>
    public void Demolish()
    {
        Core.CheckResourceCost(0, -costCredit[0], -costComponent[0]); // credit and component back

        if (storageType == Enums.ResourceType.Worker)
        {
            Core.RemoveWorkers(stored);
        }

        Core.workerBusy -= worker;

        GameManager.instance.ClearSlot(index);
        GameManager.instance.HideMenu((int)Enums.MenuState.HUD);
    }

    /// <summary>
    /// Ignored while another job runs. Builds take 5 Update calls while currentObjectiveSet is
    /// below 6, and buildTimeTotal[0] after that. level becomes 1 at once, so level-based getters
    /// already use the first entries.
    /// </summary>
    public void SetBuildClock()
    {
        if (busy == 1)
        {
            return;
        }

        state = Enums.SlotState.Building;

        if (Core.currentObjectiveSet < 6)
        {
            timeTotal = 5;
        }
        else
        {
            timeTotal = buildTimeTotal[0];
        }

        timeRemain = timeTotal;
        busy = 1;
        level = 1;
        GameManager.instance.UpdateHUD();
    }

    /// <summary>
    /// Upgrade length comes from buildTimeTotal[level]. level itself rises only when Update
    /// completes the job.
    /// </summary>
    public void SetUpgradeClock()
    {
        if (busy == 1)
        {
            return;
        }

        state = Enums.SlotState.Upgrading;
        timeTotal = buildTimeTotal[level];
        timeRemain = timeTotal;
        busy = 1;
        GameManager.instance.UpdateHUD();
    }

    public void SetMaintenanceClock()
    {
        if (busy == 1)
        {
            return;
        }

        // State is set before MaintenanceTotal is read. Maintaining is not Empty or Broken, so the
        // duration is 20 * level.
        state = Enums.SlotState.Maintaining;
        timeTotal = MaintenanceTotal;
        timeRemain = timeTotal;
        busy = 1;
        GameManager.instance.UpdateHUD();
    }

    public void SetRepairClock()
    {
        if (busy == 1)
        {
            return;
        }

        state = Enums.SlotState.Repairing;
        timeTotal = repairTotal;
        timeRemain = timeTotal;
        busy = 1;
        GameManager.instance.UpdateHUD();
    }

    /// <summary>
    /// Stops the timer and refunds through Core.ReturnResources according to the job. A cancelled
    /// build resets the slot to Empty with a null id and level 0. Upgrade and maintenance return to
    /// Started, and repair returns to Broken.
    /// </summary>
    public void Cancel()
    {
        busy = 0;
        timeRemain = 0;

        if (state == Enums.SlotState.Building)
        {
            state = Enums.SlotState.Empty;
            spriteFull = "module_empty";
            id = null;
            Core.ReturnResources(memoryConsumption[0], costCredit[0], costComponent[0]);
            GameManager.instance.SlotAnimTrigger(index, "Empty");
            GameManager.instance.HideMenu((int)Enums.MenuState.HUD);
            GameManager.instance.Log("Building " + name + " cancelled.", Enums.MessageType.Message);
            level = 0;
        }
        else if (state == Enums.SlotState.Upgrading)
        {
            state = Enums.SlotState.Started;
            // level has not been raised yet, so index level is the same entry the upgrade was
            // priced from.
            Core.ReturnResources(memoryConsumption[level], costCredit[level], costComponent[level]);
            GameManager.instance.Log("Upgrading " + name + " cancelled.", Enums.MessageType.Message);
        }
        else if (state == Enums.SlotState.Maintaining)
        {
            state = Enums.SlotState.Started;
            Core.ReturnResources(MaintenanceMemory, MaintenanceCredit, MaintenanceComponent);
        }
        else if (state == Enums.SlotState.Repairing)
        {
            state = Enums.SlotState.Broken;
            Core.ReturnResources(RepairMemory, RepairCredit, RepairComponent);
        }

        GameManager.instance.UpdateHUD();
    }

    /// <summary>
    /// Advances the job by one call. With timeRemain 1 it reaches 0 and completes, and with 3 it
    /// returns and waits. Every completion refills maintenance, clears the alarm and recomputes
    /// efficiency.
    /// </summary>
    public void Update()
    {
        timeRemain--;

        if (timeRemain > 0)
        {
            return;
        }

        busy = 0;

        if (state == Enums.SlotState.Building)
        {
            GameManager.instance.SlotAnimTrigger(index, "Full");
            // Start sets level 1, the full sprite and full maintenance for the finished build.
            Start();
            GameManager.instance.Log(name + " build completed.", Enums.MessageType.Message);
        }
        else if (state == Enums.SlotState.Upgrading)
        {
            // Raising level here makes the new level's entries, and the new MaintenanceMax below,
            // take effect.
            level++;
            state = Enums.SlotState.Started;
            GameManager.instance.Log(name + " upgrade completed.", Enums.MessageType.Message);
        }
        else if (state == Enums.SlotState.Maintaining)
        {
            state = Enums.SlotState.Started;
            GameManager.instance.Log(name + " maintenance completed.", Enums.MessageType.Message);
        }
        else if (state == Enums.SlotState.Repairing)
        {
            state = Enums.SlotState.Started;
            GameManager.instance.SlotAnimTrigger(index, "Full");
            SetSprite();
            GameManager.instance.SetSlotImage(index, spriteFull);
            GameManager.instance.Log(name + " repair completed.", Enums.MessageType.Message);
        }
        
        maintenance = MaintenanceMax;
        maintenanceAlarm = 0;

        UpdateEfficiency();
        GameManager.instance.CheckMessages();
    }

    /// <summary>
    /// Puts the module into running state at level 1 with a full sprite, full maintenance and fresh
    /// efficiency.
    /// </summary>
    public void Start()
    {
        state = Enums.SlotState.Started;
        level = 1;
        SetSprite();
        GameManager.instance.SetSlotImage(index, spriteFull);
        maintenance = MaintenanceMax;
        maintenanceAlarm = 0;
        UpdateEfficiency();
    }

    /// <summary>
    /// Adds one worker, up to this level's capacity. It needs a free worker, meaning Core.worker
    /// minus Core.workerBusy, and otherwise logs and flashes a warning without changing counts.
    /// </summary>
    public void AddWorker()
    {
        if (worker >= WorkerConsumption)
        {
            return;
        }
        
        if (Core.worker - Core.workerBusy == 0)
        {
            Core.warningText = Core.GetLabel("W2", string.Empty);
            GameManager.instance.Log(Core.warningText, Enums.MessageType.Warning);
            GameManager.instance.FlashWarn(Enums.ResourceType.Worker);
            return;
        }

        worker++;
        Core.workerBusy++;
        UpdateEfficiency();
        GameManager.instance.UpdateHUD();
    }

    /// <summary>
    /// Fails and changes nothing when fewer than count workers are assigned. On success it moves
    /// them back to Core's free pool.
    /// </summary>
    public bool RemoveWorker(int count = 1)
    {
        if (worker == 0)
        {
            return false;
        }

        if (worker < count)
        {
            return false;
        }

        worker -= count;
        Core.workerBusy -= count;
        UpdateEfficiency();
        GameManager.instance.UpdateHUD();

        return true;
    }

    /// <summary>
    /// Releases every assigned worker at once and returns false if there were none.
    /// </summary>
    public bool RemoveAllWorkers()
    {
        if (worker == 0)
        {
            return false;
        }

        Core.workerBusy -= worker;
        worker = 0;
        UpdateEfficiency();
        GameManager.instance.UpdateHUD();

        return true;
    }

    public string GetConsumptionResourceIcon()
    {
        return GetResourceIcon(consumptionType);
    }

    public string GetProductionResourceIcon()
    {
        return GetResourceIcon(productionType);
    }

    /// <summary>
    /// Builds a resource path as "Sprites/icon_" plus a resource name. A type with no case leaves
    /// just the prefix.
    /// </summary>
    private string GetResourceIcon(Enums.ResourceType resource)
    {
        string result = "Sprites/icon_";

        switch (resource)
        {
            case Enums.ResourceType.None:
                result += "none";
                break;
            case Enums.ResourceType.Electricity:
                result += "electricity";
                break;
            case Enums.ResourceType.Memory:
                result += "memory";
                break;
            case Enums.ResourceType.Water:
                result += "water";
                break;
            case Enums.ResourceType.Food:
                result += "food";
                break;
            case Enums.ResourceType.Oxygen:
                result += "oxygen";
                break;
            case Enums.ResourceType.Pantenite:
                result += "pantenite";
                break;
            case Enums.ResourceType.PanteniteOre:
                result += "panteniteore";
                break;
            case Enums.ResourceType.Component:
                result += "component";
                break;
            case Enums.ResourceType.Worker:
                result += "worker";
                break;
            default:
                break;
        }

        return result;
    }

    public int GetConsumptionResource()
    {
        return GetResource(consumptionType);
    }

    public int GetProductionResource()
    {
        return GetResource(productionType);
    }

    /// <summary>
    /// Maps a resource type to its signed getter. Memory, Worker and None all yield 0.
    /// </summary>
    private int GetResource(Enums.ResourceType resource)
    {
        int result = 0;

        switch (resource)
        {
            case Enums.ResourceType.None:
                result = 0;
                break;
            case Enums.ResourceType.Electricity:
                result = ElectricityConsumption;
                break;
            case Enums.ResourceType.Water:
                result = WaterConsumption;
                break;
            case Enums.ResourceType.Food:
                result = FoodConsumption;
                break;
            case Enums.ResourceType.Oxygen:
                result = OxygenConsumption;
                break;
            case Enums.ResourceType.Pantenite:
                result = PanteniteConsumption;
                break;
            case Enums.ResourceType.PanteniteOre:
                // A drone station reports its Production here, so this module must be a
                // Modules.DroneControlStation for the cast to succeed.
                if (id == Settings.ID_DRONE_STATION)
                {
                    result = ((Modules.DroneControlStation)this).Production;
                }
                else
                {
                    result = PanteniteOreConsumption;
                }
                break;
            case Enums.ResourceType.Component:
                result = ComponentConsumption;
                break;
            default:
                break;
        }

        return result;
    }
}
