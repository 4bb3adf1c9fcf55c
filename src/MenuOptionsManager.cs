/*
 * In-game options panel. Start wires the buttons and the restart slider once, and OnEnable
 * refreshes the sprites, the slider and the tutorial label each time the panel is shown. The
 * sound, music and tutorial switches flip a stored 0/1 value; sound and music also pass it to
 * SoundManager when one exists. Save-and-exit, restart and close are handed to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuOptionsManager : MonoBehaviour
{
    public Button btnClose, btnSound, btnMusic, btnTutorial, btnBackToMenu;
    public Slider sliderRestart;
    public Text txtSlideToRestart;

    public void Start () {

        btnClose.onClick.AddListener (Close);
        btnTutorial.onClick.AddListener(SwitchTutorial);
        btnBackToMenu.onClick.AddListener(BackToMenu);
        btnBackToMenu.transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("SAVE_AND_EXIT");
        // The listener ignores the value passed in; RestartTheGame reads the slider itself and
        // acts only when it reaches 1.
        sliderRestart.onValueChanged.AddListener((float v) => {
            RestartTheGame();
        });
        txtSlideToRestart.text = Core.GetLabel("SLIDE_TO_RESTART");
        btnSound.onClick.AddListener(SwitchSound);
        btnMusic.onClick.AddListener(SwitchMusic);

    }

    public void OnEnable() {

        int sound = Stats.GetInt(Settings.PREF_SOUND, 1);
		btnSound.image.sprite = Resources.Load<Sprite>("Sprites/btn_sound" + sound);
		int music = Stats.GetInt(Settings.PREF_MUSIC, 1);
		btnMusic.image.sprite = Resources.Load<Sprite>("Sprites/btn_music" + music);
        // Each time the panel opens, the slider is pulled back near its start so an earlier slide
        // does not stay at the restart end; 0.03 is below 1, so it never triggers a restart.
        sliderRestart.value = 0.03f;
        if (Core.isTutorialOn == 1) {
            btnTutorial.transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("DISABLE_TUTORIAL");
        }
        else {
            btnTutorial.transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("ENABLE_TUTORIAL");
        } 
    }

    public void SwitchSound() {

		int index = Stats.GetInt(Settings.PREF_SOUND, 1);

		if (index == 1)
			index = 0;
		else
			index = 1;

		btnSound.image.sprite = Resources.Load<Sprite> ("Sprites/btn_sound" + index);
		Stats.Set(Settings.PREF_SOUND, index);

		if (SoundManager.instance == null)
			return;

		// SoundManager's soundOn receives the same 0/1 value that was just stored.
		SoundManager.instance.soundOn = index;
	}

	public void SwitchMusic() {

		int index = Stats.GetInt(Settings.PREF_MUSIC, 1);

		if (index == 1)
			index = 0;
		else
			index = 1;

		btnMusic.image.sprite = Resources.Load<Sprite> ("Sprites/btn_music" + index);
		Stats.Set(Settings.PREF_MUSIC, index);

        if (SoundManager.instance == null)
            return;

        // Switching off pauses the ambient track before musicOn is updated; switching on only sets
        // musicOn.
        if (index == 0)
            SoundManager.instance.PauseAmbient();

        SoundManager.instance.musicOn = index;
	}

    public void SwitchTutorial() {
        if (Core.isTutorialOn == 0) {
            Core.isTutorialOn = 1;
            btnTutorial.transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("DISABLE_TUTORIAL");

        }
        else {
            Core.isTutorialOn = 0;
            btnTutorial.transform.Find("Text").GetComponent<Text>().text = Core.GetLabel("ENABLE_TUTORIAL");
        }

        // The new 0/1 value is stored under "TUTORIAL_ENABLED".
        Stats.Set("TUTORIAL_ENABLED", Core.isTutorialOn);
    }

    void RestartTheGame() {
        // The comparison is exact, so only a slide all the way to 1 restarts the game.
        if (sliderRestart.value == 1) {
            GameManager.instance.ResetAndExit();
        }
    }

    public void BackToMenu() {
        GameManager.instance.SaveAndExit();
    }

    public void Close() {
        GameManager.instance.HideMenu(0);
    }
}
