/*
 * Turns pointer input on this object into UI events. Start makes sure the object has an
 * EventTrigger and adds entries for pointer down, pointer up and drag. Each entry posts tapBegin,
 * tapEnd or drag to Main.ui. The event data from the trigger is ignored, and the position comes
 * from Main.ui.GetCursorPosition instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIEventHandler : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        var eventTrigger = gameObject.GetComponent<EventTrigger>();

        if ( null == eventTrigger)
        {
            eventTrigger = gameObject.AddComponent<EventTrigger>();
        }

        if ( null != eventTrigger)
        {
            var eventDown = new EventTrigger.TriggerEvent();
            eventDown.AddListener((eventData) => PointerDownEventHandler());

            var entryDown = new EventTrigger.Entry { callback = eventDown, eventID = EventTriggerType.PointerDown };
            // Entries are appended, so any triggers already set up on an existing EventTrigger
            // stay in place.
            eventTrigger.triggers.Add(entryDown);

            var eventUp = new EventTrigger.TriggerEvent();
            eventUp.AddListener((eventData) => PointerUpEventHandler());

            var entryUp = new EventTrigger.Entry { callback = eventUp, eventID = EventTriggerType.PointerUp };
            eventTrigger.triggers.Add(entryUp);

            var eventDrag = new EventTrigger.TriggerEvent();
            eventDrag.AddListener((eventData) => DragEventHandler());

            var entryDrag = new EventTrigger.Entry { callback = eventDrag, eventID = EventTriggerType.Drag };
            eventTrigger.triggers.Add(entryDrag);
        }
    }

    // Update is called once per frame
    void Update () {
        if (Main.instance.Paused())
        {
            return;
        }
    }

    public void PointerDownEventHandler()
    {
        Main.ui.PostEvent(UIEvents.tapBegin, Main.ui.GetCursorPosition());
    }

    public void PointerUpEventHandler()
    {
        Main.ui.PostEvent(UIEvents.tapEnd, Main.ui.GetCursorPosition());
    }

    public void DragEventHandler()
    {
        Main.ui.PostEvent(UIEvents.drag, Main.ui.GetCursorPosition());
    }

    /// <summary>
    /// Start registers no trigger for this handler, so tapAbort is posted only when other code
    /// calls it.
    /// </summary>
    public void AbortDragEventHandler()
    {
        Main.ui.PostEvent(UIEvents.tapAbort, Main.ui.GetCursorPosition());
    }
}
