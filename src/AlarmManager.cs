/*
 * Keeps ten alarm flags as static 0/1 integers. CheckAlarms recomputes all of them from Core
 * state, sets the tip to the label of the first raised alarm, plays a sound only when some flag
 * goes from 0 to 1, and switches the menu alarm button. Alarms, SetAlarms, the list in CheckAlarms
 * and the ALARM_0..ALARM_9 save keys all use one fixed order, so they must be changed together.
 */
using System.Linq;
using UnityEngine;

public static class AlarmManager
{
    public static int alarmMemory;
    public static int alarmElectricity;
    public static int alarmOxygen;
    public static int alarmWater;
    public static int alarmFood;
    public static int alarmWaterStorage;
    public static int alarmFoodStorage;
    public static int alarmShield;
    public static int alarmHab;
    public static int alarmBattery;
    public static string alarmTip = string.Empty;

    /// <summary>
    /// Builds a new array on each read, so a copy taken earlier keeps the old values.
    /// </summary>
    private static int[] Alarms
    {
        get
        {
            return new int[] { alarmMemory, alarmElectricity, alarmOxygen, alarmWater, alarmFood, alarmWaterStorage, alarmFoodStorage, alarmShield, alarmHab, alarmBattery };
        }
    }

    private static void SetAlarms(int[] values)
    {
        alarmMemory = values[0];
        alarmElectricity = values[1];
        alarmOxygen = values[2];
        alarmWater = values[3];
        alarmFood = values[4];
        alarmWaterStorage = values[5];
        alarmFoodStorage = values[6];
        alarmShield = values[7];
        alarmHab = values[8];
        alarmBattery = values[9];
    }

    private static int IsRaised(bool state)
    {
        return state ? 1 : 0;
    }

    private static bool IsShort(Enums.LifeSupportState state)
    {
        // Shortages count only once the current objective set is above 2, and only at a state of
        // Poor or lower.
        return Core.currentObjectiveSet > 2 && state <= Enums.LifeSupportState.Poor;
    }

    private static bool IsWornOut(string id)
    {
        // Raised when any slot with this id has maintenance below 50.
        return Core.slots.Any(x => x.id == id && x.maintenance < 50);
    }

    public static void CheckAlarms()
    {
        int[] before = Alarms;
        SetAlarms(new int[]
        {
            IsRaised(Core.GetMemoryPercent >= Config.memoryOverflowLimit),
            IsRaised(Core.electricityGen < 0),
            IsRaised(IsShort(Core.stateOxygen)),
            IsRaised(IsShort(Core.stateWater)),
            IsRaised(IsShort(Core.stateFood)),
            IsRaised(Core.storageAlarms.Contains(Enums.ResourceType.Water)),
            IsRaised(Core.storageAlarms.Contains(Enums.ResourceType.Food)),
            IsRaised(IsWornOut(Settings.ID_SHIELD_GENERATOR)),
            IsRaised(IsWornOut(Settings.ID_HAB)),
            IsRaised(Core.SetLifeSupportState(Core.electricity, Core.electricityStorage) <= Enums.LifeSupportState.Poor)
        });
        int[] after = Alarms;
        // The first raised index picks the tip. For example, if only the oxygen alarm at index 2
        // is raised, the key is "A3_TIP".
        int first = System.Array.IndexOf(after, 1);
        alarmTip = first < 0 ? string.Empty : Core.GetLabel("A" + (first + 1) + "_TIP");
        // Compares each index with its value before the recompute, so an alarm that stays raised
        // does not replay the sound.
        if (after.Where((x, i) => x == 1 && before[i] == 0).Any())
        {
            SoundManager.instance.PlayAlarm();
        }
        GameManager.instance.BtnMenuAlarmTrigger(first < 0 ? 0 : 1);
    }

    public static void ResetUserPrefs()
    {
        SetAlarms(new int[10]);
        Core.storageAlarms.Clear();
        alarmTip = string.Empty;
    }

    public static void LoadUserPrefs()
    {
        // A missing key reads as 0, meaning the alarm is not raised.
        SetAlarms(Enumerable.Range(0, 10).Select(i => Stats.GetInt("ALARM_" + i, 0)).ToArray());
    }

    public static void SaveUserPrefs()
    {
        int[] values = Alarms;
        for (int i = 0; i < values.Length; i++)
        {
            Stats.Set("ALARM_" + i, values[i]);
        }
    }
}
