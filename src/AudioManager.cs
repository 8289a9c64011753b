/*
 * Plays the menu music and the button click sound, and owns the volume settings for both. The
 * music volume is limited to a serialized ceiling, and the effects volume is written straight to
 * the click source. It subscribes to button presses when the object wakes and unsubscribes when it
 * is destroyed, through the overridable Init and Reset pair that subclasses extend.
 */
using RibotFramework;
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour, IEventHandler<OnButtonPressed>
{
    [SerializeField] private AudioSource music;
    [SerializeField] private AudioSource buttonSound;

    [SerializeField, Range(0.1f, 1f)]
    private float maxVolume = 1;
    private float _volume;
    public float Volume
    {
        get => _volume;
        // Stores the volume the source actually took rather than the argument. With maxVolume 0.8,
        // setting 0.5 gives 0.4, and that 0.4 is what Volume then returns.
        set
        {
            music.volume = value * maxVolume;
            _volume = music.volume;
        }
    }

    protected float _effectsVolume;
    public virtual float EffectsVolume
    {
        get => _effectsVolume;
        set
        {
            buttonSound.volume = value;
            _effectsVolume = buttonSound.volume;
        }
    }

    private void Awake()
    {
        Init();
    }

    protected virtual void Init()
    {
        // Caps whatever volume the scene set on the source at the ceiling before it is first
        // reported.
        music.volume = Math.Min(music.volume, maxVolume);
        _volume = music.volume;
        this.Subscribe<OnButtonPressed>();
    }
    protected virtual void Reset()
    {
        this.Unsubscribe<OnButtonPressed>();
    }

    void OnDestroy()
    {
        // Drops the event subscription so a destroyed manager no longer receives button presses.
        Reset();
    }

    #region Events Management
    void IEventHandler<OnButtonPressed>.Handle(OnButtonPressed @event)
    {
        buttonSound.Play();
    }
    #endregion
}
