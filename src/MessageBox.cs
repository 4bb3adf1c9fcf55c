/*
 * Shows a text message in a panel whose close button asks the GameManager to hide the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    public Button btnClose;
    public Image img;
    public Text txtDesc;

    void Start()
    {
        btnClose.onClick.AddListener(Close);
    }

    private void Close()
    {
        GameManager.instance.HideMessageBox();
    }

    public void SetText(string desc)
    {
        txtDesc.text = desc;
    }
}
