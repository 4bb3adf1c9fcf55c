/*
 * Plays music and sound effects from a single shared instance. Awake registers that instance and
 * starts the music if it is enabled, Update keeps an ambient playlist cycling, and each Play
 * method fires its source only while sound is on.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// The first instance to wake becomes the shared one, and later copies destroy their own game
	/// object.
	/// </summary>
	public static SoundManager instance = null;
	public int soundOn = 1;
	public int musicOn = 1;

	public int currentClipIndex = 0;
	public AudioSource[] audioAmbient;
	public AudioSource audioBackground;
    public AudioSource audioNegative;
	public AudioSource audioFX;
    public AudioSource audioFX2;
    public AudioSource audioLog;
	public AudioSource audioMetal;

	public AudioSource audioAlarm;
    public AudioSource audioAchievement;

	public float lowPitchRange = .95f;
	public float highPitchRange = 1.05f;


	void Awake ()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);

		// Reading through Stats writes the default 1 into PlayerPrefs when the key is missing.
		soundOn = Stats.GetInt (Settings.PREF_SOUND, 1);
		musicOn = Stats.GetInt (Settings.PREF_MUSIC, 1);

		Debug.Log("SoundManager" + musicOn);

		if(musicOn == 1)
		{
			audioAmbient[currentClipIndex].volume = 1;
			audioAmbient[currentClipIndex].Play();
		
			audioBackground.volume = 1;
			audioBackground.Play();
		}
	}

	void Update()
	{
		PlayAmbient ();
	}

	public void PlayAmbient()
	{
        if (musicOn == 0)
            return;

        // The playlist advances only once the current clip has finished. With three clips,
        // finishing index 2 makes the index 3, which wraps back to 0.
        if (audioAmbient[currentClipIndex].isPlaying)
            return;

        currentClipIndex++;

        if (currentClipIndex == audioAmbient.Length)
            currentClipIndex = 0;

        audioAmbient[currentClipIndex].volume = 1;
        audioAmbient[currentClipIndex].Play();
	}

	public void PauseAmbient()
	{
        // Clearing musicOn also stops PlayAmbient from restarting the playlist; the stored
        // preference is not changed here.
        musicOn = 0;
        audioAmbient[currentClipIndex].Stop();
        audioBackground.Stop();
	}

    public void PlayNegative()
    {
        if (soundOn == 0)
            return;

        audioNegative.volume = 0.8f;
        audioNegative.Play();
    }

	public void PlayFX()
	{
        if (soundOn == 0)
            return;
        
        audioFX.volume = 0.6f;
		audioFX.Play ();
	}

    public void PlayFX2()
    {
        if (soundOn == 0)
            return;

        audioFX2.volume = 0.1f;
        audioFX2.Play();
    }


    public void PlayLog()
	{
        if (soundOn == 0)
            return;
        
        audioLog.volume = 0.7f;
		audioLog.Play ();
	}

	public void PlayAlarm()
	{
        if (soundOn == 0)
            return;
		
		audioAlarm.volume = 0.35f;
		audioAlarm.Play ();
	}

	public void PlayMetal()
	{
        if (soundOn == 0)
            return;
        
        audioMetal.volume = 0.8f;
		// Random.Range with int arguments excludes 10, so rn is 0 to 9, and the clip plays only
		// for 6 to 9, about 40% of calls.
		int rn = Random.Range(0, 10);
		if(rn > 5)
			audioMetal.Play ();
	}

    public void PlayAchievement()
    {
        if (soundOn == 0)
            return;

        audioAchievement.volume = 1;
        audioAchievement.Play();
    }
}
