/*
 * Groups a set of PieceController pieces into one scene. Awake binds each piece to this owner and
 * initializes it. isShow shows or hides all pieces together. Position queries go to the first
 * piece whose IsIn accepts the point. Subclasses report their kind through type and react to
 * visibility changes through OnShow.
 */
using UnityEngine;

public class SceneController : MonoBehaviour
{
    public PieceController[] controllers;

    public enum Types
    {
        None,
        Terrain,
        Rainbow,
        Storm,
    }

    public virtual Types type
    {
        get { return Types.None; }
    }

    public bool isShow
    {
        // Visibility is read from the first piece only, and an empty array reads as hidden.
        get { return controllers.Length > 0 ? controllers[0].isShow : false; }
        set 
        {
            for (int i = 0; i < controllers.Length; ++i)
            {
                controllers[i].Show(value);
            }
            
            // Runs after every piece has been toggled, so overrides already see the new piece
            // state.
            OnShow(value);
        }
    }

    protected virtual void Awake()
    {
        for (int i = 0; i < controllers.Length; ++i)
        {
            controllers[i].owner = this;
            controllers[i].Init(true);
        }
    }

    void OnApplicationPause(bool pause)
    {
        HUDWindow.OnApplicationPause(pause);
    }

    protected virtual void OnShow(bool show) { }

    public PieceController FindByPos(Vector3 pos)
    {
        // A negative z is looked up as z = 0, so points before the start still resolve against the
        // pieces.
        if (pos.z < 0.0f) pos.z = 0.0f;

        for (int i = 0; i < controllers.Length; ++i)
        {
            if (controllers[i].IsIn(pos))
            {
                return controllers[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Each ByPos query falls back to a neutral value (0, 0.0 or false) when no piece contains the
    /// position.
    /// </summary>
    public int GetTrackNumByPos(Vector3 pos)
    {
        PieceController ctrl = FindByPos(pos);
        if (ctrl == null) return 0;
        return ctrl.data.track_num;
    }

    public float GetFlyHeightByPos(Vector3 pos)
    {
        PieceController ctrl = FindByPos(pos);
        if (ctrl == null) return 0.0f;
        return ctrl.data.fly_height;
    }

    public bool IsRunModeByPos(Vector3 pos)
    {
        PieceController ctrl = FindByPos(pos);
        if (ctrl == null) return false;
        return ctrl.isRunMode;
    }
}
