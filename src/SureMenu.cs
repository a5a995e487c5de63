/*
 * Works as a yes/no confirmation menu. Tapping No hides it at once and shows the sibling MAIN
 * control without fading. Tapping Yes fades it out and fades in the sibling controlMenu.
 */
using UnityEngine;

public class SureMenu : UIControl
{

    public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show,attenuate);
    }

    /// <summary>
    /// Called by Tap action.
    /// </summary>
    /// <param name="reciever">Ui object (MonoBehaviour)</param>
    /// <param name="path">Path.</param>
    /// <param name="pointerPosition">Pointer position.</param>
    public override bool OnTapHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        // Taps on children with other names change nothing, and true is still returned.
        switch (reciever.name)
        {
            case "No":
                Show(false, false);
                GetControl("../MAIN").Show(true, false);
                break;
            case "Yes":
                Show(false, true);
                GetControl("../controlMenu").Show(true, true);
                break;
        }
        return true;
    }
}
