/// <summary>
/// Lists the pointer and tap events that UI controls receive.
/// </summary>
public enum UIEvents
{
    tapBegin,
    tapEnd,
    tap,
    drag,
    rightMouseDown,
    mouseMove,
    mouseEnter,
    mouseLeave,
    tapAbort
}
