/*
 * Toggles the music, sound and vibration settings in Data, saves them, and rewrites the three
 * ON/OFF labels, also on every enable.
 */
using UnityEngine;

public class OptionDialog : MonoBehaviour {

    public tk2dTextMesh musicText;
    public tk2dTextMesh soundText;
    public tk2dTextMesh vibrateText;

    void OnEnable()
    {
        UpdateText();
    }

    public void SwitchMusic()
    {
        // Music switches between 0 and 0.5, sound between 0 and 1. Any positive value shows ON, so
        // a stored 0.3 shows ON and the next switch sets 0.
        Data.VolumeMusic = Data.VolumeMusic > 0 ? 0f : 0.5f;
        SaveOption();
    }

    public void SwitchSound()
    {
        Data.VolumeSound = Data.VolumeSound > 0 ? 0f : 1f;
        SaveOption();
    }

    public void SwitchVibrate()
    {
        Data.VibrateEnabled = !Data.VibrateEnabled;
        SaveOption();
    }

    void SaveOption()
    {
        Data.SaveOption();
        UpdateText();
    }

    void UpdateText()
    {
        musicText.text = Data.VolumeMusic > 0 ? "ON" : "OFF";
        soundText.text = Data.VolumeSound > 0 ? "ON" : "OFF";
        vibrateText.text = Data.VibrateEnabled ? "ON" : "OFF";
    }
}
