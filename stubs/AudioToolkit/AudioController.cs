// Stand-in for the audio toolkit's AudioController. The speaker is a device, so each sound and music
// it plays is printed; category volumes are kept on the live controller and returned as set.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static AudioController live;

    private readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
    private string music;

    private void Awake()
    {
        live = this;
    }

    private static AudioController Live()
    {
        if (live == null)
        {
            Debug.LogWarning("No AudioController in the scene");
        }
        return live;
    }

    public static void Play(string audioID)
    {
        Console.WriteLine("sound: " + audioID + VolumeNote("sfx"));
    }

    /// <summary>
    /// The music keeps playing when the same music is asked for again.
    /// </summary>
    public static void PlayMusic(string audioID)
    {
        AudioController controller = Live();
        if (controller != null && controller.music != audioID)
        {
            controller.music = audioID;
            Console.WriteLine("music: " + audioID + VolumeNote("music"));
        }
    }

    public static float GetCategoryVolume(string name)
    {
        AudioController controller = Live();
        return controller != null && controller.volumes.TryGetValue(name, out float volume) ? volume : 1f;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioController controller = Live();
        if (controller != null)
        {
            controller.volumes[name] = volume;
        }
    }

    private static string VolumeNote(string category)
    {
        float volume = GetCategoryVolume(category);
        return volume == 1f ? string.Empty : " (volume " + volume + ")";
    }
}
