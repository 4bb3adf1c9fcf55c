/*
 * Holds the whole colony economy in static fields and advances it one tick at a time.
 * UpdateResources recomputes every capacity and stock from the module slots, then pushes each
 * tick's net production into storage modules through UpdateStorageMods. Building and refund paths
 * (CheckResourceCost, ReturnResources, ExecuteTrade) change the same stocks, and GameOverCheck
 * reads the results. Init must run before anything touches slots. ResetUserPrefs, LoadUserPrefs
 * and SaveUserPrefs move this state to and from the Stats key store. GetLabel supplies localized
 * text from a cached XML string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using static Enums;
using UnityEngine;
using static Modules;

/// <summary>
/// Static state shared across the game; the MonoBehaviour base is never used by the shown members.
/// </summary>
public class Core : MonoBehaviour
{
    /// <summary>
    /// Cached XML text for the current language, filled on the first GetLabel call and cleared by
    /// ResetLabel.
    /// </summary>
    private static string xmlLabel;
    /// <summary>
    /// Memory in use; a float because module consumption is summed and costs are added directly by
    /// CheckResourceCost.
    /// </summary>
    public static float memory;
    public static float memoryStorage;
    public static int electricity;
    public static int electricityStorage;
    public static int electricityGen;
    public static int component;
    public static int componentSpent;
    public static int componentGen;
    public static int componentStorage;
    public static int point;
    public static int oxygen;
    public static int oxygenGen;
    public static int water;
    public static int waterGen;
    public static int waterStorage;
    public static int food;
    public static int foodGen;
    public static int foodStorage;
    public static int worker;
    public static int workerBusy;
    public static int workerStorage;
    public static float morale;
    public static LifeSupportState stateWater;
    public static LifeSupportState stateOxygen;
    public static LifeSupportState stateFood;
    public static float credit;
    public static float creditSpent;
    public static int panteniteOre;
    public static int panteniteOreGen;
    public static int panteniteOreStorage;
    public static int pantenite;
    public static int panteniteGen;
    public static int panteniteStorage;
    public static int tradeCount;
    public static int tradedPanteniteOre;
    public static int tradedPantenite;
    public static int tradedComponent;
    public static int tradedFood;
    public static int tradedWater;
    public static int tradeTimeTotal;
    public static int tradeTimeRemain;
    /// <summary>
    /// Index into slots used by CurrentSlot.
    /// </summary>
    public static int currentSlotIndex = 00;
    /// <summary>
    /// Stored as an int (1 on, 0 off) so it round-trips through Stats.GetInt and Set.
    /// </summary>
    public static int isTutorialOn = 1;
    public static bool isGameOver = false;
    public static bool msgboxOpened = false;
    public static string warningText = string.Empty;
    /// <summary>
    /// Resource types whose storage modules were all full at the end of an UpdateStorageMods pass;
    /// cleared again when a module with free room receives an addition.
    /// </summary>
    public static List<ResourceType> storageAlarms = new List<ResourceType>();
    public static List<Company> companies;
    public static int msgIndex = 00;
    public static int currentObjectiveSet = 0;
    /// <summary>
    /// Each objective state is 0 until ObjectiveCompleted sets it to 1.
    /// </summary>
    public static int objective1State = 0;
    public static int objective2State = 0;
    public static int objective3State = 0;
    public static int objective4State = 0;
    /// <summary>
    /// Fixed oxygen cap; unlike other capacities it is not summed from modules.
    /// </summary>
    public static int oxygenStorage = 3000;
    /// <summary>
    /// Number of slots created by Init and read back by LoadUserPrefs.
    /// </summary>
    public static int slotTotal = 38;
    public static int startCredit = 24000;
    public static int startComponent = 6000;
    public static int startPoint = 2000;
    public static int startOxygen = 3000;
    public static float tradeRatePanteniteOre = 4.45f;
    public static float tradeRatePantenite = 6.9f;
    /// <summary>
    /// Credits per component; CheckResourceCost uses it to fold component cost into creditSpent.
    /// </summary>
    public static float tradeRateComponent = 7.55f;
    public static float tradeRateWater = 1.35f;
    public static float tradeRateFood = 2.05f;
    public static List<Module> slots;
    public static List<Unit> units;
    public static int maintenanceDrop = 7;
    public static int maxLevel = 20;
    /// <summary>
    /// Electricity drained per unit of memory in use each tick.
    /// </summary>
    public static float memoryMultiplier = 1.1f;
    /// <summary>
    /// Extra electricity drain per unit of memory, multiplied by AlarmManager.alarmMemory.
    /// </summary>
    public static float memoryOverflowMultiplier = 3.1f;

    /// <summary>
    /// Reads or replaces the module at currentSlotIndex; slots must already exist, so Init has to
    /// run first.
    /// </summary>
    public static Module CurrentSlot
    {
        get { return slots[currentSlotIndex]; }
        set { slots[currentSlotIndex] = value; }
    }

    /// <summary>
    /// Returns only modules with this id that are in the Started state.
    /// </summary>
    public static List<Module> GetSlots(string moduleID)
    {
        return slots.Where(x => (x.id == moduleID && x.state == SlotState.Started)).ToList();
    }

    public static List<Module> GetSlotsStorage(ResourceType type)
    {
        return null;
    }

    /// <summary>
    /// Scores the player as current credit plus the magnitude of creditSpent, and reports the score
    /// before returning it. Example: credit 10000 and creditSpent 5000 give 15000.
    /// </summary>
    public static int GetTotalValue()
    {
        int score = (int)(credit + Math.Abs(creditSpent));
        GameManager.instance.ReportScore(score);
        return score;
    }

    /// <summary>
    /// Runs one economy tick. The order matters: capacities are summed first, then each production
    /// chain writes into its storage modules, and the stock fields are re-summed from the modules
    /// after every write so that later steps see updated values. Only modules with level &gt; 0
    /// count as storage.
    /// </summary>
    public static void UpdateResources()
    {
        // --- UPDATE STORAGE
        memoryStorage = slots.Where(x => x.storageType == ResourceType.Memory && x.level > 0).Select(x => x.Storage).Sum();
        Debug.Log(memoryStorage);
        // --- UPDATE MEMORY
        memory = slots.Select(x => x.MemoryConsumption).Sum();
        // Busy modules add their memory consumption a second time on top of the sum above.
        memory += slots.Where(x => x.busy == 1).Select(x => x.MemoryConsumption).Sum();
        // --- UPDATE ELECTRICITY
        electricityStorage = slots.Where(x => x.storageType == ResourceType.Electricity && x.level > 0).Select(x => x.Storage).Sum();
        electricityGen = slots.Select(x => x.ElectricityConsumption).Sum() - (int) (memory * memoryMultiplier);
        electricityGen -= AlarmManager.alarmMemory * (int)(memoryOverflowMultiplier * memory);
        var batteryMods = slots.Where(x => x.id == Settings.ID_BATTERY && x.level > 0).ToList();
        UpdateStorageMods(electricityGen, batteryMods);
        // The stock is re-read from the batteries after they absorb or supply the net amount.
        electricity = slots.Where(x => x.storageType == ResourceType.Electricity && x.level > 0).Select(x => x.stored).Sum();
        // --- UPDATE PANTENITE ORE
        panteniteOreStorage = slots.Where(x => x.storageType == ResourceType.PanteniteOre && x.level > 0).Select(x => x.Storage).Sum();
        panteniteStorage = slots.Where(x => x.storageType == ResourceType.Pantenite && x.level > 0).Select(x => x.Storage).Sum();
        var panteniteOreTanks = slots.Where(x => x.id == Settings.ID_PAN_ORE_STORAGE && x.level > 0).ToList();
        var panteniteTanks = slots.Where(x => x.id == Settings.ID_PAN_STORAGE && x.level > 0).ToList();
        // Sum of negative pantenite consumption, meaning the pantenite eaten by component
        // producers.
        var panteniteConsp = slots.Where(x => x.PanteniteConsumption < 0 && x.level > 0).Select(x => x.PanteniteConsumption).Sum();
        // --- COMPONENT
        componentGen = slots.Select(x => x.ComponentConsumption).Sum();
        componentStorage = slots.Where(x => x.storageType == ResourceType.Component && x.level > 0).Select(x => x.Storage).Sum();
        component = slots.Where(x => x.storageType == ResourceType.Component && x.level > 0).Select(x => x.stored).Sum();
        // --- PRODUCE PANTENITE
        if (pantenite > Math.Abs(panteniteConsp) && component < componentStorage)
        {
            UpdateStorageMods(panteniteConsp, panteniteTanks);
            UpdateComponent(componentGen);
        }
        pantenite = slots.Where(x => x.storageType == ResourceType.Pantenite && x.level > 0).Select(x => x.stored).Sum();
        component = slots.Where(x => x.storageType == ResourceType.Component && x.level > 0).Select(x => x.stored).Sum();
        // --- COMPONENT END
        var panteniteOreGenAll = slots.Where(x => x.PanteniteOreConsumption < 0 && x.level > 0).Select(x => x.PanteniteOreConsumption).Sum();
        var panteniteGenAll = slots.Where(x => x.PanteniteConsumption > 0 && x.level > 0).Select(x => x.PanteniteConsumption).Sum();
        // Refining runs only when the ore in stock covers all ore consumers and pantenite storage
        // has room. Ore is drained and pantenite added in the same step.
        if (panteniteOre >= Math.Abs(panteniteOreGenAll) && pantenite < panteniteStorage)
        {
            UpdateStorageMods(panteniteOreGenAll, panteniteOreTanks);
            UpdateStorageMods(panteniteGenAll, panteniteTanks);
            panteniteOre = slots.Where(x => x.storageType == ResourceType.PanteniteOre && x.level > 0).Select(x => x.stored).Sum();
            pantenite = slots.Where(x => x.storageType == ResourceType.Pantenite && x.level > 0).Select(x => x.stored).Sum();
        }
        // Cast throws if a module with the drone station id is not a DroneControlStation.
        var ddsList = slots.Where(x => x.id == Settings.ID_DRONE_STATION && x.level > 0).Cast<DroneControlStation>().ToList();
        // --- GET PANTENITE ORE
        int panteniteOreGenDDS = ddsList.Select(x => x.Production).Sum();
        // Drone output is added after refining, so newly mined ore is first refined on the next
        // tick.
        UpdateStorageMods(panteniteOreGenDDS, panteniteOreTanks);
        panteniteOre = slots.Where(x => x.storageType == ResourceType.PanteniteOre && x.level > 0).Select(x => x.stored).Sum();
        panteniteOreGen = panteniteOreGenDDS + panteniteOreGenAll;
        // Net pantenite rate: refinery output plus the negative component-production draw.
        panteniteGen = panteniteGenAll + panteniteConsp;
        // --- UPDATE WATER
        workerStorage = slots.Where(x => x.storageType == ResourceType.Worker && x.level > 0).Select(x => x.Storage).Sum();
        worker = slots.Where(x => x.storageType == ResourceType.Worker && x.level > 0).Select(x => x.stored).Sum();
        // Water, food and oxygen only change once the objective set is past 2. Before that their
        // stocks keep their saved values, although their states are still computed below.
        if (currentObjectiveSet > 2)
        {
            var mods = slots.Where(x => x.id == Settings.ID_WATER_STORAGE && x.level > 0).ToList();
            // Each worker costs a fixed multiplier of water; the same pattern applies to food and
            // oxygen.
            waterGen = slots.Select(x => x.WaterConsumption).Sum() - (int)(worker * Config.multiplierWaterConsp);
            UpdateStorageMods(waterGen, mods);
            var foodMods = slots.Where(x => x.id == Settings.ID_FOOD_STORAGE && x.level > 0).ToList();
            foodGen = slots.Select(x => x.FoodConsumption).Sum() - (int)(worker * Config.multiplierFoodConsp);
            UpdateStorageMods(foodGen, foodMods);
            foodStorage = slots.Where(x => x.storageType == ResourceType.Food && x.level > 0).Select(x => x.Storage).Sum();
            food = slots.Where(x => x.storageType == ResourceType.Food && x.level > 0).Select(x => x.stored).Sum();
            waterStorage = slots.Where(x => x.storageType == ResourceType.Water && x.level > 0).Select(x => x.Storage).Sum();
            water = slots.Where(x => x.storageType == ResourceType.Water && x.level > 0).Select(x => x.stored).Sum();
            oxygenGen = slots.Select(x => x.OxygenConsumption).Sum() - (int)(worker * Config.multiplierOxygenConsp);
            // Oxygen is added only while at or below the cap, then clamped. Example: cap 3000,
            // stock 2950, gain 100 gives 3050, which is clamped to 3000.
            if (oxygen <= oxygenStorage)
                oxygen += oxygenGen;
            if (oxygen >= oxygenStorage)
                oxygen = oxygenStorage;
        }
        stateWater = SetLifeSupportState(water, waterStorage);
        stateOxygen = SetLifeSupportState(oxygen, oxygenStorage);
        stateFood = SetLifeSupportState(food, foodStorage);
        // MAINTENANCE
        if (slots.Where(x => x.id == Settings.ID_MAINTENANCEHUB).Count() > 0)
        {
            MaintenanceHub mh = (MaintenanceHub)slots.First(x => x.id == Settings.ID_MAINTENANCEHUB);
            var rand = UnityEngine.Random.Range(0, slots.Count());
            slots[rand].IncreaseMaintenance((int)(mh.level*mh.efficiency*3f));
            rand = UnityEngine.Random.Range(0, slots.Count());
            slots[rand].IncreaseMaintenance((int)(mh.level*mh.efficiency*3f));
        }
        // Two random slots, which may be the same, lose maintenance every tick whether or not a
        // hub exists.
        var randNum = UnityEngine.Random.Range(0, slots.Count());
        slots[randNum].DecreaseMaintenance();
        randNum = UnityEngine.Random.Range(0, slots.Count());
        slots[randNum].DecreaseMaintenance();
        foreach (var dc in ddsList) {
            dc.DecreaseDroneMaintenance();
        }
        foreach (Company c in companies)
        {
            c.IncreaseTotalWorth();
        }
    }

    /// <summary>
    /// Spreads a signed amount across storage modules in list order. A negative amount empties
    /// modules one after another; a positive amount fills them until the amount is used up.
    /// Example: −50 over modules holding 30 and 100 leaves 0 and 80. An amount that reaches zero
    /// returns at the next module, so no overflow alarm is raised. A zero amount returns at once.
    /// </summary>
    public static void UpdateStorageMods(int addition, List<Module> mods)
    {
        if(mods == null) { return; }
        if (mods.Count == 0) { return; }
        // The alarm type comes from the first module, so all modules in the list are expected to
        // share one storage type.
        ResourceType resourceType = mods[0].storageType;
        var isOverflow = false;
        foreach (var mod in mods)
        {
            // Reset for each module, so only the last module visited decides whether the overflow
            // alarm fires.
            isOverflow = false;
            if (addition < 0)
            {
                // check how much each mods can remove
                // if the value is minus
                // if the removal amount won't reach the storage capacity
                // check for any more storage
                if (mod.stored > 0)
                {
                    // if more than what the mod can remove
                    if (Math.Abs(addition) > mod.stored)
                    {
                        // remove remaining amount from current mode and add it to the addition
                        addition += mod.stored;
                        mod.stored = 0;
                    }
                    else
                    {
                        mod.stored += addition;
                        addition = 0;
                    }
                }
            }
            else if (addition > 0)
            {
                
                if (mod.stored < mod.Storage)
                {
                    // Any module with room clears a pending overflow alarm for this type.
                    if (storageAlarms.Contains(resourceType))
                    {
                        storageAlarms.Remove(resourceType);
                    }
                    if (addition > mod.StorageAvailable)
                    {
                        // Only the free room is subtracted. Example: Storage 100, stored 80,
                        // addition 50 leaves 30 for the next module.
                        addition -= mod.Storage - mod.stored;
                        mod.stored = mod.Storage;
                    }
                    else
                    {
                        mod.stored += addition;
                        addition = 0;
                    }
                }
                else
                {
                    isOverflow = true;
                }
            }
            else
            {
                return;
            }
        }
        if (isOverflow)
        {
            StorageOverflowAlarm(mods[0].storageType);
        }
    }

    /// <summary>
    /// Routes a signed component amount into component storage modules with level &gt; 0.
    /// </summary>
    public static void UpdateComponent(int addComponent)
    {
        var mods = slots.Where(x => (x.id == Settings.ID_COMPONENT_STORAGE && x.level > 0)).ToList();
        UpdateStorageMods(addComponent, mods);
    }

    /// <summary>
    /// Adds the type to storageAlarms at most once.
    /// </summary>
    private static void StorageOverflowAlarm(ResourceType type)
    {
        if (!storageAlarms.Contains(type))
            storageAlarms.Add(type);
    }

    /// <summary>
    /// Maps the fill ratio to a state in 0.2 steps. Example: 450/1000 = 0.45 gives Good. Float
    /// division by a total of 0 gives infinity for a positive current, which maps to Excellent, and
    /// NaN for 0/0, which maps to Dangerous.
    /// </summary>
    public static LifeSupportState SetLifeSupportState(int current, int total)
    {
        float fill = (float)current / total;
        if (fill >= 0.8)
            return LifeSupportState.Excellent;
        if(fill >= 0.6)
            return LifeSupportState.VeryGood;
        if(fill >=0.4)
            return LifeSupportState.Good;
        if (fill >= 0.2)
            return LifeSupportState.Poor;
        return LifeSupportState.Dangerous;
    }

    /// <summary>
    /// Checks a purchase against all three resources before charging any of them. The costs are
    /// signed: memoryCost is added to memory use, and creditCost and componentCost are added to
    /// their stocks, so spending passes negative values. Returns an empty string on success.
    /// Otherwise it returns the comma-joined labels of the lacking resources, with nothing charged.
    /// </summary>
    public static string CheckResourceCost(float memoryCost, float creditCost, int componentCost)
    {
        string result = string.Empty;
        // A zero memory cost skips the memory check, so free actions pass even when memory is
        // already over capacity.
        if (memory + memoryCost > memoryStorage && memoryCost != 0f)
        {
            GameManager.instance.FlashWarn(ResourceType.Memory);
            result += GetLabel("R1") + ", ";
        }
        if (credit + creditCost < 0)
        {
            GameManager.instance.FlashWarn(ResourceType.Credit);
            result += GetLabel("R8") + ", ";
        }
        if (component + componentCost < 0)
        {
            GameManager.instance.FlashWarn(ResourceType.Component);
            result += GetLabel("R3") + " ";
        }
        if (result == string.Empty)
        {
            memory = memoryCost + memory;
            credit += creditCost;
            // Component cost is valued at tradeRateComponent. Example: creditCost −1000 and
            // componentCost −100 raise creditSpent by 1000 + 755 = 1755.
            creditSpent -= creditCost + (componentCost * tradeRateComponent);
            UpdateComponent(componentCost);
            componentSpent -= componentCost;
            GameManager.instance.UpdateHUD();
        }
        else
        {
            warningText = GetLabel("W1") + " " + result;
            GameManager.instance.Log(warningText, MessageType.Warning);
        }
        return result;
    }

    /// <summary>
    /// When no workers are left but housing exists, brings in 10 workers and stores them in Started
    /// habitat modules.
    /// </summary>
    public static void SetWorkerTransfer() {
        if (worker == 0 && workerStorage > 0)
        {
            worker += 10;
            UpdateStorageMods(10, GetSlots(Settings.ID_HAB));
        }
    }

    /// <summary>
    /// Takes workers from modules in slot order until count is met; each module that holds no more
    /// than the remaining count is partially reduced and ends the debt.
    /// </summary>
    public static void RemoveWorkers(int count) {
        int remaining = count;
        // Lazily evaluated, so each module's worker count is read at the moment it is reached.
        var list = slots.Where(x => x.worker > 0);
        foreach (Module m in list) {
            if (remaining > m.worker) {
                remaining = remaining - m.worker;
                m.RemoveAllWorkers();
            }
            else {
                m.RemoveWorker(remaining);
                remaining = 0;
            }
        }
    }

    /// <summary>
    /// Applies signed trade amounts to each resource's storage modules and adds them to the running
    /// trade totals. These lookups match on id only, so modules of level 0 also receive goods,
    /// unlike the component path.
    /// </summary>
    public static void ExecuteTrade(int addPanteniteOre, int addPantenite, int addWater, int addFood, int addComponent) {
        // adding pantenite ore
        var mods = slots.Where(x => (x.id == Settings.ID_PAN_ORE_STORAGE)).ToList();
        UpdateStorageMods(addPanteniteOre, mods);
        // adding pantenite
        mods = slots.Where(x => (x.id == Settings.ID_PAN_STORAGE)).ToList();
        UpdateStorageMods(addPantenite, mods);
        // addin water
        mods = slots.Where(x => (x.id == Settings.ID_WATER_STORAGE)).ToList();
        UpdateStorageMods(addWater, mods);
        // adding food        
        mods = slots.Where(x => (x.id == Settings.ID_FOOD_STORAGE)).ToList();
        UpdateStorageMods(addFood, mods);
        // adding component
        UpdateComponent(addComponent);
        tradeCount++;
        tradedPanteniteOre += addPanteniteOre;
        tradedPantenite += addPantenite;
        tradedComponent += addComponent;
        tradedFood += addFood;
        tradedWater += addWater;
    }

    public static void ReturnMemory(float memoryCost)
    {
        memory -= memoryCost;
    }

    /// <summary>
    /// Undoes a CheckResourceCost with the same signed values: memory and credit are moved back and
    /// the components are returned to storage.
    /// </summary>
    public static void ReturnResources(float memoryCost, int creditCost, int componentCost)
    {
        memory -= memoryCost;
        credit -= creditCost;
        creditSpent += creditCost;
        UpdateComponent(-componentCost);
        componentSpent += componentCost;
    }

    /// <summary>
    /// Fraction of memory capacity in use; greater than 1 when overcommitted.
    /// </summary>
    public static float GetMemoryPercent
    {
        get { return memory / memoryStorage; }
    }

    /// <summary>
    /// Finds the first XML element named id and returns its text, replacing the placeholder XXX
    /// with param when one is given. Returns an empty string if no element matches. The whole text
    /// is parsed again on every call.
    /// </summary>
    public static string GetLabel(string id, string param = "")
    {
        // The language is only used when the cache is empty; after a language change ResetLabel
        // must be called, or old text keeps being returned.
        string language = Stats.GetString("LANGUAGE", "ENG");
        if (string.IsNullOrEmpty(xmlLabel))
        {
            xmlLabel = Helper.ReadTextFile(language);
        }
        using (XmlTextReader reader = new XmlTextReader(new StringReader(xmlLabel)))
        {
            // Keeps the reader from resolving external resources referenced by the XML.
            reader.XmlResolver = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element: // The node is an element.
                        if (reader.Name == id)
                        {
                            string result = reader.ReadString();
                            if (param != string.Empty)
                            {
                                result = result.Replace("XXX", param);
                            }
                            return result;
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        break;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Clears the cached label text so the next GetLabel reloads it for the current language.
    /// </summary>
    public static void ResetLabel()
    {
        xmlLabel = null;
    }

    /// <summary>
    /// Replaces slots with slotTotal empty modules indexed 0 to 37; every slot-dependent method
    /// needs this first.
    /// </summary>
    public static void Init()
    {
        slots = new List<Module>();
        for (int i = 0; i < slotTotal; i++)
        {
            slots.Add(new Module(string.Empty) { index = i });
        }
    }

    /// <summary>
    /// Starts a new game: rebuilds the slots, restores the starting values, places the four
    /// starting modules and companies, and saves at once so that a later load finds a complete set
    /// of keys.
    /// </summary>
    public static void ResetUserPrefs()
    {
        Debug.Log("ResetUserPrefs()");
        Init();
        msgIndex = 0;
        currentObjectiveSet = 0;
        isTutorialOn = 1;
        credit = startCredit;
        creditSpent = 0;
        componentSpent = 0;
        point = startPoint;
        oxygen = startOxygen;
        tradeCount = 0;
        tradedPanteniteOre = 0;
        tradedPantenite = 0;
        tradedComponent = 0;
        tradedFood = 0;
        tradedWater = 0;
        workerBusy = 0;
        tradeTimeTotal = Config.tradeTimeMax;
        tradeTimeRemain = 0;
        objective1State = 0;
        objective2State = 0;
        objective3State = 0;
        objective4State = 0;
        // The command center is created already Started, so it does not get the Start calls given
        // to slots 1–3.
        slots[0] = new CommandCenter() { index = 0, level = 1, state = SlotState.Started };
        slots[1] = new ComponentStorage() { index = 1, stored = 7000 };
        slots[2] = new ShieldGenerator() { index = 2 };
        slots[3] = new Battery() { index = 3, stored = 9900 };
        slots[1].Start();
        slots[2].Start();
        slots[3].Start();
        companies = new List<Company>();
        companies.Add(new Company() { ID = 0, Name = "3N Engineering", TotalWorth = 915485});
        companies.Add(new Company() { ID = 1, Name = "Ibaria Global", TotalWorth = 1250124});
        companies.Add(new Company() { ID = 2, Name = "Sasyman", TotalWorth = 654124 });
        companies.Add(new Company() { ID = 3, Name = "Yusuv Industries", TotalWorth = 464475 });
        companies.Add(new Company() { ID = 4, Name = "NovaMine", TotalWorth = 00 });
        AlarmManager.ResetUserPrefs();
        TechManager.ResetUserPrefs();
        // Saving here is what LoadUserPrefs depends on when it falls back to a reset and then
        // reads the companies back.
        SaveUserPrefs();
    }

    /// <summary>
    /// Restores the saved state using the same keys SaveUserPrefs writes. Each slot is rebuilt from
    /// its stored module id, and slot 0 is skipped for the Full animation.
    /// </summary>
    public static void LoadUserPrefs()
    {
        Debug.Log("LoadUserPrefs()");
        Init();
        msgIndex = Stats.GetInt("MESSAGE_INDEX", 0);
        currentObjectiveSet = Stats.GetInt("OBJECTIVE_INDEX", 0);
        isTutorialOn = Stats.GetInt("TUTORIAL_ENABLED", 1);
        credit = Stats.GetFloat("RES_CREDIT", startCredit);
        creditSpent = Stats.GetFloat("RES_CREDIT_SPENT", 0);
        componentSpent = Stats.GetInt("RES_COMPONENT_SPENT", 0);
        point = Stats.GetInt("RES_POINT", startPoint);
        oxygen = Stats.GetInt("RES_OXYGEN", startOxygen);
        tradeCount = Stats.GetInt("TRADE_COUNT", 0);
        tradedPanteniteOre = Stats.GetInt("TRADED_PANTENITE_ORE", 0);
        tradedPantenite = Stats.GetInt("TRADED_PANTENITE", 0);
        tradedComponent = Stats.GetInt("TRADED_COMPONENT", 0);
        tradedFood = Stats.GetInt("TRADED_FOOD", 0);
        tradedWater = Stats.GetInt("TRADED_WATER", 0);
        workerBusy = Stats.GetInt("WORKER_BUSY", 0);
        tradeTimeTotal = Stats.GetInt("TRADE_TIME_TOTAL", Config.tradeTimeMax);
        tradeTimeRemain = Stats.GetInt("TRADE_TIME_REMAIN", 0);
        objective1State = Stats.GetInt("OBJECTIVE_STATE1", 0);
        objective2State = Stats.GetInt("OBJECTIVE_STATE2", 0);
        objective3State = Stats.GetInt("OBJECTIVE_STATE3", 0);
        objective4State = Stats.GetInt("OBJECTIVE_STATE4", 0);
        for (int i = 0; i < Core.slotTotal; i++)
        {
            string moduleID = Stats.GetString("MODULE_" + i + "_ID", string.Empty);
            slots[i] = Modules.Get(moduleID);
            slots[i].index = i;
            slots[i].LoadUserData();
            if (slots[i].state != SlotState.Empty && i != 0)
                GameManager.instance.SlotAnimTrigger(i, "Full");
        }
        // Message indexes 0–2 restart at 0.
        if(msgIndex <= 2) {
            msgIndex = 0;
        }
        // An empty id for slot 0 means no save exists, so a fresh game is built and saved before
        // the companies are read below.
        if (Stats.GetString("MODULE_0_ID", string.Empty) == string.Empty)
        {
            Core.ResetUserPrefs();
        }
        companies = new List<Company>();
        companies.Add(new Company() { ID = 0});
        companies.Add(new Company() { ID = 1});
        companies.Add(new Company() { ID = 2 });
        companies.Add(new Company() { ID = 3 });
        companies.Add(new Company() { ID = 4 });
        // Each company loads its own data by position.
        for(int i = 0; i < companies.Count; i++) {
            companies[i].LoadUserPref(i);
        }
        AlarmManager.LoadUserPrefs();
        TechManager.LoadUserPrefs();
    }

    /// <summary>
    /// Writes every persisted field, then has each company, module and manager save its own part.
    /// The key names must stay in step with LoadUserPrefs.
    /// </summary>
    public static void SaveUserPrefs()
    {
        Debug.Log("SaveUserPrefs()");
        Stats.Set("MESSAGE_INDEX", Core.msgIndex);
        Stats.Set("OBJECTIVE_INDEX", Core.currentObjectiveSet);
        Stats.Set("TUTORIAL_ENABLED", Core.isTutorialOn);
        Stats.Set("RES_CREDIT", credit);
        Stats.Set("RES_CREDIT_SPENT", creditSpent);
        Stats.Set("RES_COMPONENT_SPENT", componentSpent);
        Stats.Set("RES_POINT", point);
        Stats.Set("RES_OXYGEN", oxygen);
        Stats.Set("TRADE_COUNT", tradeCount);
        Stats.Set("TRADED_PANTENITE_ORE", tradedPanteniteOre);
        Stats.Set("TRADED_PANTENITE", tradedPantenite);
        Stats.Set("TRADED_COMPONENT", tradedComponent);
        Stats.Set("TRADED_FOOD", tradedFood);
        Stats.Set("TRADED_WATER", tradedWater);
        Stats.Set("WORKER_BUSY", workerBusy);
        Stats.Set("TRADE_TIME_TOTAL", tradeTimeTotal);
        Stats.Set("TRADE_TIME_REMAIN", tradeTimeRemain);
        Stats.Set("OBJECTIVE_STATE1", objective1State);
        Stats.Set("OBJECTIVE_STATE2", objective2State);
        Stats.Set("OBJECTIVE_STATE3", objective3State);
        Stats.Set("OBJECTIVE_STATE4", objective4State);
        for (int i = 0; i < companies.Count; i++)
        {
            companies[i].SaveUserPref();
        }
        foreach (Module m in slots)
        {
            m.SaveUserData();
        }
        AlarmManager.SaveUserPrefs();
        TechManager.SaveUserPrefs();
    }

    /// <summary>
    /// Expects an index from 1 to 4. The Stats key is written for any index, but only 1–4 update a
    /// field. Once all four are complete, the objective menu button flashes. The following full
    /// save persists the rest of the state as well.
    /// </summary>
    public static void ObjectiveCompleted(int index) {
        Stats.Set("OBJECTIVE_STATE" + index, 1);
        switch(index) {
            case 1:
                objective1State = 1;
                break;
            case 2:
                objective2State = 1;
                break;
            case 3:
                objective3State = 1;
                break;
            case 4:
                objective4State = 1;
                break;
        }
        if(objective1State == 1 && objective2State == 1 && objective3State == 1 && objective4State == 1) {
            var anim = GameManager.instance.btnMenuObjective.GetComponent<Animator>();
            anim.SetTrigger("Flash");
        }
        SaveUserPrefs();
    }

    /// <summary>
    /// Checks failure conditions in priority order and acts only on the first that matches. A
    /// missing active battery or a broken shield ends the game. Running out of power, or of water,
    /// oxygen or food once the objective set reaches 4, instead charges half the current credit,
    /// refills that resource and shows a warning.
    /// </summary>
    public static void GameOverCheck()
    {
        // Example: credit 24000 gives a charge of 12000, passed as a negative creditCost.
        float recover = credit / 2;
        if (slots.Where(x => x.id == Settings.ID_BATTERY && (x.state == SlotState.Started || x.state == SlotState.Maintaining || x.state == SlotState.Upgrading)).Count() == 0)
        {
            warningText = GetLabel("E0");
            isGameOver = true;
        }
        else if (electricity <= 0)
        {
            CheckResourceCost(0, -recover, 0);
            var battMods = slots.Where(x => x.id == Settings.ID_BATTERY).ToList();
            battMods.ForEach(delegate (Module x) { x.FillStorage(); });
            warningText = GetLabel("E1", recover.ToString());
            GameManager.instance.ShowMenu(MenuType.WarningBox, CommandMenuType.Mining);
            isGameOver = false;
        }
        else if (slots.First(x => x.id == Settings.ID_SHIELD_GENERATOR).state == SlotState.Broken) {
            warningText = GetLabel("E2");
            isGameOver = true;
        } else if (currentObjectiveSet < 4) {
            // nothing
        }
        else if (water <= 0)
        {
            CheckResourceCost(0, -recover, 0);
            var waterMods = slots.Where(x => x.id == Settings.ID_WATER_STORAGE).ToList();
            waterMods.ForEach(delegate (Module x) { x.FillStorage(); });
            warningText = GetLabel("E3", recover.ToString());
            GameManager.instance.ShowMenu(MenuType.WarningBox, CommandMenuType.Mining);
            isGameOver = false;
        }
        else if (oxygen <= 0)
        {
            CheckResourceCost(0, -recover, 0);
            oxygen = oxygenStorage;
            warningText = GetLabel("E4", recover.ToString());
            GameManager.instance.ShowMenu(MenuType.WarningBox, CommandMenuType.Mining);
            isGameOver = false;
        }
        else if (food <= 0)
        {
            CheckResourceCost(0, -recover, 0);
            var foodMods = slots.Where(x => x.id == Settings.ID_FOOD_STORAGE).ToList();
            foodMods.ForEach(delegate (Module x) { x.FillStorage(); });
            warningText = GetLabel("E5", recover.ToString());
            GameManager.instance.ShowMenu(MenuType.WarningBox, CommandMenuType.Mining);
            isGameOver = false;
        }
    }

}
