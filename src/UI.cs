/*
 * Turns raw Unity input into UI events, routes them to the visible control under the pointer, and
 * runs the point-and-click action modes for the scene. Update polls input in ListenToEvents, lets
 * every active child control update, then picks this frame's cursor; OnGUI draws the focused
 * object's label and, on desktop, the sprite cursor. Pointer events go through PostEvent, which
 * links the visible controls into a hit-test list through their next field, finds the hit control
 * and bubbles handlers up its parents via CallEvent until one returns true. Clicks that reach this
 * root control act on the scene: focusing and highlighting objects, running scenarios for the
 * current action, or walking. SetAction and ValidateAction keep the current action, the interface
 * type and the held inventory item in step with the cursor name. Initialize must run before input
 * is handled, since it prepares all child controls and caches the dialog.
 */
using Assets.Project.Scripts.Base.Scenario;
using Assets.Project.Scripts.Base.Scene;
[System.Serializable]
public class UI : UIControl, UIInterface
{
    /// <summary>
    /// Seconds between two tapBegin events below which the second is a double click; the flag is
    /// only passed on to the scenario's SkipCommand.
    /// </summary>
    private const float dblClickTime = 0.4f;
    [UnityEngine.SerializeField]
    public UI.Cursor2[] cursors;

    /// <summary>
    /// Cursor chosen for the current frame by UpdateCursor; null means nothing is drawn and
    /// ShowCursor returns false.
    /// </summary>
    private UI.Cursor2 cursor;

    private bool showCursor;

    /// <summary>
    /// Screen-space offset added to the mouse position on desktop, so joystick axes and
    /// SetCursorPosition can move the drawn cursor without moving the hardware pointer.
    /// </summary>
    private UnityEngine.Vector2 joystickOffset;
    /// <summary>
    /// Frame in which joystickOffset was last advanced; UpdateCursor runs from both Update and
    /// OnGUI, and this stops the offset moving twice in one frame. Starting at -1 lets the first
    /// frame move it.
    /// </summary>
    private int joystickFrame = -1;

    /// <summary>
    /// Last seen state of the left button; only a change of state posts an event.
    /// </summary>
    private bool mouse0IsDown = false;

    private bool mouse1IsDown = false;

    /// <summary>
    /// Cursor position seen on the previous poll; x = -1 lies off screen, so the first poll differs
    /// and posts one move or drag.
    /// </summary>
    private UnityEngine.Vector3 cursorPosition = new UnityEngine.Vector3(-1,0,0);

    /// <summary>
    /// This and the following key flags hold the last seen state of their input axes, so
    /// ListenToKey reports only the moment a key goes down.
    /// </summary>
    private bool submitKey = false;

    private bool starKey = false;

    private bool caseKey = false;

    private bool settingsKey = false;

    private bool backKey = false;

    private bool scrollLeftKey = false;

    private bool scrollRightKey = false;

    /// <summary>
    /// Control currently under the pointer on desktop, used to send mouseLeave to the old control
    /// and mouseEnter to the new one.
    /// </summary>
    private UIControl mouseEnterControl;

    /// <summary>
    /// Control that received the last tapBegin; it captures the matching tapEnd and any drag or
    /// move until it is released.
    /// </summary>
    private UIControl focusedControlToTap;

    /// <summary>
    /// Time of the previous tapBegin, taken from Main.instance.TimeSinceAppStart.
    /// </summary>
    private float clickTime;

    [UnityEngine.SerializeField]
    private UnityEngine.Font font;

    private Dialog dialog;

    /// <summary>
    /// Name of the scene object under the cursor; while it is non-null OnGUI draws its label and
    /// the cursor animates.
    /// </summary>
    private string focusedObjectName;

    /// <summary>
    /// While true, a mouseLeave on this root control keeps the current focus.
    /// </summary>
    private bool lockFocusedObject;

    /// <summary>
    /// Inventory item held in give mode; every call of ValidateAction() clears it.
    /// </summary>
    private string selectedInventoryObjectName;

    private UnityEngine.Vector3 selectedObjectCursorPosition;

    private bool inventoryMode;

    private Action currentAction = Action.toWalk;

    private UIInterfaceType interfaceType;

    /// <summary>
    /// Restored on a scene object's sprite when it loses focus; highlightMaterial replaces it while
    /// the object is focused.
    /// </summary>
    public UnityEngine.Material defaultMaterial;

    public UnityEngine.Material highlightMaterial;

    public UnityEngine.Texture2D shapeTexture;

    /// <summary>
    /// Passed to every TraceScene call as its second argument.
    /// </summary>
    public bool extendedCollision;

    /// <summary>
    /// Start button sprites used on mobile in kiddy mode whenever the cursor is not "Chip".
    /// </summary>
    public UnityEngine.Sprite[] caseSprites;

    /// <summary>
    /// Reset on each tapBegin and set when the press begins on, or is dragged over, a scene object;
    /// on mobile in kiddy mode it stops the release on empty ground from walking there.
    /// </summary>
    private bool someSceneObjectsFocusedOnDrag;

    public UI()
    {
        showCursor = true;
        joystickOffset = new UnityEngine.Vector2(0f, 0f);
    }
    /// <returns>Show cursor or not.</returns>
    public bool ShowCursor()
    {
        // Refreshes the cursor first, so the answer matches this frame's cursor choice.
        UpdateCursor();
        return (null != cursor);
    }

    public void SetShowCursor(bool show)
    {
        showCursor = show;
    }

    /// <summary>
    /// Linear search by exact name; returns the first match, or null when none matches.
    /// </summary>
    public UI.Cursor2 FindCursor(string name)
    {
        for (int i = 0; i < cursors.Length; ++i)
        {
            if (cursors[i].name == name) return cursors[i];
        }
        return null;
    }

    /// <summary>
    /// Matches against each name's GetHashCode, so id must come from GetHashCode of the same
    /// string; names with equal hashes resolve to the first one in the array.
    /// </summary>
    public UI.Cursor2 FindCursor(int id)
    {
        for (int i = 0; i < cursors.Length; ++i)
        {
            if (cursors[i].name.GetHashCode() == id) return cursors[i];
        }
        return null;
    }

    /// <summary>
    /// Walks the active children depth first, and a visible control with a cursor name replaces the
    /// result. A child's subtree is visited before the child itself and siblings in order, so the
    /// last match wins; for example a parent naming a cursor overrides its own children. A name
    /// missing from cursors sets the result to null.
    /// </summary>
    private void GetCursor(UnityEngine.Transform transform, ref UI.Cursor2 cursor)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UnityEngine.GameObject child = transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                GetCursor(child.transform, ref cursor);
                UIControl control = child.GetComponent<UIControl>();
                if ((null != control) && control.Visible && (!string.IsNullOrEmpty(control.cursorName)))
                {
                    cursor = FindCursor(control.cursorName);
                }
            }
        }
    }

    /// <summary>
    /// Called every frame from Update and again from ShowCursor in OnGUI. On desktop it moves the
    /// joystick offset once a frame, picks the cursor for this frame and, when the cursor changes,
    /// refreshes the start button sprites.
    /// </summary>
    private void UpdateCursor()
    {
        // The joystick offset moves once per frame and only on desktop.
        if (!Main.isMobile && joystickFrame != UnityEngine.Time.frameCount)
        {
            joystickFrame = UnityEngine.Time.frameCount;
            float horizontalAxis = UnityEngine.Input.GetAxis("Horizontal");
            float verticalAxis = UnityEngine.Input.GetAxis("Vertical");
            // Dead zone: readings below 0.01 in either axis are dropped, so resting stick noise
            // does not drift the cursor.
            if (UnityEngine.Mathf.Abs(horizontalAxis) < 0.01f)
            {
                horizontalAxis = 0f;
            }
            if (UnityEngine.Mathf.Abs(verticalAxis) < 0.01f)
            {
                verticalAxis = 0f;
            }
            // Moves at up to 150 pixels per second; full deflection over a 0.02 s frame adds 3 px.
            joystickOffset.x += horizontalAxis * UnityEngine.Time.deltaTime * 150f;
            joystickOffset.y += verticalAxis * UnityEngine.Time.deltaTime * 150f;
            // Clamps the resulting cursor, not the offset, to the screen and stores it back
            // relative to the mouse. With mouse x 100 and offset -150 the cursor would be at -50;
            // clamped to 0, the offset becomes -100.
            joystickOffset.x = Utils.Clamp((UnityEngine.Input.mousePosition.x + joystickOffset.x), 0, UnityEngine.Screen.width) - UnityEngine.Input.mousePosition.x;
            joystickOffset.y = Utils.Clamp((UnityEngine.Input.mousePosition.y + joystickOffset.y), 0, UnityEngine.Screen.height) - UnityEngine.Input.mousePosition.y;
        }

        // The previous choice is kept so that work below happens only when the cursor changes.
        UI.Cursor2 oldCursor = cursor;
        cursor = null;
        // On desktop a false showCursor leaves the cursor null; mobile ignores that flag.
        if (showCursor || Main.isMobile)
        {
            // The base cursor comes from this control's cursorName; child controls can override it
            // only when the base one exists.
            cursor = FindCursor(cursorName);
            if (cursor != null)
            {
                GetCursor(transform, ref cursor);
            }
        }
        if (oldCursor != cursor)
        {
            // The hardware cursor is hidden on every change, since the sprite cursor is drawn in
            // OnGUI instead.
            UnityEngine.Cursor.visible = false;

            if (!Main.isMobile)
            {
                if (cursor == null)
                {
                    // When the cursor disappears on desktop, hovering is reset to no control,
                    // which sends mouseLeave to the control that was under it.
                    ProcessMouseMove(null, new UnityEngine.Vector2(0, 0));
                }
            }
            // The start button copies the sprites of the new cursor.
            SetupStartButton();
        }
    }

    public virtual void SetCustomCursor(string spriteName)
    {
        // One item name is replaced by another before its sprites are looked up.
        if ("iREVOLVZAR" == spriteName) spriteName = "iPRICELL";

        UI.Cursor2 customCursor = FindCursor("Custom");
        Case caseControl = this.GetControl<Case>("Case");
        // AssignSprites fills the Custom cursor's sprites (passed by ref) from the case's item
        // sprites for spriteName; switching cursorName to "Custom" makes the next UpdateCursor
        // pick it.
        Utils.AssignSprites(caseControl.GetItemSprites(), ref customCursor.sprites, spriteName, 0, 0);
        cursorName = "Custom";
        SetupStartButton();
    }

    /// <summary>
    /// Desktop adds the joystick offset to the mouse position; mobile returns the raw pointer
    /// position.
    /// </summary>
    public UnityEngine.Vector3 GetCursorPosition()
    {
        if (!Main.isMobile)
        {
            return new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x + joystickOffset.x, UnityEngine.Input.mousePosition.y + joystickOffset.y, UnityEngine.Input.mousePosition.z);
        }
        else
        {
            return UnityEngine.Input.mousePosition;
        }
    }

    /// <summary>
    /// On desktop stores the target minus the mouse position, so GetCursorPosition returns the
    /// target until the mouse or joystick moves; on mobile it does nothing.
    /// </summary>
    public void SetCursorPosition(UnityEngine.Vector3 xyInScreenSpace)
    {
        if (!Main.isMobile)
        {
            joystickOffset.x = xyInScreenSpace.x - UnityEngine.Input.mousePosition.x;
            joystickOffset.y = xyInScreenSpace.y - UnityEngine.Input.mousePosition.y;
        }
    }

    /// <summary>
    /// The animated frame is floor(time × frameRate) mod the frame count: at 2.3 s, 8 fps and 4
    /// sprites that is 18 mod 4 = frame 2. Without animation frame 0 is drawn. The sprite pivot is
    /// subtracted so the pivot sits on the cursor point, and y is flipped because GUI coordinates
    /// grow downward.
    /// </summary>
    private void DrawCursor(bool animate)
    {
        if (cursor != null)
        {
            if (cursor.sprites.Length > 0)
            {
                UnityEngine.Sprite sprite = cursor.sprites[0];
                if (animate)
                {
                    sprite = cursor.sprites[(int)(Main.instance.TimeSinceAppStart() * cursor.frameRate) % cursor.sprites.Length];
                }
                UnityEngine.Vector3 xyInScreenSpace = GetCursorPosition();
                UnityEngine.Rect position = new UnityEngine.Rect(
                    xyInScreenSpace.x - sprite.pivot.x + cursor.xOffset,
                    UnityEngine.Screen.height - xyInScreenSpace.y - sprite.pivot.y + cursor.yOffset,
                    sprite.rect.width,
                    sprite.rect.height);
                UnityEngine.Rect spriteUV = Utils.GetSpriteUV(sprite);
                UnityEngine.GUI.DrawTextureWithTexCoords(position, sprite.texture, spriteUV);
            }
        }
    }
    /// <returns>True if the key has just been pressed.</returns>
    private bool ListenToKey(string label, ref bool value)
    {
        bool keyState = !(0.0f == UnityEngine.Input.GetAxis(label));
        if (value != keyState)
        {
            value = keyState;
            return value;
        }
        return false;
    }

    private void ListenToEvents()
    {
        // While paused nothing is polled and the stored states stay as they were, so a change made
        // during the pause is reported on the first unpaused frame.
        if (Main.instance.Paused())
        {
            return;
        }

        // The left button posts both its press and its release as separate events.
        bool mouse0IsDownNow = UnityEngine.Input.GetAxis("Mouse0") > 0.0f;
        if (mouse0IsDown != mouse0IsDownNow)
        {
            mouse0IsDown = mouse0IsDownNow;
            if (mouse0IsDown)
            {
                PointerDownEventHandler(0);
            }
            else
            {
                PointerUpEventHandler(0);
            }
        }
        // The right button is acted on only when pressed, and sends down and up together in one
        // frame.
        if (ListenToKey("Mouse1", ref mouse1IsDown))
        {
            PointerDownEventHandler(1);
            PointerUpEventHandler(1);
        }
        if (Main.instance.StatesCanPlayGame())
        {

            // The action stick counts only when its squared length exceeds 0.5, that is a length
            // above about 0.71; it is then normalized so dot products below are cosines.
            UnityEngine.Vector2 directionOfAction = new UnityEngine.Vector2(UnityEngine.Input.GetAxis("HorizontalAction"), UnityEngine.Input.GetAxis("VerticalAction"));
            if (directionOfAction.sqrMagnitude > 0.5f)
            {
                directionOfAction.Normalize();
                // Kiddy mode snaps the cursor to the circle item whose direction from the centre
                // best matches the stick. Each child of the circle must have a first child
                // carrying a UIControl.
                if (interfaceType == UIInterfaceType.kiddy)
                {
                    if (this.Circle().Visible)
                    {
                        // Starting at -1, the lowest possible cosine, lets the first item always
                        // be taken.
                        float angle = -1.0f;
                        UnityEngine.Vector2 circleCenter = this.Circle().FindCenter();
                        UnityEngine.Vector2 position = circleCenter;
                        for (int i = 0; i < this.Circle().transform.childCount; ++i)
                        {
                            UnityEngine.Vector2 itemPos = this.Circle().transform.GetChild(i).transform.GetChild(0).GetComponent<UIControl>().FindCenter();
                            UnityEngine.Vector2 dirToItem = (itemPos - circleCenter).normalized;
                            if (Utils.DotProduct2(directionOfAction, dirToItem) > angle)
                            {
                                angle = Utils.DotProduct2(directionOfAction, dirToItem);
                                position = itemPos;
                            }
                        }
                        // A cosine of at least 0.5 means the item is within 60 degrees of the
                        // stick; otherwise the cursor goes back to the circle centre.
                        if (angle >= 0.5)
                        {
                            SetCursorPosition(UnityEngine.Camera.main.WorldToScreenPoint(position));
                        }
                        else
                        {
                            SetCursorPosition(UnityEngine.Camera.main.WorldToScreenPoint(circleCenter));
                        }
                    }
                }
                else
                {
                    // Old-school mode compares the stick with the direction from star/case to each
                    // of five star buttons in local coordinates and picks the largest dot product;
                    // a tie keeps the button tested earlier. The chosen action is set again on
                    // every frame the stick is held.
                    UnityEngine.Vector2 directionToTheAction = (UnityEngine.Vector2)(GetControl("star/watch").transform.localPosition - GetControl("star/case").transform.localPosition).normalized;
                    Action action = Action.toWatch;
                    float angle = Utils.DotProduct2(directionOfAction, directionToTheAction);
                    directionToTheAction = (UnityEngine.Vector2)(GetControl("star/move").transform.localPosition - GetControl("star/case").transform.localPosition).normalized;
                    if (Utils.DotProduct2(directionOfAction, directionToTheAction) > angle)
                    {
                        angle = Utils.DotProduct2(directionOfAction, directionToTheAction);
                        action = Action.toWalk;
                    }
                    directionToTheAction = (UnityEngine.Vector2)(GetControl("star/use").transform.localPosition - GetControl("star/case").transform.localPosition).normalized;
                    if (Utils.DotProduct2(directionOfAction, directionToTheAction) > angle)
                    {
                        angle = Utils.DotProduct2(directionOfAction, directionToTheAction);
                        action = Action.toUse;
                    }
                    directionToTheAction = (UnityEngine.Vector2)(GetControl("star/take").transform.localPosition - GetControl("star/case").transform.localPosition).normalized;
                    if (Utils.DotProduct2(directionOfAction, directionToTheAction) > angle)
                    {
                        angle = Utils.DotProduct2(directionOfAction, directionToTheAction);
                        action = Action.toTake;
                    }
                    directionToTheAction = (UnityEngine.Vector2)(GetControl("star/speak").transform.localPosition - GetControl("star/case").transform.localPosition).normalized;
                    if (Utils.DotProduct2(directionOfAction, directionToTheAction) > angle)
                    {
                        angle = Utils.DotProduct2(directionOfAction, directionToTheAction);
                        action = Action.toSpeak;
                    }
                    Main.ui.SetAction(action);
                }
            }
        }
        // Submit acts as a full click at the cursor position.
        if (ListenToKey("Submit", ref submitKey))
        {
            PointerDownEventHandler(0);
            PointerUpEventHandler(0);
        }
        if (ListenToKey("Star", ref starKey) && Main.instance.StatesCanPlayGame())
        {
            // The world point converts to Vector2 here, dropping z.
            ToggleStar(UnityEngine.Camera.main.ScreenToWorldPoint(GetCursorPosition()));
        }
        // The case key is ignored while the settings menu is open.
        if (ListenToKey("Case", ref caseKey) && Main.instance.StatesCanPlayGame() && !GetControl("settingsMenu").Visible)
        {
            if (!Main.ui.Case().Visible)
            {
                Main.instance.StoreScreenshotAndShowControl(Main.ui.Case());
            }
            else
            {
                Main.ui.Case().Show(false, true);
            }
        }
        if (ListenToKey("Settings", ref settingsKey) && Main.instance.StatesCanPlayGame())
        {
            if (!GetControl("settingsMenu").Visible)
            {
                Main.instance.StoreScreenshotAndShowControl(GetControl("settingsMenu"));
            }
            else
            {
                GetControl("settingsMenu").Show(false, false);
            }
        }
        if (ListenToKey("Back", ref backKey) && Main.instance.StatesCanPlayGame())
        {
            // Back closes the last modal control found in the tree, if any.
            UIControl modalControl = null;
            GetTopLevelModalControl(transform, ref modalControl);
            if (null != modalControl)
            {
                modalControl.Show(false, true);
            }
        }
        if (ListenToKey("ScrollLeft", ref scrollLeftKey) && Main.instance.StatesCanPlayGame() && Main.ui.Case().Visible)
        {
            Main.ui.Case().ScrollLeft();
        }
        if (ListenToKey("ScrollRight", ref scrollRightKey) && Main.instance.StatesCanPlayGame() && Main.ui.Case().Visible)
        {
            Main.ui.Case().ScrollRight();
        }

        // A position change posts mouseMove on desktop; on mobile it posts drag only while the
        // pointer is down.
        if ((Main.ui != null) && (Main.ui.GetCursorPosition() != cursorPosition))
        {
            cursorPosition = Main.ui.GetCursorPosition();

            if (!Main.isMobile)
            {
                Main.ui.PostEvent(UIEvents.mouseMove, Main.ui.GetCursorPosition());
            }
            else if (mouse0IsDown)
            {
                Main.ui.PostEvent(UIEvents.drag, Main.ui.GetCursorPosition());
            }
        }

    }

    private void PointerDownEventHandler(int mouseButton)
    {
        // On mobile every button press starts a tap.
        if (Main.isMobile)
        {
            Main.ui.PostEvent(UIEvents.tapBegin, Main.ui.GetCursorPosition());
            return;
        }

        if (mouseButton == 1)
        {
            Main.ui.PostEvent(UIEvents.rightMouseDown, Main.ui.GetCursorPosition());
        }
        else
        {
            Main.ui.PostEvent(UIEvents.tapBegin, Main.ui.GetCursorPosition());
        }
    }

    /// <summary>
    /// Every button and every platform posts tapEnd on release, so a desktop right click sends
    /// rightMouseDown and then tapEnd.
    /// </summary>
    private void PointerUpEventHandler(int mouseButton)
    {
        Main.ui.PostEvent(UIEvents.tapEnd, Main.ui.GetCursorPosition());
    }

    /// <summary>
    /// Builds a singly linked list through next by pushing each visible control before its
    /// children. Children end nearer the head than their parents and later siblings nearer than
    /// earlier ones: root with children A (holding A1) and B gives B, A1, A, root. Invisible
    /// controls and non-control objects are skipped together with everything under them.
    /// </summary>
    private void ExpandControlTree(UnityEngine.Transform transform, ref UIControl first)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UIControl control = transform.GetChild(i).gameObject.GetComponent<UIControl>();
            if (null == control) continue;
            if (!control.Visible) continue;
            control.next = first;
            first = control;
            ExpandControlTree(control.transform, ref first);
        }
    }

    /// <summary>
    /// Walks the list from its head, so topmost controls are tried first. The first modal control
    /// ends the walk even when the point is outside it, which keeps controls behind a modal from
    /// being hit. Returns null when nothing, not even the root, is hit.
    /// </summary>
    private UIControl TraceControl(UIControl control, UnityEngine.Vector2 pointInWorld)
    {
        for (; control; control = control.next)
        {
            if (control.modal)
            {
                return control;
            }
            if (control.Trace(pointInWorld))
            {
                return control;
            }
        }
        return null;
    }

    /// <summary>
    /// Bubbles the event from control up through its parents until a handler returns true. The
    /// first handler gets a null path, the next gets the hit control's name, and later ones get
    /// parent-prefixed paths: for btn inside menu inside ui, menu receives "btn" and ui receives
    /// "menu/btn".
    /// </summary>
    public void CallEvent(UIControl control, UIEvents eventType, UnityEngine.Vector2 pointerPosition, string eventName)
    {
        UIControl root = control;
        string path = null;

        for (; control; control = UIControl.GetParent(control))
        {
            bool recieved = false;
            switch (eventType)
            {
            case UIEvents.tapBegin:
                recieved = control.OnTapBeginHandler(root, path, pointerPosition);
                break;
            case UIEvents.tapEnd:
                recieved = control.OnTapEndHandler(root, path, pointerPosition);
                break;
            case UIEvents.tap:
                recieved = control.OnTapHandler(root, path, pointerPosition);
                break;
            case UIEvents.drag:
                recieved = control.OnDragHandler(root, path, pointerPosition);
                break;
            case UIEvents.rightMouseDown:
                recieved = control.OnRightMouseDownHandler(root, path, pointerPosition);
                break;
            case UIEvents.mouseEnter:
                recieved = control.OnMouseEnterHandler(root, path, pointerPosition);
                break;
            case UIEvents.mouseLeave:
                recieved = control.OnMouseLeaveHandler(root, path, pointerPosition);
                break;
            case UIEvents.mouseMove:
                recieved = control.OnMouseMoveHandler(root, path, pointerPosition);
                break;
            }
            if (recieved)
            {
                return;
            }
            if (path == null)
            {
                path = root.name;
            }
            else
            {
                path = control.name + "/" + path;
            }
        }
    }

    /// <summary>
    /// On desktop, a change of hovered control sends mouseLeave to the old control and then
    /// mouseEnter to the new one; every call then sends mouseMove to whatever is hovered.
    /// </summary>
    private void ProcessMouseMove(UIControl control, UnityEngine.Vector2 pointerPosition)
    {
        if (!Main.isMobile)
        {
            if (mouseEnterControl != control)
            {
                if (null != mouseEnterControl)
                {
                    CallEvent(mouseEnterControl, UIEvents.mouseLeave, pointerPosition, null);
                }
                mouseEnterControl = control;
                if (null != mouseEnterControl)
                {
                    CallEvent(mouseEnterControl, UIEvents.mouseEnter, pointerPosition, null);
                }
            }
            if (null != mouseEnterControl)
            {
                CallEvent(mouseEnterControl, UIEvents.mouseMove, pointerPosition, null);
            }
        }
    }

    public void PostEvent(UIEvents eventType, UnityEngine.Vector3 pointOnScreen)
    {
        // The list is rebuilt on every call, so visibility changes take effect on the next event.
        UnityEngine.Vector3 pointInWorld = UnityEngine.Camera.main.ScreenToWorldPoint(pointOnScreen);
        UnityEngine.Vector2 point = new UnityEngine.Vector2(pointInWorld.x, pointInWorld.y);

        UIControl first = this;
        ExpandControlTree(this.transform, ref first);

        UIControl control = TraceControl(first, point);

        switch (eventType)
        {
        case UIEvents.tapBegin:
            // A control still holding a press is released before a new press starts.
            if (null != focusedControlToTap)
            {
                CallEvent(focusedControlToTap, UIEvents.tapEnd, point, null);
            }
            focusedControlToTap = null;

            // Clicks at 10.0 s and 10.3 s are 0.3 s apart, below 0.4, so the second is a double
            // click. clickTime updates on every press, so in a run of quick clicks each one after
            // the first counts as double.
            bool isDblClick = false;
            if (Main.instance.TimeSinceAppStart() - clickTime < dblClickTime)
            {
                isDblClick = true;
            }
            clickTime = Main.instance.TimeSinceAppStart();
            // While a scenario plays, a press only skips the current command: nothing is captured
            // or focused.
            if ((Main.scene != null) && Main.scene.IsPlayScenario())
            {
                Main.scenario.SkipCommand(isDblClick);
                return;
            }

            focusedControlToTap = control;
            if (null != focusedControlToTap)
            {
                CallEvent(focusedControlToTap, UIEvents.tapBegin, point, null);
                // Desktop fires tap on press; mobile waits for tapEnd and fires tap only if the
                // release is still over the same control.
                if (!Main.isMobile)
                {
                    CallEvent(focusedControlToTap, UIEvents.tap, point, null);
                }
            }
            if (!Main.isMobile)
            {
                ProcessMouseMove(focusedControlToTap, point);
            }
            return;
        case UIEvents.tapEnd:
            // A release with no captured control, such as after a press that skipped a scenario
            // command, does nothing.
            if (null != focusedControlToTap)
            {
                CallEvent(focusedControlToTap, UIEvents.tapEnd, point, null);
                if (Main.isMobile)
                {
                    if (focusedControlToTap == TraceControl(first, point))
                    {
                        CallEvent(focusedControlToTap, UIEvents.tap, point, null);
                    }
                }
                else
                {
                    ProcessMouseMove(control, point);
                }
                focusedControlToTap = null;
            }
            return;
        // Drag, rightMouseDown and mouseMove are handled here; other event types reach no handler,
        // and all of them are ignored while a scenario plays.
        default:
            if ((Main.scene != null) && Main.scene.IsPlayScenario())
            {
                return;
            }
            
            // A control holding a press takes the event ahead of the one under the pointer.
            UIControl camptureControl = focusedControlToTap;
            if (null == camptureControl) camptureControl = control;
            if (null != camptureControl)
            {
                switch (eventType)
                {
                case UIEvents.drag:
                    // Drag goes only to the captured control; a drag with nothing captured is
                    // dropped.
                    if (focusedControlToTap == camptureControl)
                    {
                        CallEvent(camptureControl, eventType, point, null);
                    }
                    break;
                case UIEvents.rightMouseDown:
                    CallEvent(camptureControl, eventType, point, null);
                    break;
                case UIEvents.mouseMove:
                    // On desktop, moving with the button held becomes a drag for the captured
                    // control.
                    if (null != focusedControlToTap)
                    {
                        CallEvent(focusedControlToTap, UIEvents.drag, point, null);
                    }
                    else
                    {
                        CallEvent(camptureControl, eventType, point, null);
                    }
                    break;

                }
            }
            // Hover tracking runs only while nothing is held, and traces again because the
            // handlers may have changed what is visible.
            if (!Main.isMobile && (null == focusedControlToTap))
            {
                first = this;
                ExpandControlTree(this.transform, ref first);
                control = TraceControl(first, point);
                ProcessMouseMove(control, point);
            }
            return;
        }
    }

    /// <summary>
    /// The start button is hidden first and shown again only on mobile with a scene loaded. It sits
    /// 0.5 world units in from the top-right corner: extents (8.9, 5) give local position (8.4,
    /// 4.5).
    /// </summary>
    public void ApplyInterface()
    {
        interfaceType = Main.instance.SettingsGetInterface();

        StartButton().Show(false, false);
        if (null == Main.scene)
        {
            return;
        }
        switch (interfaceType)
        {
        case UIInterfaceType.oldschool:
            SetAction(Action.toWalk);
            if (Main.isMobile)
            {
                UnityEngine.Vector3 position = StartButton().transform.localPosition;
                position.x = GetWorldExtents().x - 0.5f;
                position.y = GetWorldExtents().y - 0.5f; 
                StartButton().transform.localPosition = position;
                StartButton().Show(true, false);
                SetAction(Action.toWalk);
                SetupStartButton();
            }
            break;
        case UIInterfaceType.kiddy:
            SetAction(Action.toWalk);
            if (Main.isMobile)
            {
                UnityEngine.Vector3 position = StartButton().transform.localPosition;
                position.x = GetWorldExtents().x - 0.5f;
                position.y = GetWorldExtents().y - 0.5f;
                StartButton().transform.localPosition = position;
                StartButton().Show(true, false);
                SetupStartButton();
            }
            break;
        }
    }

    /// <summary>
    /// All controls run SceneObjectInitialize before any runs SceneObjectSetup, children before
    /// parents, inactive ones included. OpenDialog relies on the dialog cached here.
    /// </summary>
    public void Initialize()
    {
        InitializeUI(transform);
        SetupUI(transform);
        Utils.UpdateText();
        SetAction(Action.toWalk);

        dialog = GetControl<Dialog>("dialog");
        ApplyInterface();
    }

    /// <summary>
    /// Updates only active objects, each child's subtree before the child itself.
    /// </summary>
    private void UIUpdate(UnityEngine.Transform transform)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UnityEngine.GameObject child = transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                UIUpdate(child.transform);
                UIControl control = child.GetComponent<UIControl>();
                if (null != control)
                {
                    control.SceneObjectUpdate();
                }
            }
        }
    }

    /// <summary>
    /// Offers the named event depth first, deepest controls first, among active objects only;
    /// returns true as soon as one OnUIEvent accepts it.
    /// </summary>
    private bool PostEvent(UnityEngine.Transform transform, string eventName)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UnityEngine.GameObject child = transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                if (PostEvent(child.transform, eventName))
                {
                    return true;
                }
                UIControl control = child.GetComponent<UIControl>();
                if ((null != control) && control.OnUIEvent(eventName))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void PostEvent(string eventName)
    {
        PostEvent(transform, eventName);
    }

    /// <summary>
    /// Leaves the last modal control found in pre-order (parent before children) in
    /// topLevelControl. Only objects carrying a UIControl are searched below, so modals under plain
    /// objects are not found.
    /// </summary>
    private void GetTopLevelModalControl(UnityEngine.Transform transform, ref UIControl topLevelControl)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UnityEngine.GameObject child = transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                UIControl control = child.GetComponent<UIControl>();
                if (null != control)
                {
                    if (control.modal)
                    {
                        topLevelControl = control;
                    }
                    GetTopLevelModalControl(control.transform, ref topLevelControl);
                }
            }
        }
    }

    /// <summary>
    /// Input is read first, then the controls update, then the cursor is chosen from the updated
    /// state.
    /// </summary>
    public void Update()
    {
        ListenToEvents();
        UIUpdate(transform);
        UpdateCursor();
    }

    private void InitializeUI(UnityEngine.Transform transform)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UnityEngine.GameObject child = transform.GetChild(i).gameObject;
            InitializeUI(child.transform);
            UIControl control = child.GetComponent<UIControl>();
            if (null != control)
            {
                control.SceneObjectInitialize();
            }
        }
    }

    private void SetupUI(UnityEngine.Transform transform)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UnityEngine.GameObject child = transform.GetChild(i).gameObject;
            SetupUI(child.transform);
            UIControl control = child.GetComponent<UIControl>();
            if (null != control)
            {
                control.SceneObjectSetup();
            }
        }
    }

    private bool OrderUI(UnityEngine.Transform transform, ref int level)
    {
        bool modified = false;
        bool forceModify = true;
        for (int i = 0; i < transform.childCount; ++i)
        {
            UnityEngine.GameObject child = transform.GetChild(i).gameObject;

            UnityEngine.Vector3 position = child.transform.position;
            position.z = transform.position.z - 0.001f * level;
            child.transform.position = position;

            UnityEngine.Renderer renderer = child.GetComponent<UnityEngine.Renderer>();
            if (null != renderer)
            {
                if ((renderer.sortingLayerName != "ui") || (renderer.sortingOrder != (1 + level)))
                {
                    renderer.sortingLayerName = "ui";
                    renderer.sortingOrder = (1 + level);
                    modified |= forceModify;
                }
                ++level;
            }
            modified |= OrderUI(child.transform, ref level);
        }
        return modified;
    }

    public UnityEngine.Font GetFont()
    {
        return font;
    }

    /// <summary>
    /// The parent object must carry the camera. Returns half width and half height in world units:
    /// orthographic size 5 and aspect 16/9 give (8.89, 5).
    /// </summary>
    public UnityEngine.Vector2 GetWorldExtents()
    {
        UnityEngine.Camera camera = transform.parent.gameObject.GetComponent<UnityEngine.Camera>();
        float orthoSize = camera.orthographicSize * 2;

        float horizSize = orthoSize * camera.aspect;
        return new UnityEngine.Vector2(horizSize * 0.5f, orthoSize * 0.5f);
    }

    /// <summary>
    /// Does nothing without a cursor. On mobile in kiddy mode the button shows the case sprites
    /// unless the cursor is "Chip"; otherwise it mirrors the cursor's sprites.
    /// </summary>
    private void SetupStartButton()
    {
        UISpeedButton speedButton = this.GetControl<UISpeedButton>("StartButton");
        if ((null != speedButton) && (cursor != null))
        {
            if ((Main.isMobile) && (interfaceType == UIInterfaceType.kiddy) && ("Chip" != cursor.name))
            {
                speedButton.AssignSprites(caseSprites, null, 0, false);
                return;
            }

            speedButton.AssignSprites(cursor.sprites, null, 0, false);
        }
    }

    public Case Case()
    {
        return GetControl<Case>("Case");
    }

    public Star Star()
    {
        return GetControl<Star>("Star");
    }

    /// <summary>
    /// Picks the map control for the scene's current map part, or null for any other part; needs a
    /// loaded scene.
    /// </summary>
    public Map Map()
    {
        if (Main.scene.GetCurrentMap() == MapPart.oneMap)
        {
            return GetControl<Map>("Map1");
        }
        else if (Main.scene.GetCurrentMap() == MapPart.twoMap)
        {
            return GetControl<Map>("Map2");
        }
        return null;
    }

    public Circle Circle()
    {
        return GetControl<Circle>("Circle");
    }

    public UIControl StartButton()
    {
        return GetControl<UIControl>("StartButton");
    }

    /// <summary>
    /// Refreshes the case items only while the case is visible.
    /// </summary>
    public void UpdateCase()
    {
        Case caseControl = GetControl<Case>("Case");
        if ((null != caseControl) && caseControl.Visible)
        {
            caseControl.UpdateItems();
        }
    }

    public void ScrollCaseToEnd()
    {
        Case caseControl = GetControl<Case>("Case");
        if ((null != caseControl) && caseControl.Visible)
        {
            caseControl.ScrollItemsToEnd();
        }
    }

    /// <summary>
    /// textId is the key into Main.strings for the text shown.
    /// </summary>
    public void ShowInfo(int textId)
    {
        Info info = GetControl<Info>("Info");
        if (null != info)
        {
            info.SetText(Main.strings.GetString(textId));
            info.Show(true, true);
        }
    }

    /// <summary>
    /// Returns the animation's duration for the caller to wait on; a non-positive duration stops
    /// and hides the control and returns 0.
    /// </summary>
    public float ShowAnim(int id)
    {
        UIAnim animControl = GetControl<UIAnim>("Anim");
        if (null != animControl)
        {
            float duration = animControl.PlayAnim(id);
            if (duration > 0)
            {
                animControl.Show(true, true);
                return duration;
            }
            else
            {
                animControl.StopAnim();
                animControl.Show(false, true);
            }
        }
        return 0;
    }

    public void OpenDialog(System.Collections.Generic.List<int> lines)
    {
        UnityEngine.Debug.Log("UI:OpenDialog");
        dialog.BeginAddingLines();
        for (int i = 0; i < lines.Count; ++i)
        {
            dialog.AddLine(lines[i]);
        }
        dialog.Show(true, true);
    }

    /// <summary>
    /// toVich does not become the current action here: it opens or closes the case instead. The
    /// star hides with animation only when a different action is picked.
    /// </summary>
    public void UseStar(Action action)
    {
        bool animate = (action != Action.toVich);
        animate &= (currentAction != action);
        Star().ShowStar(false, animate);
        if (action != Action.toVich)
        {
            SetAction(action);
        }
        else
        {
            if (!Case().Visible)
            {
                Main.instance.StoreScreenshotAndShowControl(Case());
            }
            else
            {
                Case().Show(false, true);
            }
        }
    }

    public Action GetAction()
    {
        return currentAction;
    }

    /// <summary>
    /// Maps the current action to a cursor name for the interface type; in old-school mode an
    /// action with no case keeps the previous name. On mobile the cursor and start button refresh
    /// at once, while desktop picks up the change in the next Update.
    /// </summary>
    public void ValidateAction()
    {
        // проверка на случай если вася исчез из активных объектов и выбран для действия, тогда гг переходит в режим ходьбы
        if ((currentAction == Action.toVich) || (currentAction == Action.toGive))
        {
            if ("vasly" != Main.scene.GetActiveController())
            {
                currentAction = Action.toWalk;
            }
        }
        // Clearing the held item here means any caller that sets selectedInventoryObjectName must
        // do so after SetAction.
        selectedInventoryObjectName = null;

        if (interfaceType == UIInterfaceType.kiddy)
        {
            switch (currentAction)
            {
            case Action.toGive:
                cursorName = "Chip";
                break;
            case Action.toVich:
                cursorName = "Chip";
                break;
            default:
                cursorName = "Kursor";
                break;
            }
        }
        else
        {
            switch (currentAction)
            {
            case Action.toWatch:
                cursorName = "Eyes";
                break;
            case Action.toSpeak:
                cursorName = "Rot";
                break;
            case Action.toUse:
                cursorName = "Hand1";
                break;
            case Action.toTake:
                cursorName = "Hand2";
                break;
            case Action.toWalk:
                cursorName = "Run";
                break;
            case Action.toGive:
                cursorName = "Chip";
                break;
            case Action.toVich:
                cursorName = "Chip";
                break;
            }
        }
        if (Main.isMobile)
        {
            UpdateCursor();
            SetupStartButton();
        }
    }

    /// <summary>
    /// toVich tries to make "vasly" the active controller and falls back to the default one;
    /// ValidateAction then drops back to walking if "vasly" did not become active.
    /// </summary>
    public void SetAction(Action action)
    {
        currentAction = action;

        if (Main.scene != null)
        {
            if (action == Action.toVich)
            {
                if (!Main.scene.SetActiveController("vasly"))
                {
                    Main.scene.SetupActiveController();
                }
            }
            else
            {
                Main.scene.SetupActiveController();
            }
        }
        ValidateAction();
    }

    /// <summary>
    /// Returns null for a missing or empty name, otherwise the held item name.
    /// </summary>
    private string GetValidInventoryObjectName()
    {
        if ((selectedInventoryObjectName == null) || (string.Empty == selectedInventoryObjectName))
        {
            return null;
        }

        if ("vasly" == selectedInventoryObjectName)
        {
            return selectedInventoryObjectName;
        }

        return selectedInventoryObjectName;
    }

    /// <summary>
    /// objectId 0 checks that "vasly" still exists while toVich is selected; any other id that
    /// equals the hash of the held item's name ends give mode by returning to walking.
    /// </summary>
    public void ValidateAction(int objectId)
    {
        if (objectId == 0)
        {
            switch (currentAction)
            {
            case Action.toVich:
                // проверка на случай если вася исчез из активных объектов и выбран для действия, тогда гг переходит в режим ходьбы
                if (!Main.scene.FindController("vasly"))
                {
                    SetAction(Action.toWalk);
                }
                break;
            }
        }
        else
        {
            if ((GetValidInventoryObjectName() != null) && (objectId == GetValidInventoryObjectName().GetHashCode()))
            {
                SetAction(Action.toWalk);
            }
        }
    }

    /// <summary>
    /// Ignored in kiddy mode or for an unknown item; switching to toTake first makes the string
    /// overload turn the item into the held item for give mode.
    /// </summary>
    public void SelectItem(int itemId)
    {
        InventoryObject itemObject = Main.instance.InventoryFindType(itemId);
        if ((itemObject != null) && (interfaceType != UIInterfaceType.kiddy))
        {
            SetAction(Action.toTake);
            SelectItem(itemObject.name, new UnityEngine.Vector2(0, 0));
        }
    }

    public void SelectItem(string item, UnityEngine.Vector2 pointerPosition)
    {
        // Kiddy mode closes an open circle, or otherwise opens it for the item.
        if (interfaceType == UIInterfaceType.kiddy)
        {
            if (this.Circle().Visible)
            {
                this.Circle().Show(false, true);
            }
            else
            {
                this.Circle().UseCircle(item, pointerPosition);
            }
            return;
        }
    
        switch (currentAction)
        {
        case Action.toTake:
            // SetAction clears the held item, so the name is stored afterwards and the custom
            // cursor then shows its sprites.
            SetAction(Action.toGive);
            selectedInventoryObjectName = item;
            SetCustomCursor(item);
            break;
        case Action.toWatch:
            // Item descriptions use the hash of "INFO_" followed by the item name as their text
            // id.
            ShowInfo(("INFO_" + item).GetHashCode());
            break;
        default:
            if (Main.scene != null)
            {
                // The chosen item is the target and the held item, if any, is passed along with
                // it.
                Main.scene.ExecuteScenario(currentAction, item, GetValidInventoryObjectName());
            }
            break;
        }
    }

    /// <summary>
    /// Only desktop old-school mode has the star; opening it clears the focus and places it at the
    /// pointer.
    /// </summary>
    private void ToggleStar(UnityEngine.Vector2 pointerPosition)
    {
        if (!Main.isMobile && (interfaceType == UIInterfaceType.oldschool))
        {
            Star().ShowStar(!Star().Visible, false);
            if (Star().Visible)
            {
                SetFocusedObject(null, null);
                UnityEngine.Vector2 starOnThePointer = pointerPosition;
                Star().SetPosition(starOnThePointer, true, true);
            }
        }
    }

    public override bool OnRightMouseDownHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
    {
        // The root control consumes every right click so it does not bubble further.
        switch (interfaceType)
        {
        case UIInterfaceType.oldschool:
            ToggleStar(pointerPosition);
            break;
        case UIInterfaceType.kiddy:
            Main.instance.StoreScreenshotAndShowControl(Case());
            break;
        }
        return true;
    }

    public override bool OnMouseMoveHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
    {
        // Only moves whose hit control is this root update focus, so hovering child controls
        // leaves focus alone; during a scenario focus is cleared.
        if ((Main.scene != null) && (this == reciever))
        {
            if (Main.scene.IsPlayScenario())
            {
                SetFocusedObject(null, null);
            }
            else
            {
                UpdateFocusedObject();
            }
        }
        return true;
    }

    public override bool OnMouseLeaveHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
    {
        if ((this == reciever) && (!lockFocusedObject))
        {
            SetFocusedObject(null, null);
        }
        return true;
    }

    public override bool OnTapBeginHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
    {
        // The flag restarts with each press and is set if the press begins on a scene object.
        someSceneObjectsFocusedOnDrag = false;
        if ((Main.scene != null) && (null != Main.scene.TraceScene(pointerPosition, extendedCollision)))
        {
            someSceneObjectsFocusedOnDrag = true;
        }
        
        UpdateFocusedObject();
        return true;
    }

    public override bool OnDragHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
    {
        UpdateFocusedObject();
        if ((Main.scene != null) && (null != Main.scene.TraceScene(pointerPosition, extendedCollision)))
        {
            someSceneObjectsFocusedOnDrag = true;
        }
        return true;
    }

    public override bool OnTapEndHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
    {
        // Releasing a press clears the focus and restores the object's default material.
        SetFocusedObject(null, null);
        return true;
    }

    /// <summary>
    /// Kiddy mode handles its taps completely inside the switch; old-school mode returns early only
    /// for the star cases and then continues below.
    /// </summary>
    public override bool OnTapHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
    {
        SceneObject sceneObject = null;
        if (Main.scene != null)
        {
            sceneObject = Main.scene.TraceScene(pointerPosition, extendedCollision);
        }

        switch (interfaceType)
        {
        case UIInterfaceType.oldschool:
            // While the star is open, a tap only closes it.
            if (Star().Visible)
            {
                Star().ShowStar(false, false);
                return true;
            }
            if (Main.isMobile)
            {
                UISpeedButton speedButton = GetControl<UISpeedButton>("StartButton");
                if (reciever == speedButton)
                {
                    Star().SetPosition(new UnityEngine.Vector2(0, 0), false, true);
                    Star().ShowStar(true, false);
                    return true;
                }
            }
            break;
        case UIInterfaceType.kiddy:
            if (StartButton() == reciever)
            {
                Circle().Show(false, false);
                if (!Case().Visible)
                {
                    Main.instance.StoreScreenshotAndShowControl(Case());
                }
                else
                {
                    Case().Show(false, true);
                }
                return true;
            }
            
            if (Circle().Visible)
            {
                Circle().Show(false, true);
                return true;
            }
            
            // A tap on empty ground walks there, except on mobile after the press passed over a
            // scene object.
            if (null == sceneObject)
            {
                if (Main.isMobile)
                {
                    if (someSceneObjectsFocusedOnDrag)
                    {
                        return true;
                    }
                }
                if (Main.scene != null)
                {
                    Main.scene.MoveToPoint(pointerPosition);
                }
                return true;
            }
            
            // The object is focused only when the circle accepts it.
            if (Circle().UseCircle(sceneObject.name, pointerPosition))
            {
                SetFocusedObject(sceneObject.name, sceneObject);
            }
            return true;
        }
        
        if (Main.scene == null)
        {
            return true;
        }

        UpdateFocusedObject();
        string focusedName = null;
        if (null != sceneObject)
        {
            focusedName = sceneObject.name;
        }

        // The traced object counts only if it is also the object focused from the cursor position;
        // otherwise the scenario runs with no target.
        if (focusedObjectName != focusedName)
        {
            focusedName = null;
        }

        SetFocusedObject(null, null);

        // When no scenario handles the tap, walking moves to the point, toVich retries with
        // "vasly" as the held item and walks if that also fails, and other actions do nothing.
        if (!Main.scene.ExecuteScenario(currentAction, focusedName, GetValidInventoryObjectName()))
        {
            switch (currentAction)
            {
            case Action.toWalk:
                Main.scene.MoveToPoint(pointerPosition);
                break;
            case Action.toVich:
                if (!Main.scene.ExecuteScenario(currentAction, focusedName, "vasly"))
                {
                    Main.scene.MoveToPoint(pointerPosition);
                }
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Finds the object by the hash of its name and sets the material on its own SpriteRenderer or,
    /// failing that, on its "model" child. Nothing changes without a scene, for an unknown object,
    /// or for one that uses colliderHighlight.
    /// </summary>
    private void SetMaterial(string sceneObjectName, UnityEngine.Material material)
    {
        if (string.IsNullOrEmpty(focusedObjectName))
        {
            return;
        }

        if (Main.scene == null)
        {
            return;
        }
        
        SceneObject sceneObject = Main.scene.FindSceneObject(sceneObjectName.GetHashCode());
        
        if ((null == sceneObject) || sceneObject.colliderHighlight)
        {
            return;
        }
        
        UnityEngine.SpriteRenderer spriteRenderer = sceneObject.GetComponent<UnityEngine.SpriteRenderer>();
        if (null == spriteRenderer)
        {
            spriteRenderer = sceneObject.GetObject<UnityEngine.SpriteRenderer>("model");
        }
        if (null != spriteRenderer)
        {
            spriteRenderer.material = material;
        }
    }

    public void SetFocusedObject(string text, SceneObject sceneObject = null)
    {
        // Acts only on a change of focus: the old object gets its default material back and the
        // shape is cleared before the new name is stored.
        if (focusedObjectName != text)
        {
            SetMaterial(focusedObjectName, defaultMaterial);
            
            if (Main.scene != null)
            {
                Main.scene.GenerateShape(null, shapeTexture);
            }

            focusedObjectName = text;

            // On desktop in old-school mode the name is stored, so its label still shows, but no
            // highlight or shape is made unless Utils.CompareN(text, "TRANSITION") is true.
            if (!Main.isMobile && (interfaceType == UIInterfaceType.oldschool) && !Utils.CompareN(text, "TRANSITION"))
            {
                return;
            }

            if (!string.IsNullOrEmpty(focusedObjectName))
            {
                if (sceneObject == null || sceneObject.colliderHighlight == false)
                {
                    SetMaterial(focusedObjectName, highlightMaterial);
                }
            }

            if (Main.scene != null)
            {
                Main.scene.GenerateShape(sceneObject, shapeTexture);
            }
        }
    }

    /// <summary>
    /// Traces at the cursor position, not at an event point, so on desktop the joystick offset is
    /// included.
    /// </summary>
    public void UpdateFocusedObject()
    {
        if (Main.scene != null)
        {
            UnityEngine.Vector3 pointOnScreen = UnityEngine.Camera.main.ScreenToWorldPoint(GetCursorPosition());
            UnityEngine.Vector2 point = new UnityEngine.Vector2(pointOnScreen.x, pointOnScreen.y);

            SceneObject sceneObject = Main.scene.TraceScene(point, extendedCollision);
            SetFocusedObject(sceneObject != null ? sceneObject.name : null, sceneObject);
        }
    }

    public void LockFocusedObject(bool locked)
    {
        lockFocusedObject = locked;
    }

    /// <summary>
    /// Two text ids also send analytics custom events; the return value comes from the fader's Set.
    /// </summary>
    public float SetFader(int textId, string eventName, bool fadeIn = true)
    {
        if (textId == "endOfPart1".GetHashCode())
        {
            UnityEngine.Analytics.Analytics.CustomEvent("endOfPart1", null);
        }
        if (textId == "endOfPart2".GetHashCode())
        {
            UnityEngine.Analytics.Analytics.CustomEvent("endOfPart2", null);
        }

        return GetControl("fader").GetComponent<UIFader>().Set(textId, eventName, fadeIn); 
    }

    public float GetFaderFadeInTime()
    {
        return GetControl("fader").GetComponent<UIFader>().GetFadeInTime();
    }

    public void RemoveFader()
    {
        GetControl("fader").GetComponent<UIFader>().Remove();
    }

    public bool CheckFader()
    {
        return GetControl("fader").GetComponent<UIFader>().Completed();
    }

    public void SetCredits()
    {
        GetControl<Credits>("Credits").Begin(false);
    }

    public void SkipCredits()
    {
        GetControl<Credits>("Credits").Skip();
    }

    public bool CheckCredits()
    {
        return GetControl<Credits>("Credits").Visible;
    }

    public void ShowIntroMenu()
    {
        GetControl("introMenu").Show(true, true);
    }

    public void ShowMainMenu()
    {
        GetControl("mainMenu").Show(true, false);
    }

    public void ShowF2PWindow2()
    {
        GetControl("F2PWindow2").Show(true, true);
    }

    /// <summary>
    /// Scales a size given for a 500-pixel-high screen: 28 at a height of 1080 gives 28 × 2.16 =
    /// 60.48, truncated to 60.
    /// </summary>
    public int FindFontSize(float constantSize)
    {
        float k = 0f;
        k = .002f * UnityEngine.Screen.height;
        return (int)(constantSize * k);
    }

    public void OnGUI()
    {
        // The label is centred at the top of the screen, y set to a quarter of its height. Four
        // black copies at half alpha, offset one pixel diagonally, form an outline under the white
        // text.
        if (focusedObjectName != null)
        {
            UnityEngine.GUIStyle style = UnityEngine.GUI.skin.GetStyle("Label");
            style.alignment = UnityEngine.TextAnchor.UpperCenter;
            style.fontSize = Main.ui.FindFontSize(28);
            style.wordWrap = false;
            style.font = Main.ui.GetFont();
            int x = 0;
            int y = 0;
            int w = UnityEngine.Screen.width - x;
            int h = UnityEngine.Screen.height - y;
            string label = Main.strings.GetString(focusedObjectName.GetHashCode());
            h = (int)style.CalcHeight(new UnityEngine.GUIContent(label), w);
            y = (int)(h / 4);
            style.normal.textColor = new UnityEngine.Color(0, 0, 0, .5f);
            UnityEngine.GUI.Label(new UnityEngine.Rect(x - 1, y - 1, w, h), label);
            UnityEngine.GUI.Label(new UnityEngine.Rect(x + 1, y - 1, w, h), label);
            UnityEngine.GUI.Label(new UnityEngine.Rect(x - 1, y + 1, w, h), label);
            UnityEngine.GUI.Label(new UnityEngine.Rect(x + 1, y + 1, w, h), label);
            style.normal.textColor = UnityEngine.Color.white;
            UnityEngine.GUI.Label(new UnityEngine.Rect(x, y, w, h), label);
        }

        // A lower GUI.depth draws this script's GUI above scripts with higher depth.
        UnityEngine.GUI.depth = -999;

        if (!Main.isMobile && ShowCursor())
        {
            // The cursor animates only while an object is focused; otherwise it shows its first
            // frame.
            DrawCursor(focusedObjectName != null);
        }
    }

    /// <summary>
    /// A named cursor: its animation frames, a drawing offset and a playback rate.
    /// </summary>
    [System.Serializable]
    public class Cursor2
    {
        public string name;
        public UnityEngine.Sprite[] sprites;
        /// <summary>
        /// Pixel offsets added to the drawn rectangle; yOffset is in GUI coordinates, so positive
        /// values move the cursor down.
        /// </summary>
        public float xOffset;
        public float yOffset;
        /// <summary>
        /// Frames per second used by DrawCursor when the cursor animates.
        /// </summary>
        public float frameRate = 8f;
    }
}
