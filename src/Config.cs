using UnityEngine;

public static class Config
{
    public static float memoryOverflowLimit = 0.8f;
    public static int techCreditCost { get { return -9500 * (Core.currentObjectiveSet + 1);  } } //Innitial credit cost of researching techs
    public static float multiplierOxygenConsp { get { return (0.35f + (float)(Core.currentObjectiveSet * 0.05)) * (float)(1 - 0.2 * TechManager.techs[8]); } }    //This is oxygen consumption value
    public static float multiplierFoodConsp { get { return (0.36f + (float)(Core.currentObjectiveSet * 0.05)) * (float)(1 - 0.2 * TechManager.techs[7]); } }    //This is food consumption value
    public static float multiplierWaterConsp { get { return 0.22f * (float)(1 - 0.2 * TechManager.techs[6]); } } //This is water consumption value
    public static int tradeTimeMax = 120; //maximum time traders will stay
}
