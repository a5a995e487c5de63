/*
 * Declares the IDs of the base animations. NONE is 0, and each later name's integer value follows
 * its position in the list.
 */
namespace Assets.Project.Scripts.Base.Scene
{
	/// <summary>
	/// ID базовой анимации
	/// </summary>
    public enum AnimationBase
    {
        NONE,
        W_N,
        W_NE,
        W_E,
        W_SE,
        W_S,
        W_SW,
        W_W,
        W_NW,
        F,
        FL,
        FR,
        B,
        S_F,
        S_B,
        S_FL,
        S_FR
    }
}
