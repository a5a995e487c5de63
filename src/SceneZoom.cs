using UnityEngine;

/// <summary>
/// Marks a scaled object of the location (Scene.ZoomObjects)
/// </summary>
public class SceneZoom : MonoBehaviour
{
}
