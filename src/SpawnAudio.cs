/*
 * Makes sure an audio controller object exists, then applies and changes the saved mute settings
 * for sound effects and music in the same way as MuteSoundMusic. Start creates a copy of the
 * audioController prefab only when no object tagged AudioController is found. Mute state is kept
 * in PlayerPrefs under MUTE_SOUND and MUTE_MUSIC, with 1 for muted and 0 for on. A muted category
 * is set to its small mute level instead of zero.
 */
using UnityEngine;

public class SpawnAudio : MonoBehaviour {

	public GameObject audioController;

	public UILabel muteSoundLabel;
	public UILabel muteMusicLabel;
    public float normalSoundLevel = 1f;
    public float normalMusicLevel = 0.8f;
    public float muteSoundLevel = 0.01f;
    public float muteMusicLevel = 0.01f;
	// Use this for initialization
	void Start () {
	
		// The prefab is created before the saved volumes are applied below, so those volume calls
		// run after it exists; ResetGame destroys the tagged object, and the next Start here
		// creates it again.
		if (GameObject.FindGameObjectWithTag("AudioController") == null)
		{
			Instantiate(audioController);
		}

        if (PlayerPrefs.HasKey("MUTE_MUSIC"))
        {
            if (PlayerPrefs.GetInt("MUTE_MUSIC") == 0)
            {
                TurnMusicOn();
            }
            else
            {
                TurnMusicOff();
            }
        }
        if (PlayerPrefs.HasKey("MUTE_SOUND"))
        {
            if (PlayerPrefs.GetInt("MUTE_SOUND") == 0)
            {
                TurnSoundOn();
            }
            else
            {
                TurnSoundOff();
            }
        }
        SetSoundLabel();
        SetMusicLabel();
	}
	
	public void ToggleSound()
	{
        // The current state is read from the category volume itself: a value equal to the mute
        // level means muted, so this turns sound on.
        if (AudioController.GetCategoryVolume("sfx") == muteSoundLevel)
        {
            TurnSoundOn();
        }
        else
        {
            TurnSoundOff();   
        }
        
        SetSoundLabel();
	}
	
	public void ToggleMusic()
	{
        if (AudioController.GetCategoryVolume("music") == muteMusicLevel)
        {
            TurnMusicOn();
        }
        else
        {
            TurnMusicOff();
        }
        
        SetMusicLabel();
	}
	
    private void TurnSoundOff()
    {
        AudioController.SetCategoryVolume("sfx", muteSoundLevel);
        PlayerPrefs.SetInt("MUTE_SOUND", 1);
        PlayerPrefs.Save();
    }
    
    private void TurnSoundOn()
    {
        AudioController.SetCategoryVolume("sfx", normalSoundLevel);
        PlayerPrefs.SetInt("MUTE_SOUND", 0);
        PlayerPrefs.Save();
    }
    
    private void TurnMusicOff()
    {
        AudioController.SetCategoryVolume("music", muteMusicLevel);
        PlayerPrefs.SetInt("MUTE_MUSIC", 1);
        PlayerPrefs.Save();
    }
    
    private void TurnMusicOn()
    {
        AudioController.SetCategoryVolume("music", normalMusicLevel);
        PlayerPrefs.SetInt("MUTE_MUSIC", 0);
        PlayerPrefs.Save();
    }
    
    private void SetSoundLabel()
    {
        if (muteSoundLabel != null)
        {
            if (AudioController.GetCategoryVolume("sfx") == muteSoundLevel)
            {
                muteSoundLabel.text = "Sound: Off";
            }
            else
            {
                muteSoundLabel.text = "Sound: On";
            }
        }
    }
    
    private void SetMusicLabel()
    {
        if (muteMusicLabel != null)
        {
            if (AudioController.GetCategoryVolume("music") == muteMusicLevel)
            {
                muteMusicLabel.text = "Music: Off";
            }
            else
            {
                muteMusicLabel.text = "Music: On";
            }
        }
    }
	
}
