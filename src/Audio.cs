/*
 * Resolves a sound id to a clip and plays it on this object's AudioSource, which is created if
 * missing. Clips from the current scene's scenario are checked first, then the clips array. Set
 * stops any current sound, applies the settings volume and returns the clip length in seconds, or
 * 0 when nothing matches.
 */
using Assets.Project.Scripts.Base.Scene;
using UnityEngine;

/// <summary>
/// resolves audio clips by sound id and plays them
/// </summary>
public class Audio : MonoBehaviour, AudioInterface
{
    public AudioClip[] clips;              //for both menu music and scenario sounds
    public void Initialize()
    {
    }

    #region AudioInterface
    /// <summary>
    /// A scenario clip wins over a local clip with the same id; among local clips the first whose
    /// name hash equals the id is returned.
    /// </summary>
    public AudioClip FindClip(int soundId)
    {
        if(Main.scene != null)
        {
            AudioClip scenarioClip = Main.scene.FindScenarioClip(soundId);
            if(null != scenarioClip)
            {
                return scenarioClip;
            }
        }
        for (int i = 0; i < clips.Length; i++)
        {
            if (soundId == clips[i].name.GetHashCode())
            {
                return clips[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Remove runs first, so the previous sound stops even when the new id matches no clip.
    /// </summary>
    public float Set(int soundId)
    {
        Remove();

        AudioClip a = FindClip(soundId);
        
        if (!a)
        {
            return 0.0f;
        }
        AudioSource aSource = this.GetComponent<AudioSource>();
        if (null == aSource)
        {
            aSource = this.gameObject.AddComponent<AudioSource>();
        }

        //apply volume
        ApplyVolume();
        aSource.clip = a;
        aSource.Play();

        return a.length;
    }

    public void Remove()
    {
        AudioSource aSource = this.GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.Stop();
        }	
    }

	public void ApplyVolume()
	{
        AudioSource aSource = this.GetComponent<AudioSource>();
        if (null == aSource)
        {
            aSource = this.gameObject.AddComponent<AudioSource>();
        }

		aSource.volume = Main.instance.SettingsGetVolume();
	}
	
    #endregion
}
