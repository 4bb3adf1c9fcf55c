/*
 * Get maps a module id to its subclass, and each subclass constructor fills per-level tables
 * through Grow and Table, with Core.maxLevel + 1 entries per table. Costs and most consumptions
 * are given as negative numbers, and outputs such as storage and production as positive ones. The
 * SetStorage and SetProducer helpers set shared defaults first, and a constructor that assigns a
 * field after calling them overrides that default.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Enums;

public static class Modules
{
    /// <summary>
    /// An unrecognised id returns a plain Module with an empty id instead of throwing.
    /// </summary>
    public static Module Get(string id)
    {
        switch (id)
        {
            case Settings.ID_COMMAND_CENTER: return new CommandCenter();
            case Settings.ID_SHIELD_GENERATOR: return new ShieldGenerator();
            case Settings.ID_REACTOR: return new Reactor();
            case Settings.ID_BATTERY: return new Battery();
            case Settings.ID_DRONE_STATION: return new DroneControlStation();
            case Settings.ID_REFINERY: return new Refinery();
            case Settings.ID_PAN_ORE_STORAGE: return new StoragePanOre();
            case Settings.ID_PAN_STORAGE: return new StoragePan();
            case Settings.ID_HAB: return new Hab();
            case Settings.ID_FOOD_STORAGE: return new FoodStorage();
            case Settings.ID_WATER_STORAGE: return new WaterStorage();
            case Settings.ID_OXYGEN_GENERATOR: return new OxygenGenerator();
            case Settings.ID_GREENHOUSE: return new GreenHouse();
            case Settings.ID_COMPONENT_FACTORY: return new ComponentFactory();
            case Settings.ID_COMPONENT_STORAGE: return new ComponentStorage();
            case Settings.ID_TECHLAB: return new Techlab();
            case Settings.ID_MAINTENANCEHUB: return new MaintenanceHub();
            default: return new Module(string.Empty);
        }
    }

    // Core.maxLevel + 1 values: start, then each one rate times the one before.
    private static float[] Grow(float start, float rate)
    {
        // Computed in double and rounded to two decimals. For example, Grow(60, 1.1) starts 60,
        // 66, 72.6, 79.86.
        return Enumerable.Range(0, Core.maxLevel + 1).Select(i => (float)System.Math.Round(start * System.Math.Pow(rate, i), 2)).ToArray();
    }

    private static int[] Table(float start, float rate)
    {
        // The cast truncates toward zero. For example, Table(-2, 1.15) begins -2, -2, -2, -3 (from
        // -2.3, -2.64 or -2.65, -3.04), so small values stay flat for several levels.
        return Grow(start, rate).Select(x => (int)x).ToArray();
    }

    /// <summary>
    /// Credit and component costs grow by 1.25 per level and build time by 1.3. For example, a
    /// credit cost of -1500 gives -1500, -1875, -2343.
    /// </summary>
    private static void SetCost(Module m, int credit, int component, int time)
    {
        m.costCredit = Table(credit, 1.25f);
        m.costComponent = Table(component, 1.25f);
        m.buildTimeTotal = Table(time, 1.3f);
    }

    /// <summary>
    /// Sets the storage defaults: not workable, electricity -2, memory 1 and build time 20.
    /// </summary>
    private static void SetStorage(Module m, ResourceType type, int storage, int credit, int component)
    {
        m.moduleType = ModuleType.Storage;
        m.storageType = type;
        m.isWorkable = 0;
        m.storage = Table(storage, 1.25f);
        m.electricityConsumption = Table(-2, 1.15f);
        m.memoryConsumption = Grow(1, 1.05f);
        SetCost(m, credit, component, 20);
    }

    /// <summary>
    /// A positive electricity value (an output) grows by 1.2 per level, while a negative one grows
    /// by 1.15.
    /// </summary>
    private static void SetProducer(Module m, ResourceType consumption, ResourceType production, int worker, int electricity, float memory, int credit, int component, int time)
    {
        m.moduleType = ModuleType.Resource;
        m.consumptionType = consumption;
        m.productionType = production;
        m.workerConsumption = Table(worker, 1.1f);
        m.electricityConsumption = Table(electricity, electricity > 0 ? 1.2f : 1.15f);
        m.memoryConsumption = Grow(memory, 1.05f);
        SetCost(m, credit, component, time);
    }

    /// <summary>
    /// Only storage and electricity are set, without costs, and the upgrade, maintenance, work and
    /// destroy flags are all set to 0.
    /// </summary>
    public class CommandCenter : Module
    {
        public CommandCenter() : base(Settings.ID_COMMAND_CENTER)
        {
            spriteFull = "module_commandcenter";
            storageType = ResourceType.Memory;
            storage = Table(60, 1.1f);
            electricityConsumption = Table(-10, 1.15f);
            isUpgradable = 0;
            isMaintainable = 0;
            isWorkable = 0;
            isDestroyable = 0;
        }
    }

    public class ShieldGenerator : Module
    {
        public ShieldGenerator() : base(Settings.ID_SHIELD_GENERATOR)
        {
            spriteFull = "module_shieldgenerator";
            electricityConsumption = Table(-8, 1.15f);
            memoryConsumption = Grow(3, 1.05f);
            SetCost(this, -1500, -400, 20);
            isWorkable = 0;
            isDestroyable = 0;
        }
    }

    public class Reactor : Module
    {
        public Reactor() : base(Settings.ID_REACTOR)
        {
            spriteFull = "module_reactor";
            SetProducer(this, ResourceType.None, ResourceType.Electricity, 5, 80, 4, -2000, -500, 30);
        }
    }

    public class Battery : Module
    {
        public Battery() : base(Settings.ID_BATTERY)
        {
            spriteFull = "module_battery";
            SetStorage(this, ResourceType.Electricity, 10000, -1000, -200);
        }
    }

    public class Hab : Module
    {
        public Hab() : base(Settings.ID_HAB)
        {
            spriteFull = "module_hab";
            SetStorage(this, ResourceType.Worker, 20, -1200, -250);
            // These lines come after SetStorage on purpose, because SetStorage has just written
            // its own electricity and memory defaults.
            electricityConsumption = Table(-4, 1.15f);
            memoryConsumption = Grow(2, 1.05f);
        }
    }

    public class DroneControlStation : Module
    {
        /// <summary>
        /// Each instance starts with six empty drone slots.
        /// </summary>
        public List<Unit> drones = Enumerable.Range(0, 6).Select(i => new Unit { state = SlotState.Empty, type = UnitType.Drone }).ToList();

        public DroneControlStation() : base(Settings.ID_DRONE_STATION)
        {
            spriteFull = "module_dronestation";
            SetProducer(this, ResourceType.None, ResourceType.PanteniteOre, 4, -10, 4, -2500, -600, 30);
        }

        public int Production
        {
            // Adds up, for each started drone with maintenance above 0, panteniteOreConsumption
            // times efficiency, truncating each drone's share to an int before summing.
            get { return drones.Where(x => x.state == SlotState.Started && x.maintenance > 0).Sum(x => (int)(x.panteniteOreConsumption * efficiency)); }
        }

        public int DroneCount
        {
            get { return drones.Count(x => x.state == SlotState.Started); }
        }

        public void DecreaseDroneMaintenance()
        {
            foreach (Unit drone in drones.Where(x => x.state == SlotState.Started && x.maintenance > 0))
            {
                // Random.Range with int bounds excludes the upper one, so each call takes 0 or 1.
                // Only drones above 0 are touched, so maintenance stops at 0.
                drone.maintenance -= Random.Range(0, 2);
            }
        }

        public override void SaveUserData2()
        {
            for (int i = 0; i < drones.Count; i++)
            {
                // Keys combine the module index and the drone position, and the state is stored by
                // its enum name.
                Stats.Set("MODULE_" + index + "_DRONE" + i + "_STATE", drones[i].state.ToString());
                Stats.Set("MODULE_" + index + "_DRONE" + i + "_MAINTENANCE", drones[i].maintenance);
            }
        }

        public override void LoadUserData2()
        {
            for (int i = 0; i < drones.Count; i++)
            {
                // Missing keys give Empty and 0. A stored name that is not a SlotState makes
                // Enum.Parse throw.
                drones[i].state = (SlotState)System.Enum.Parse(typeof(SlotState), Stats.GetString("MODULE_" + index + "_DRONE" + i + "_STATE", SlotState.Empty.ToString()));
                drones[i].maintenance = Stats.GetInt("MODULE_" + index + "_DRONE" + i + "_MAINTENANCE", 0);
            }
        }
    }

    public class Refinery : Module
    {
        public Refinery() : base(Settings.ID_REFINERY)
        {
            spriteFull = "module_refinery";
            SetProducer(this, ResourceType.PanteniteOre, ResourceType.Pantenite, 4, -12, 4, -2000, -500, 30);
            // Set after SetProducer, which does not fill these tables.
            panteniteOreConsumption = Table(-30, 1.2f);
            panteniteConsumption = Table(15, 1.2f);
        }
    }

    public class ComponentFactory : Module
    {
        public ComponentFactory() : base(Settings.ID_COMPONENT_FACTORY)
        {
            spriteFull = "module_componentfactory";
            SetProducer(this, ResourceType.Pantenite, ResourceType.Component, 5, -15, 5, -3000, -800, 40);
            panteniteConsumption = Table(-20, 1.2f);
            componentConsumption = Table(10, 1.2f);
        }
    }

    public class StoragePanOre : Module
    {
        public StoragePanOre() : base(Settings.ID_PAN_ORE_STORAGE)
        {
            spriteFull = "module_panorestorage";
            SetStorage(this, ResourceType.PanteniteOre, 3000, -800, -150);
        }
    }

    public class StoragePan : Module
    {
        public StoragePan() : base(Settings.ID_PAN_STORAGE)
        {
            spriteFull = "module_panstorage";
            SetStorage(this, ResourceType.Pantenite, 2000, -800, -150);
        }
    }

    public class ComponentStorage : Module
    {
        public ComponentStorage() : base(Settings.ID_COMPONENT_STORAGE)
        {
            spriteFull = "module_componentstorage";
            SetStorage(this, ResourceType.Component, 7500, -800, -150);
        }
    }

    public class FoodStorage : Module
    {
        public FoodStorage() : base(Settings.ID_FOOD_STORAGE)
        {
            spriteFull = "module_foodstorage";
            SetStorage(this, ResourceType.Food, 1500, -800, -150);
        }
    }

    public class WaterStorage : Module
    {
        public WaterStorage() : base(Settings.ID_WATER_STORAGE)
        {
            spriteFull = "module_waterstorage";
            SetStorage(this, ResourceType.Water, 2000, -800, -150);
        }
    }

    public class OxygenGenerator : Module
    {
        public OxygenGenerator() : base(Settings.ID_OXYGEN_GENERATOR)
        {
            spriteFull = "module_oxygengenerator";
            SetProducer(this, ResourceType.Water, ResourceType.Oxygen, 3, -10, 3, -2000, -500, 30);
            waterConsumption = Table(-5, 1.2f);
            oxygenConsumption = Table(15, 1.2f);
        }
    }

    public class GreenHouse : Module
    {
        public GreenHouse() : base(Settings.ID_GREENHOUSE)
        {
            spriteFull = "module_greenhouse";
            SetProducer(this, ResourceType.Water, ResourceType.Food, 3, -10, 3, -2000, -500, 30);
            waterConsumption = Table(-5, 1.2f);
            foodConsumption = Table(15, 1.2f);
        }
    }

    public class Techlab : Module
    {
        public Techlab() : base(Settings.ID_TECHLAB)
        {
            spriteFull = "module_techlab";
            electricityConsumption = Table(-15, 1.15f);
            memoryConsumption = Grow(6, 1.05f);
            SetCost(this, -5000, -1200, 40);
            isUpgradable = 0;
            isWorkable = 0;
        }
    }

    public class MaintenanceHub : Module
    {
        public MaintenanceHub() : base(Settings.ID_MAINTENANCEHUB)
        {
            spriteFull = "module_maintenancehub";
            SetProducer(this, ResourceType.None, ResourceType.None, 4, -10, 5, -4000, -1000, 40);
            // Resets the type after SetProducer, which marked the hub as a resource module.
            moduleType = ModuleType.None;
        }
    }
}
