/// <summary>
/// Passage to another location: the object TRANSITION_X leads to LocationX
/// </summary>
public class TransitionSceneObject : SceneObject
{
}
