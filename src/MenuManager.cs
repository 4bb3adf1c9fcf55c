/*
 * Main menu controller. Awake claims the static instance and sets frame rate, background running
 * and screen sleep. Start may wipe saved prefs, then labels and wires the buttons, picks their
 * sprites from the stored sound, music and language values, and signs in to the games service. The
 * Switch methods flip a stored 0/1 flag or step through the languages, then load the matching
 * sprite so each icon mirrors the stored value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
	public static MenuManager instance = null;
	public PlayGamesScript playGamesScript;

	public Text txt;
    public Button btnPlay, btnExit, btnSound, btnMusic, btnLang, btnLeaderboard;
    public static List<string> languages = new List<string> { "ENG", "PRT", "TUR" };

    void Awake () {

		// The first instance becomes the singleton; any later copy destroys its own GameObject.
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy(gameObject);

		Application.runInBackground = true;
		Application.targetFrameRate = 30;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	// Use this for initialization
	void Start ()
	{
        // When Stats returns 0 for MESSAGE_INDEX, every PlayerPrefs key is deleted and sound and
        // music are stored as on before anything else is read.
        if (Stats.GetInt("MESSAGE_INDEX") == 0) {
			PlayerPrefs.DeleteAll();
	        Stats.Set(Settings.PREF_SOUND, 1);
	        Stats.Set(Settings.PREF_MUSIC, 1);
        }

        btnPlay = btnPlay.GetComponent<Button>();
        btnPlay.GetComponentInChildren<Text>().text = Core.GetLabel("BTN_PLAY_LABEL");
        btnPlay.onClick.AddListener(StartGame);
        btnExit = btnExit.GetComponent<Button>();
        btnExit.GetComponentInChildren<Text>().text = Core.GetLabel("BTN_EXIT_LABEL");
        btnExit.onClick.AddListener(ExitGame);


        btnSound.onClick.AddListener(SwitchSound);
        btnMusic.onClick.AddListener(SwitchMusic);
        btnLang.onClick.AddListener(SwitchLang);
        btnLeaderboard.onClick.AddListener (ShowLeaderboard);
        int sound = Stats.GetInt(Settings.PREF_SOUND, 1);
        int music = Stats.GetInt(Settings.PREF_MUSIC, 1);
        string lang = Stats.GetString("LANGUAGE", "ENG");
        // Sprite names end in the stored value, so 1 loads "btn_sound1" and 0 loads "btn_sound0".
        btnSound.image.sprite = Resources.Load<Sprite>("Sprites/btn_sound" + sound);
        btnMusic.image.sprite = Resources.Load<Sprite>("Sprites/btn_music" + music);
        btnLang.image.sprite = Resources.Load<Sprite>("Sprites/btn_lang_" + lang);
        playGamesScript = FindObjectOfType<PlayGamesScript>();
        playGamesScript.SignIn();

        Debug.Log("MenuManager" + music );
        if (SoundManager.instance == null)
			return;

		// Music set to off only pauses the ambient track, and only when a SoundManager exists.
		if (music == 0)
			SoundManager.instance.PauseAmbient();
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	void OpenOptions ()
	{
	}

	public void CloseOptions ()
	{
	}

	void StartGame ()
	{
		SceneManager.LoadScene(1);
	}


    public void ExitGame() {

        Application.Quit();
    }


    public void SwitchSound() {

		// Any stored value other than 1 becomes 1.
		int index = Stats.GetInt(Settings.PREF_SOUND, 1);

		if (index == 1)
			index = 0;
		else
			index = 1;

		Debug.Log("SwitchSound" + index );
		btnSound.image.sprite = Resources.Load<Sprite> ("Sprites/btn_sound" + index);
		Stats.Set(Settings.PREF_SOUND, index);
	}

	public void SwitchMusic() {

		int index = Stats.GetInt(Settings.PREF_MUSIC, 1);

		if (index == 1)
			index = 0;
		else
			index = 1;

		Debug.Log("SwitchMusic" + index );
		btnMusic.image.sprite = Resources.Load<Sprite> ("Sprites/btn_music" + index);
		Stats.Set(Settings.PREF_MUSIC, index);

        if (SoundManager.instance == null)
            return;
        // Turning music back on returns here without resuming the ambient track; only switching it
        // off acts on SoundManager.
        if (index == 1)
            return;
            
		SoundManager.instance.PauseAmbient();
	}

    public void SwitchLang() {

        string lang = Stats.GetString("LANGUAGE", "ENG");

        // Steps through ENG, PRT, TUR and back to ENG. A stored code missing from the list gives
        // IndexOf -1, which falls to the else branch and picks index 0, ENG.
        if (languages.IndexOf(lang) == languages.Count - 1)
            lang = languages[0];
        else
            lang = languages[languages.IndexOf(lang) + 1];

        Stats.Set("LANGUAGE", lang);
        Debug.Log("SwitchLang:" + lang);

        // Labels are reset before the button texts are read again, so the lookups below run after
        // the language change.
        Core.ResetLabel();
        btnLang.image.sprite = Resources.Load<Sprite>("Sprites/btn_lang_" + lang);
        btnPlay.GetComponentInChildren<Text>().text = Core.GetLabel("BTN_PLAY_LABEL");
        btnExit.GetComponentInChildren<Text>().text = Core.GetLabel("BTN_EXIT_LABEL");

    }

	public void ShowLeaderboard() {
		playGamesScript.ShowLeaderboard();
	}

}
