/*
 * Loading screen that keeps the display awake, shows localized text, returns to scene 0 on Escape
 * and loads scene 2 when Start is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
	public Text txtLoading;
    public Button btnStart;

    void Awake () {

    	Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	// Use this for initialization
	void Start ()
	{
        txtLoading = txtLoading.GetComponent<Text>();
		txtLoading.text = Core.GetLabel("LOADING_TEXT0");

        btnStart = btnStart.GetComponent<Button>();
        btnStart.onClick.AddListener(StartGame);
        btnStart.GetComponentInChildren<Text>().text = Core.GetLabel("BTN_START_LABEL");
    }

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			SceneManager.LoadScene(0);
		}
	}

    void StartGame() {

        // The button label changes before the scene switch is requested.
        btnStart.GetComponentInChildren<Text>().text = Core.GetLabel("BTN_START_LABEL2");
        SceneManager.LoadScene(2);
    }
}
