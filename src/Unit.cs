/*
 * Holds a built structure's id, state, level and cost figures. Maintenance costs scale with level
 * and drop to zero while the structure is not built or is broken.
 */
using UnityEngine;

public class Unit: MonoBehaviour
{
    public string id = string.Empty;
    public Enums.SlotState state = Enums.SlotState.Started;

    public int level = 1;
    public float buildCredit = -600;
    public int buildComponent = -300;
    
    public int maintenance = 100;
    public int maintenanceCredit = -200;
    public int maintenanceComponent = -80;
    public int MaintenanceCredit
    {
        get
        {
            if (state == Enums.SlotState.Empty || state == Enums.SlotState.Broken)
                return 0;

            // The default figures give (-200 - 100 + 100) × 1 = -200, and maintenance 50 at level
            // 2 gives -500, so lower maintenance costs more.
            return (maintenanceCredit - 100 + maintenance) * level;
        }
    }
    public int MaintenanceComponent
    {
        get
        {
            if (state == Enums.SlotState.Empty || state == Enums.SlotState.Broken)
                return 0;

            return (maintenanceComponent - 100 + maintenance) * level;
        }
    }

    public int panteniteOreConsumption = 10;

    public Enums.UnitType type
    {
        get;
        set;
    }
}
