/*
 * Lets the player mute or unmute sound effects and music, and keeps each choice in PlayerPrefs so
 * that Awake can apply it again. Muting sets a category's volume to a small mute level rather than
 * zero. The toggles and the labels work out the current state by comparing the category volume
 * with that mute level. Each change is saved right away.
 */
using UnityEngine;

public class MuteSoundMusic : MonoBehaviour {
	
	/// <summary>
	/// Labels are optional; each is updated only when assigned.
	/// </summary>
	public UILabel muteSoundLabel;
	public UILabel muteMusicLabel;
    public float normalSoundLevel = 1f;
    public float normalMusicLevel = 0.8f;
    public float muteSoundLevel = 0.01f;
    public float muteMusicLevel = 0.01f;
	// Use this for initialization
	void Awake () {
	
        // A missing key leaves that category's volume as it is; a stored 0 means on and any other
        // value means off.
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
        // Exact float comparison works because muting sets the category to this same field value;
        // with the defaults, a muted sfx at 0.01 matches and is restored to 1.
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
        // Saving after each change keeps the preference even if the app closes before any later
        // save.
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
