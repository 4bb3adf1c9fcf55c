/*
 * Shows a warning text set through SetText, and the close button hides the menu through
 * GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningBox : MonoBehaviour {

	public Button btnClose;

	public Image img;
    public Text txtDesc;

	// Use this for initialization
	void Start () {

		btnClose.onClick.AddListener(Close);
	}

    private void Close()
    {
        GameManager.instance.HideMenu(0);
    }

    public void SetText(string desc)
    {
        txtDesc.text = desc;
    }
}
