/*
 * Gathers one AudioSource per sound type into a static array indexed by the E_SoundType value, so
 * static calls can play, stop or re-pitch sounds from anywhere. The mute setting is kept in
 * PlayerPrefs as the text of a bool and applied to every registered source on Start.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    [SerializeField] private AudioSource baseAudio = null;
    [SerializeField] private E_SoundType soundType;
    /// <summary>
    /// Eight slots, so an E_SoundType value of 8 or more falls outside the array.
    /// </summary>
    private static AudioSource[] audioSources = new AudioSource[8];
    private static bool isMute = false;

    public static bool IsMute { get { return isMute; } set { isMute = value; } }

    private void Awake()
    {
        // A second component with the same type replaces the first in its slot.
        audioSources[(int)soundType] = baseAudio;
    }

    private void Start()
    {
        if (PlayerPrefs.HasKey("IsMute"))
        {
            isMute = bool.Parse(PlayerPrefs.GetString("IsMute"));
        }

        Mute(isMute);
    }

    public static void Mute(bool _isMute)
    {
        for (int i = 0; i < audioSources.Length; i++)
        {
            if (audioSources[i] != null)
            {
                audioSources[i].mute = _isMute;
            }
        }
        PlayerPrefs.SetString("IsMute", isMute.ToString());
        PlayerPrefs.Save();
    }

    public static void PlaySound(E_SoundType _e_SoundType)
    {
        // Muted sources are skipped, so nothing is started while sound is off.
        if (audioSources[(int)_e_SoundType].mute)
        {
            return;
        }

        audioSources[(int)_e_SoundType].Play();
    }

    public static void StopSound(E_SoundType _e_SoundType)
    {
        if (audioSources[(int)_e_SoundType].mute)
        {
            return;
        }

        audioSources[(int)_e_SoundType].Stop();
    }

    public static void SetSoundPitch(E_SoundType _e_SoundType, float _pitch)
    {
        audioSources[(int)_e_SoundType].pitch = _pitch;
    }

    public static void Haptic()
    {
        // Vibration follows the same mute flag as sound.
        if(IsMute)
        {
            return;
        }

        Handheld.Vibrate();
    }

    public void PlaySound()
    {
        baseAudio.Play();
    }
}
