/*
 * Groups the game's shared enumerations as nested types, referenced as, for example,
 * Enums.ResourceType.Credit. Explicit values pin each member's integer, so int casts keep their
 * meaning even if members are reordered.
 */
using System;

public class Enums
{

    public enum CommandMenuType
    {
        Mining = 0,
        Resources = 1,
        Corporations = 2,
        Objectives = 3,
        Alarms = 4,
        LifeSupport = 5
    }

    /// <summary>
    /// Ordered from worst (0) to best (4), so comparing the integer values ranks the levels.
    /// </summary>
    public enum LifeSupportState
    {
        Dangerous = 0,
        Poor = 1,
        Good = 2,
        VeryGood = 3,
        Excellent = 4
    }

    public enum MenuType
    {
        Empty = 0,
        TradeMenu = 1,
        CommandMenu = 2,
        DetailMenu = 3,
        BuildMenu = 4,
        WarningBox = 5,
        OptionsMenu = 6
    }

    public enum MenuState
    {
        HUD = 0
    }

    public enum MessageType
    {
        Message = 0,
        Warning = 1
    }

    public enum ModuleType
    {
        None = 0,
        Resource = 1,
        Storage = 2
    }

    /// <summary>
    /// None is 0, which is the default value of an unassigned ResourceType field.
    /// </summary>
    public enum ResourceType
    {
        None = 0,
        Electricity = 1,
        Memory = 2,
        Water = 3,
        Food = 4,
        Oxygen = 5,
        Pantenite = 6,
        PanteniteOre = 7,
        Component = 8,
        Worker = 9,
        Credit = 10
    }

    public enum SlotState
    {
        Empty = 0,
        Broken = 1,
        Building = 2,
        Started = 3,
        Upgrading = 4,
        Maintaining = 5,
        Repairing = 6
    }

    public enum TaskState
    {
        Completed = 1
    }

    public enum UnitType
    {
        None = 0,
        Drone = 1
    }

}
