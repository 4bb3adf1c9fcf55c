/*
 * Checks the main menu, the loading screen, the options and language handling. This covers
 * quitting, saved language and sound settings, music and effects playback, the leaderboard report
 * and label lookup. Cases drive the GamePlayer through clicks, key presses and slider moves, then
 * read PlayerPrefs, UI sprites and text, AudioSource state and the shared log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    private const string Options = "GameManager/OptionsMenu/";

    [Fact]
    public void ExitButtonQuits()
    {
        // Engine.QuitRequested records the quit request so the test can read it.
        Run("click MenuManager/btnExit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void EscapeOnMenuQuits()
    {
        Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    /// <summary>
    /// With MESSAGE_INDEX 0 the saved prefs are replaced, giving English with sound and music on;
    /// with 3 they are kept, giving Turkish with both off.
    /// </summary>
    [Theory]
    [InlineData(0, "Play", "Exit", 1)]
    [InlineData(3, "Oyna", "Çıkış", 0)]
    public void MenuOpensInSavedLanguageOrClearsPrefsOnFirstStart(int messageIndex, string play, string exit, int on)
    {
        PlayerPrefs.SetInt("MESSAGE_INDEX", messageIndex);
        PlayerPrefs.SetString("LANGUAGE", "TUR");
        PlayerPrefs.SetInt("PREF_SOUND", 0);
        PlayerPrefs.SetInt("PREF_MUSIC", 0);
        // The prefs are saved before a new GamePlayer is built, because its menu reads them when
        // it starts.
        PlayerPrefs.Save();
        Core.ResetLabel();
        // Clearing the log means the sign-in line can only come from the new player.
        log.GetStringBuilder().Clear();
        new GamePlayer(log);
        Assert.Equal(play, Text("MenuManager/btnPlay/Text"));
        Assert.Equal(exit, Text("MenuManager/btnExit/Text"));
        Assert.Equal("Sprites/btn_sound" + on, Sprite("MenuManager/btnSound"));
        Assert.Equal("Sprites/btn_music" + on, Sprite("MenuManager/btnMusic"));
        Assert.Equal(on, PlayerPrefs.GetInt("PREF_SOUND"));
        Assert.Equal(on, PlayerPrefs.GetInt("PREF_MUSIC"));
        Assert.Contains("Play Games sign-in: Success", log.ToString());
    }

    [Fact]
    public void PlayOpensLoadingThenGameAndEscapeOnLoadingReturnsToMenu()
    {
        Run("click MenuManager/btnPlay");
        Assert.Equal("Connecting to the NovaMine base...", Text("LoadingManager/txtLoading"));
        Assert.Equal("Start", Text("LoadingManager/btnStart/Text"));
        // Escape on the loading screen goes back to the menu without quitting.
        Run("key Escape");
        Assert.True(Active("MenuManager/btnPlay"));
        Assert.False(Engine.QuitRequested);
        Run("click MenuManager/btnPlay", "click LoadingManager/btnStart");
        Assert.True(Active("GameManager/btnSlots0"));
        Assert.Contains("Game started!", log.ToString());
    }

    [Fact]
    public void SoundOffInMenuSilencesEffectsAndOptionsTurnItOn()
    {
        Run("click MenuManager/btnSound");
        Assert.Equal("Sprites/btn_sound0", Sprite("MenuManager/btnSound"));
        Assert.Equal(0, PlayerPrefs.GetInt("PREF_SOUND"));
        StartGame();
        Run("click GameManager/btnMenuPause");
        // With sound off, pausing plays no effect; after sound is turned on, closing the options
        // does play one.
        Assert.False(Get<AudioSource>("SoundManager/audioFX2").isPlaying);
        Assert.Equal("Sprites/btn_sound0", Sprite(Options + "btnSound"));
        Run("click " + Options + "btnSound");
        Assert.Equal("Sprites/btn_sound1", Sprite(Options + "btnSound"));
        Assert.Equal(1, PlayerPrefs.GetInt("PREF_SOUND"));
        Run("click " + Options + "btnClose");
        Assert.True(Get<AudioSource>("SoundManager/audioFX2").isPlaying);
    }

    [Fact]
    public void MusicOffInMenuPausesAmbientAndOptionsSwitchIt()
    {
        Assert.True(AmbientPlaying());
        Run("click MenuManager/btnMusic", "wait 1");
        Assert.Equal("Sprites/btn_music0", Sprite("MenuManager/btnMusic"));
        Assert.Equal(0, PlayerPrefs.GetInt("PREF_MUSIC"));
        Assert.False(AmbientPlaying());
        StartGame();
        Run("click GameManager/btnMenuPause");
        Assert.False(AmbientPlaying());
        Assert.Equal("Sprites/btn_music0", Sprite(Options + "btnMusic"));
        Run("click " + Options + "btnMusic");
        Assert.Equal("Sprites/btn_music1", Sprite(Options + "btnMusic"));
        Assert.Equal(1, PlayerPrefs.GetInt("PREF_MUSIC"));
        Assert.True(AmbientPlaying());
        // Clicking again turns music off, which is saved and stops every ambient source.
        Run("click " + Options + "btnMusic", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("PREF_MUSIC"));
        Assert.False(AmbientPlaying());
    }

    [Fact]
    public void LanguageCyclesEngPrtTurEngInMenuAndGame()
    {
        // Each click moves ENG → PRT → TUR → ENG, saving LANGUAGE and relabelling the menu.
        Run("click MenuManager/btnLang");
        Assert.Equal("Sprites/btn_lang_PRT", Sprite("MenuManager/btnLang"));
        Assert.Equal("Jogar", Text("MenuManager/btnPlay/Text"));
        Assert.Equal("Sair", Text("MenuManager/btnExit/Text"));
        Run("click MenuManager/btnLang");
        Assert.Equal("Sprites/btn_lang_TUR", Sprite("MenuManager/btnLang"));
        Assert.Equal("TUR", PlayerPrefs.GetString("LANGUAGE"));
        Assert.Equal("Oyna", Text("MenuManager/btnPlay/Text"));
        Run("click MenuManager/btnPlay");
        Assert.Equal("NovaMine üssüne bağlanılıyor...", Text("LoadingManager/txtLoading"));
        Run("click LoadingManager/btnStart");
        Assert.StartsWith("NovaMine üssüne hoş geldiniz", Text("GameManager/MessageBox/txtDesc"));
        Run("click GameManager/btnMenuPause");
        // The pause menu labels follow the chosen language too.
        Assert.Equal("Kaydet ve Çık", Text(Options + "btnBackToMenu/Text"));
        Run("click " + Options + "btnBackToMenu", "click MenuManager/btnLang");
        Assert.Equal("Sprites/btn_lang_ENG", Sprite("MenuManager/btnLang"));
        Assert.Equal("ENG", PlayerPrefs.GetString("LANGUAGE"));
        Assert.Equal("Play", Text("MenuManager/btnPlay/Text"));
    }

    [Fact]
    public void LeaderboardShowsCompanyValueReportedFromCorporateTab()
    {
        // The leaderboard id comes from GPGSIds; both the menu button and the corporate tab log
        // lines that name it.
        string board = "Leaderboard " + GPGSIds.leaderboard_highest_score + ": ";
        Run("click MenuManager/btnLeaderboard");
        Assert.Contains(board, log.ToString());
        StartGame();
        // above any score another test reported to the shared board
        Core.credit = 1.5e9f;
        Run("click GameManager/btnSlots0", "click GameManager/CommandMenu/btnCorporate");
        // NovaMine's row is found by its title, because its rank depends on its credit.
        string item = Enumerable.Range(0, 5).Select(i => "GameManager/CommandMenu/pnlCorporate/items" + i).Single(p => Text(p + "/TxtTitle") == "NovaMine");
        Assert.Equal(1500000000.ToString("N"), Text(item + "/TxtAmount"));
        Run("click GameManager/CommandMenu/pnlCorporate/btnLeaderboard");
        // The reported best score is the company value shown in NovaMine's row.
        Assert.Contains(board + "best score 1500000000", log.ToString());
    }

    [Fact]
    public void OptionsSwitchTutorialSaveAndExitAndSlideToRestart()
    {
        StartGame();
        Run("click GameManager/btnMenuPause");
        Assert.Equal("Turn tutorial off", Text(Options + "btnTutorial/Text"));
        Run("click " + Options + "btnTutorial");
        Assert.Equal("Turn tutorial on", Text(Options + "btnTutorial/Text"));
        Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL_ENABLED"));
        Run("click " + Options + "btnClose");
        Assert.False(Active("GameManager/OptionsMenu"));
        Run("click GameManager/btnMenuPause", "click " + Options + "btnBackToMenu");
        Assert.True(Active("MenuManager/btnPlay"));
        Run("click MenuManager/btnPlay", "click LoadingManager/btnStart", "click GameManager/btnMenuPause");
        Assert.Equal("Turn tutorial on", Text(Options + "btnTutorial/Text"));
        // At 0.5 the slider does nothing; only at 1 does it restart, and the restart turns the
        // tutorial back on.
        Run("slide " + Options + "sliderRestart 0.5");
        Assert.True(Active("GameManager/OptionsMenu"));
        Run("slide " + Options + "sliderRestart 1");
        Assert.True(Active("MenuManager/btnPlay"));
        StartGame();
        Run("click GameManager/btnMenuPause");
        Assert.Equal("Turn tutorial off", Text(Options + "btnTutorial/Text"));
    }

    [Fact]
    public void GetLabelFillsParameterAndFollowsLanguageAfterReset()
    {
        Assert.Equal("The batteries ran empty! They were refilled for 12000 credits.", Core.GetLabel("E1", "12000"));
        Assert.Contains("XXX", Core.GetLabel("W7"));
        // An unknown label gives an empty string.
        Assert.Equal("", Core.GetLabel("NO_SUCH_LABEL"));
        Stats.Set("LANGUAGE", "PRT");
        Core.ResetLabel();
        // Setting LANGUAGE and calling ResetLabel reloads the labels in Portuguese, with the 7
        // filled in.
        Assert.Equal("Os comerciantes trouxeram 7 trabalhadores para os seus habitats.", Core.GetLabel("W7", "7"));
    }

    private string Sprite(string path)
    {
        return Get<Image>(path).sprite.name;
    }

    private bool AmbientPlaying()
    {
        // True when any of the three ambient sources or the background source is playing.
        return new[] { "audioAmbient0", "audioAmbient1", "audioAmbient2", "audioBackground" }.Any(a => Get<AudioSource>("SoundManager/" + a).isPlaying);
    }
}
