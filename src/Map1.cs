/*
 * First map variant. It adds no generated locations and instead switches fixed map pieces on story
 * variables each time it is shown: MAPVZRIV swaps LOC27a for TRASH and LOC27b, and MAPPALMA swaps
 * LOC21a for PALM and LOC21b.
 */
using UnityEngine;

public class Map1 : Map
{
    public Map1()
    {

    }

    protected override void SetLocations()
    {
    }
    
	public override void Show(bool show, bool attenuate = true)
    {
        // The caller's attenuate flag is ignored. The F2PMapX2 control is hidden on both show and
        // hide.
        base.Show(show, true);
        GetControl("F2PMapX2").Show(false);
		if (show)
		{
            if (Main.instance.VariablesFind("MAPVZRIV".GetHashCode()))
            {
                GetControl("TRASH").Show(true);
                GetControl("LOC27b").Show(true);
                GetControl("LOC27a").Show(false);


            }
            else
            {
                GetControl("LOC27a").Show(true);
                GetControl("TRASH").Show(false);
                GetControl("LOC27b").Show(false);
            }
            if (Main.instance.VariablesFind("MAPPALMA".GetHashCode()))
            {

                GetControl("PALM").Show(true);
                GetControl("LOC21b").Show(true);
                GetControl("LOC21a").Show(false);

            }
            else
            {
                GetControl("LOC21a").Show(true);
                GetControl("PALM").Show(false);
                GetControl("LOC21b").Show(false);

            }
        }
    }

    public override void SceneObjectUpdate()
    {
        base.SceneObjectUpdate();
       
    }

    //--------------------------------------------------------------------------
    //-
    //--------------------------------------------------------------------------
    public override bool OnTapHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        // The base handler runs first, so location taps still start loading, and its return value
        // is not used.
        base.OnTapHandler(reciever, path, pointerPosition);
        // Tapping F2PMapX2 opens the sibling F2PWindow.
        if (GetControl("F2PMapX2") == reciever)
        {
            GetControl("../F2PWindow").Show(true);
            return true;
        }

        return true;
    }
}
