/*
 * Second map variant. It adds no generated locations; on show it uses the CRASHPLANE variable to
 * pick one of two sets of fixed controls. When the variable is set, the right-hand plane and six
 * locations are shown and the left-hand plane and four locations are hidden, and otherwise the
 * reverse. Each Show call forces attenuation.
 */
using UnityEngine;

public class Map2 : Map
{
    public Map2()
    {

    }

    protected override void SetLocations()
    {
    }
	public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show, true);

        if (show)
        {
            if (Main.instance.VariablesFind("CRASHPLANE".GetHashCode()))
            {
                // Самолет справа
                GetControl("PLANE-RIGHT").Show(true);
                GetControl("LOC50").Show(true);
                GetControl("LOC51").Show(true);
                GetControl("LOC52").Show(true);
                GetControl("LOC54").Show(true);
                GetControl("LOC58").Show(true);
                GetControl("LOC59").Show(true);

                // Самолет слева
                GetControl("PLANE-LEFT").Show(false);
                GetControl("LOC38").Show(false);
                GetControl("LOC43").Show(false);
                GetControl("LOC44").Show(false);
                GetControl("LOC45").Show(false);

            }
            else
            {
                // Самолет слева
                GetControl("PLANE-LEFT").Show(true);
                GetControl("LOC38").Show(true);
                GetControl("LOC43").Show(true);
                GetControl("LOC44").Show(true);
                GetControl("LOC45").Show(true);

                // Самолет справа
                GetControl("PLANE-RIGHT").Show(false);
                GetControl("LOC50").Show(false);
                GetControl("LOC51").Show(false);
                GetControl("LOC52").Show(false);
                GetControl("LOC54").Show(false);
                GetControl("LOC58").Show(false);
                GetControl("LOC59").Show(false);
            }

        }
    }
}
