/*
 * Settings panel that turns its two volume sliders and its back button into plain callbacks for
 * whichever menu owns it. Slider values are forwarded unchanged to setMusicVolume and
 * setEffectsVolume, and the back button raises backToMenu. Each callback is skipped when nothing
 * has subscribed, so the panel itself changes neither audio nor visibility.
 */
using RibotFramework;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelSettings : MonoBehaviour
{
    /// <summary>
    /// Public delegate fields; the owning menus add handlers with += and remove them with -=.
    /// </summary>
    public Action<float> setMusicVolume;
    public Action<float> setEffectsVolume;
    public Action backToMenu;
    [SerializeField] private Slider volume;
    [SerializeField] private Slider effectsVolume;
    [SerializeField] private Button btnSettingsBack;

    private void Start()
    {
        volume.onValueChanged.AddListener(SetMusicVolume);
        effectsVolume.onValueChanged.AddListener(SetEffectsVolume);
        btnSettingsBack.onClick.AddListener(OnBackToMenuPressed);
    }
    private void OnDestroy()
    {
        volume.onValueChanged.RemoveListener(SetMusicVolume);
        effectsVolume.onValueChanged.RemoveListener(SetEffectsVolume);
        btnSettingsBack.onClick.RemoveListener(OnBackToMenuPressed);
    }

    private void SetMusicVolume(float value)
    {
        setMusicVolume?.Invoke(value);
    }
    private void SetEffectsVolume(float value)
    {
        setEffectsVolume?.Invoke(value);
    }
    private void OnBackToMenuPressed()
    {
        // The subscribed menu's back handler publishes the button press.
        backToMenu?.Invoke();
    }
}
