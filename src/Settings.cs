/*
 * Holds shared theme colours and string constants: building identifiers that are matched against
 * slot ids, and PlayerPrefs keys that are read through Stats.
 */
using UnityEngine;

public class Settings
{
    /// <summary>
    /// Colours are opaque RGBA bytes. The trade menu uses theme green and orange for the credit
    /// total, and plain green and red for each resource line.
    /// </summary>
    public static Color32 colorThemeBlue = new Color32(0, 185, 252, 255);
    public static Color32 colorThemeGreen = new Color32(24, 231, 201, 255);
    public static Color32 colorThemeYellow = new Color32(235, 189, 91, 255);
    public static Color32 colorThemeOrange = new Color32(255, 100, 0, 255);
    public static Color32 colorThemeGray = new Color32(186, 186, 186, 255);
    public static Color32 colorGreen = new Color32(0, 255, 0, 255);
    public static Color32 colorRed = new Color32(255, 0, 0, 255);

    #region constant
    public const string TUTORIAL_INDEX = "TGT034643623";

    /// <summary>
    /// Building ids are compared by exact string equality; for example, TradeMenu finds hab slots
    /// with x.id == ID_HAB.
    /// </summary>
    public const string ID_COMMAND_CENTER = "COMMANDCENTER";
    public const string ID_SHIELD_GENERATOR = "SHIELDGENERATOR";
    public const string ID_REACTOR = "REACTOR";
    public const string ID_BATTERY = "BATTERY";
    public const string ID_DRONE_STATION = "DRONESTATION";

    public const string ID_REFINERY = "REFINERY";
    public const string ID_PAN_ORE_STORAGE = "PANORESTORAGE";
    public const string ID_PAN_STORAGE = "PANSTORAGE";

    public const string ID_HAB = "HAB";
    public const string ID_FOOD_STORAGE = "FOODSTORAGE";
    public const string ID_WATER_STORAGE = "WATERSTORAGE";
    public const string ID_OXYGEN_GENERATOR = "OXYGENGENERATOR";
    public const string ID_GREENHOUSE = "GREENHOUSE";

    public const string ID_COMPONENT_FACTORY = "COMPONENTFACTORY";
    public const string ID_COMPONENT_STORAGE = "COMPONENTSTORAGE";

    public const string ID_TECHLAB = "TECHLAB";
    public const string ID_MAINTENANCEHUB = "MAINTENANCEHUB";

    //PlayerPrefs
    public const string PREF_LANGUAGE = "PREF_LANGUAGE";

    /// <summary>
    /// Sound and music keys hold 1 for on and 0 for off, and SoundManager defaults both to 1.
    /// </summary>
    public const string PREF_SOUND = "PREF_SOUND";
    public const string PREF_MUSIC = "PREF_MUSIC";
    #endregion
}
