/*
 * Runs a tech menu where each tech button selects an index, shows its label and a selection
 * marker, and the execute button unlocks the selected tech. Unlocking runs the credit cost through
 * Core.CheckResourceCost; if that passes, it sets the entry in TechManager.techs to 1, saves, and
 * redraws through Set. An entry of 0 means locked. The cost and execute controls show only while
 * the selected tech is locked. currentSelected starts at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailMenuTech : MonoBehaviour
{

    public Text TxtDesc, TxtCost;
    public Image ImgCost;
    public Button btnExecute;
    public Button[] BtnTech;

    private int currentSelected;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < BtnTech.Length; i++)
        {
            // Each lambda needs its own copy of the index. A C# for loop shares one variable, so
            // capturing i directly would make every button call SelectionChanged(BtnTech.Length).
            int localI = i;
            BtnTech[i].onClick.AddListener(() => SelectionChanged(localI));
        }
        btnExecute.onClick.AddListener(UnlockTech);
    }

    public void Set()
    {
        for (int i = 0; i < BtnTech.Length; i++)
        {
            // The sprite path is built from the index. For example, tech 2 loads
            // "Sprites/tech2_inactive" while its entry is 0 and "Sprites/tech2" once it is
            // unlocked.
            BtnTech[i].transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/tech" + i + (TechManager.techs[i] == 0 ? "_inactive" : string.Empty));
        }
        TxtCost.text = Config.techCreditCost.ToString("0");
        TxtDesc.text = Core.GetLabel("TECH" + currentSelected, string.Empty);
        BtnTech[currentSelected].transform.Find("ImgSelection").GetComponent<Image>().gameObject.SetActive(true);
        btnExecute.gameObject.SetActive(TechManager.techs[currentSelected] == 0);
        TxtCost.gameObject.SetActive(TechManager.techs[currentSelected] == 0);
        ImgCost.gameObject.SetActive(TechManager.techs[currentSelected] == 0);
    }

    public void UnlockTech()
    {
        string message;

        message = Core.CheckResourceCost(0f,Config.techCreditCost, 0);

        // The check passes only on an empty message. Any other result leaves the tech locked and
        // saves nothing.
        if (message == string.Empty)
        {
            TechManager.techs[currentSelected] = 1;
            TechManager.SaveUserPrefs();
            Set();
        }
    }

    private void SelectionChanged(int index)
    {
        // Selecting the current tech again returns early, so nothing is redrawn.
        if (currentSelected == index)
            return;
        currentSelected = index;
        btnExecute.gameObject.SetActive(TechManager.techs[currentSelected] == 0);
        TxtCost.gameObject.SetActive(TechManager.techs[currentSelected] == 0);
        ImgCost.gameObject.SetActive(TechManager.techs[currentSelected] == 0);

        for (int i = 0; i < BtnTech.Length; i++)
        {
            if (currentSelected == i)
                BtnTech[i].transform.Find("ImgSelection").GetComponent<Image>().gameObject.SetActive(true);
            else
                BtnTech[i].transform.Find("ImgSelection").GetComponent<Image>().gameObject.SetActive(false);
        }
        TxtDesc.text = Core.GetLabel("TECH" + currentSelected, string.Empty);
    }

}
