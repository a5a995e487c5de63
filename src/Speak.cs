/*
 * Plays the voice track for a text id, loaded from Resources by a path from the strings table, and
 * records its start time and duration. Update, skipped while paused, clears the speaking state
 * once the source is silent and that duration has passed. Initialize must run first to cache the
 * AudioSource, or Set falls back to a subtitle-based estimate.
 */
using UnityEngine;
using Assets.Project.Scripts.Base.Scene;

/// <summary>
/// Provides a definition of a Speak that plays voice tracks
/// </summary>
public class Speak : MonoBehaviour, SpeakInterface
{
    #region Variables
    /// <summary>
    /// Seconds per unit of subtitle length; a length of 50 gives 0.08 × 50 = 4 seconds.
    /// </summary>
    private const float subtitlesLengthModifier = 0.08f;
    /// <summary>
    /// Shorter subtitles count as 10, so the estimate is at least 0.8 seconds.
    /// </summary>
    private const int subtitlesMinLength = 10;
		
    private float timeStarted;
    private float duration;
    
    private AudioSource audioSource;
    private bool isSpeaking;
    #endregion

    #region SpeakInterface implementation

    public void Initialize()
    {
        this.audioSource = this.gameObject.GetComponent<AudioSource>();
    }
    // Stop speaking once the voice track and its duration have ended
    void Update()
    {
        if (Main.instance.Paused()) return;

        // Both conditions must hold, so a track ending early still waits out the estimated
        // duration.
        if (this.isSpeaking && (!this.audioSource || !this.audioSource.isPlaying) && Main.instance.TimeSinceAppStart () >= this.timeStarted + this.duration)
        {
            Remove();
        }
    }

    public void Remove()
    {
        this.isSpeaking = false;
        
        if (this.audioSource)
        {
            this.audioSource.Stop();
            this.audioSource.clip = null;
        }

        // Runs after the clip reference is cleared, so a track that is no longer referenced can be
        // released.
        Resources.UnloadUnusedAssets();
    }

    public float Set(int objectId, int textId)
    {
        Remove();
        this.isSpeaking = true;
        if (!this.audioSource)
        {
            Debug.LogWarning("Speak: no audioSource component attached");
            // This path returns 0 even though it still sets a duration for Update.
            this.duration = subtitlesLengthModifier * Mathf.Max(Main.subtitles.Length(), subtitlesMinLength);
            this.timeStarted = Main.instance.TimeSinceAppStart ();
            return 0.0f;
        }

        //load voice track

        string TrackPath = Main.strings.StringIDToSoundFilePath(textId);
        this.audioSource.clip = Resources.Load(TrackPath) as AudioClip;
        // A clip that loads but has near-zero length is treated like a missing one.
        if (null == this.audioSource.clip || this.audioSource.clip.length < Mathf.Epsilon)
        {
            Debug.LogWarning("ScenarioAudio: audio not loaded");
            this.duration = subtitlesLengthModifier * Mathf.Max(Main.subtitles.Length(), subtitlesMinLength);
            this.timeStarted = Main.instance.TimeSinceAppStart ();
            return this.duration;
        }

        //apply volume
        ApplyVolume();

        //play voice track
        this.audioSource.Play();

        this.duration = this.audioSource.clip.length;
        this.timeStarted = Main.instance.TimeSinceAppStart ();
        return this.duration;
    }

    public void ApplyVolume()
    {
        this.audioSource.volume = Main.instance.SettingsGetVolume();
    }
    
    /// <summary>
    /// True only while the source is playing and its position is short of the clip's end.
    /// </summary>
    public bool IsPlaying()
    {
        return this.audioSource.isPlaying && this.audioSource.time < this.audioSource.clip.length;
    }
    #endregion
}
