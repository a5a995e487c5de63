/*
 * Lists which map is current. noneMap is 0, followed by oneMap and twoMap.
 */
namespace Assets.Project.Scripts.Base.Scene
{
    public enum MapPart
    {
        noneMap,
        oneMap,
        twoMap,
    }
}
