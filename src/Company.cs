/*
 * Holds one trading company's name, worth and trade totals, and saves or loads the name and worth
 * under keys built from its ID, so the load index must match the ID used when saving.
 */
using UnityEngine;

public class Company : MonoBehaviour 
{
    public int ID;
    public string Name;
    public float TotalWorth; //total worth will increase over time

    public int totalCredits; //trade totally
    public int tradedPanteniteOre;
    public int tradedPantenite;
    public int tradedComponent;
    public int tradedFood;
    public int tradedWater;


    public void SaveUserPref()
    {
        Stats.Set("COMPANY_" + ID + "_ID", ID);
        Stats.Set("COMPANY_" + ID + "_NAME", Name);
        Stats.Set("COMPANY_" + ID + "_TOTAL_WORTRH", TotalWorth);
    }

    public void LoadUserPref(int index)
    {
        ID = index;
        Name = Stats.GetString("COMPANY_" + ID + "_NAME");
        TotalWorth = Stats.GetFloat("COMPANY_" + ID + "_TOTAL_WORTRH");
    }

    public void IncreaseTotalWorth()
    {
        // Worth grows by ID times 15 plus a random 0 to 84, e.g. ID 2 adds between 30 and 114 on
        // each call.
        TotalWorth += (ID * 15) + Random.Range(0, 85);
    }
}
