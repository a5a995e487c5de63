/*
 * Intro video control whose isPlay flag is polled by VideoPanel. On mobile, Play shows the
 * platform's full-screen movie for the current language and then clears the flag. On other
 * platforms the flag stays set until Stop.
 */
using UnityEngine;
//------------------------------------------------------------------------
public class UIVideo : UIControl
{
    //########################################################################
    //  PUBLIC PROPERTIES
    AudioSource audioSource;

    public AudioClip audioClipRU;

    public AudioClip audioClipEN;

    bool isPlay = false;
    //########################################################################
    //  PUBLIC METHODS

    public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show, attenuate);
    }

    public void Play()
    {
        isPlay = true;
        PlayMobile();
    }
	
    void PlayMobile()
    {
        if (Main.isMobile)
        {
            if (Main.instance.language == Main.Lang.RU)
            {
                Handheld.PlayFullScreenMovie("mobile_intro_rus.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
            }
            if (Main.instance.language == Main.Lang.EN)
            {
                Handheld.PlayFullScreenMovie("mobile_intro_eng.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
            }
            // Cleared right after the movie call on mobile, so the panel treats the video as
            // finished on its next update.
            isPlay = false;
        }
    }
    
    public bool IsPlay()
    {
        return isPlay;
    }
    public void Stop()
    {
        this.isPlay = false;
    }
}
