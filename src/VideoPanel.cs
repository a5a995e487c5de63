/*
 * Panel that hosts the intro video under RUS/Video. Showing the panel starts playback, and any tap
 * reveals the Skip control. Tapping Skip, or the video no longer playing, calls the sibling fader
 * with the loading label and the tag faderNewGame. When a faderNewGame event arrives, OnUIEvent
 * stops the video, hides the panel at once and starts a new game.
 */
using UnityEngine;
//------------------------------------------------------------------------
public class VideoPanel : UIControl
{
    private UIVideo video;

    public override void Show(bool show, bool attenuate = true)
    {
        // Looked up on each Show. SceneObjectUpdate reads this field, so Show must run before
        // updates reach it.
        this.video = this.GetControl<UIVideo>("RUS/Video");
        this.video.Show(show, attenuate);
        if (show)
            video.Play();
        base.Show(show, attenuate);
    }

    public override bool OnRightMouseDownHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        // Reports right clicks as handled.
        return true;
    }

    public override bool OnTapBeginHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        this.GetControl("Skip").Show(true);
        // Only a tap on Skip starts the fader; every tap is reported as handled.
        switch (reciever.name)
        {
            case "Skip":
                {
                    GetControl("../fader").GetComponent<UIFader>().Set("loading".GetHashCode(), "faderNewGame");
                    }
                    return true;
        }
        return true;
    }

    public override bool OnUIEvent(string eventName)
    {
        switch (eventName)
        {
            case "faderNewGame":
                {
                    video.Stop();
                    Show(false, false);
                    Main.instance.NewGame();
                }
                return true;
        }
        return false;
    }

    public override void SceneObjectUpdate()
    {

        // Runs on each update. While the video is not playing, the fader's Set is called again
        // every time. The base update is not called here, so the panel's own fade is not stepped.
        if (!video.IsPlay())
        {
            GetControl("../fader").GetComponent<UIFader>().Set("loading".GetHashCode(), "faderNewGame");
        }
    }

}
//------------------------------------------------------------------------
