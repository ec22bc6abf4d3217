/*
 * Holds the active scene kind and routes per-position queries to the matching scene controller's
 * static Instance, giving 0, 0.0 or false when that controller is absent. Setting type shows the
 * chosen scene and hides the other two before storing it. It also casts downward rays against the
 * Floor and Default layers. It saves and restores the player's z-based position, speed and music
 * on a stack, so a detour can return to where it started.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneHelper : Singleton<SceneHelper>
{
    /// <summary>
    /// Snapshot captured by PushArgs and applied by PopArgs, last pushed first restored.
    /// </summary>
    public struct Args
    {
        public Vector3 pos;
        public float speed;
        public bool followLR;
        public string music;
    }

    /// <summary>
    /// These hold layer masks, not layer indices: each is the bit 1 &lt;&lt; layer, so it can be
    /// passed straight to Physics.Raycast.
    /// </summary>
    int m_floorLayer;
    int m_defaultLayer;
    /// <summary>
    /// Starts as Terrain without going through the type setter, so no scene visibility changes
    /// until type is assigned.
    /// </summary>
    SceneController.Types m_type = SceneController.Types.Terrain;
    Stack<Args> m_stkArgs = new Stack<Args>();

    public SceneHelper()
    {
        m_floorLayer = 1 << LayerMask.NameToLayer("Floor");
        m_defaultLayer = 1 << LayerMask.NameToLayer("Default");
    }

    public SceneController.Types type
    {
        get { return m_type; }
        set 
        {
            // Every kind is toggled before m_type changes, so the chosen scene is shown and the
            // others hidden; assigning None hides all three.
            OnOffScene(SceneController.Types.Terrain, value == SceneController.Types.Terrain);
            OnOffScene(SceneController.Types.Rainbow, value == SceneController.Types.Rainbow);
            OnOffScene(SceneController.Types.Storm, value == SceneController.Types.Storm);
            m_type = value;
        }
    }

    public float trackWidth
    {
        get { return GetCurTrackWidth(); }
    }

    public void PushArgs()
    {
        Args args = new Args();
        // Only the player's z is kept; x is reset to 0 and y is replaced by the floor height under
        // that point, so restoring puts the player at x = 0 on the floor.
        args.pos = new Vector3(0.0f, 0.0f, Player.Instance.cachedTr.position.z);
        args.pos.y = Player.Instance.GetFloorHeight(args.pos);
        args.speed = Player.Instance.speed;
        // Null when no music layer is playing; PopArgs passes that null on to PlayMusic.
        args.music = (SoundManager.CurrentMusicLayer == null) ? null : SoundManager.CurrentMusicLayer.MusicName;
        m_stkArgs.Push(args);
    }

    public void PopArgs()
    {
        // Popping an empty stack does nothing, so an unmatched PopArgs call is ignored.
        if (m_stkArgs.Count <= 0) return;

        Args args = m_stkArgs.Pop();
        Player.Instance.cachedTr.position = args.pos;
        // curY is set alongside the position so the player's tracked height matches the restored
        // floor height.
        Player.Instance.curY = args.pos.y;
        Player.Instance.speed = args.speed;
        SoundManager.PlayMusic(args.music);
    }

    public float GetFloorHeight(Vector3 pos)
    {
        RaycastHit hit;
        // The ray starts at y = 100 and reaches 200 units down, so floors between y = 100 and y =
        // -100 are found; a floor at y = 2.5 returns 2.5, and a miss returns 0.
        Vector3 rayOrg = new Vector3(pos.x, 100.0f, pos.z);
        
        if(!Physics.Raycast(rayOrg, Vector3.down, out hit, 200.0f, m_floorLayer))
        {
            return 0.0f;
        }

        return hit.point.y;
    }

    public bool IsDownwardHitObject(Vector3 pos, GameObject go)
    {
        RaycastHit hit;

        // Casts from pos itself, not from above, and only the first Default-layer hit counts, so
        // an object lying under another Default collider gives false.
        if (!Physics.Raycast(pos, Vector3.down, out hit, 200.0f, m_defaultLayer))
        {
            return false;
        }

        return hit.transform == go.transform;
    }

    public int GetCurTrackNum(Vector3 pos)
    {
        return GetTrackNum(m_type, pos);
    }

    /// <summary>
    /// Unknown kinds, including None, and a missing controller both give track 0.
    /// </summary>
    public int GetTrackNum(SceneController.Types type, Vector3 pos)
    {
        int track_num = 0;
        switch (type)
        {
            case SceneController.Types.Terrain:
                if (TerrainController.Instance != null)
                {
                    track_num = TerrainController.Instance.GetTrackNumByPos(pos);
                }
                break;
            case SceneController.Types.Rainbow:
                if (RainbowController.Instance != null)
                {
                    track_num = RainbowController.Instance.GetTrackNumByPos(pos);
                }
                break;
            case SceneController.Types.Storm:
                if (StormController.Instance != null)
                {
                    track_num = StormController.Instance.GetTrackNumByPos(pos);
                }
                break;
        }

        return track_num;
    }

    public float GetCurTrackWidth()
    {
        return GetTrackWidth(m_type);
    }

    /// <summary>
    /// Fixed width per scene kind; any other kind, including None, falls back to the Terrain width
    /// of 4.
    /// </summary>
    public float GetTrackWidth(SceneController.Types type)
    {
        switch (type)
        {
            case SceneController.Types.Terrain:
                return 4.0f;
            case SceneController.Types.Rainbow:
                return 0.0f;
            case SceneController.Types.Storm:
                return 3.0f;
        }

        return 4.0f;
    }

    public float GetCurFlyHeight(Vector3 pos)
    {
        return GetFlyHeight(m_type, pos);
    }

    public float GetFlyHeight(SceneController.Types type, Vector3 pos)
    {
        float fly_height = 0.0f;
        switch (type)
        {
            case SceneController.Types.Terrain:
                if (TerrainController.Instance != null)
                {
                    fly_height = TerrainController.Instance.GetFlyHeightByPos(pos);
                }
                break;
            case SceneController.Types.Rainbow:
                if (RainbowController.Instance != null)
                {
                    fly_height = RainbowController.Instance.GetFlyHeightByPos(pos);
                }
                break;
            case SceneController.Types.Storm:
                if (StormController.Instance != null)
                {
                    fly_height = StormController.Instance.GetFlyHeightByPos(pos);
                }
                break;
        }

        return fly_height;
    }

    public bool IsCurRunMode(Vector3 pos)
    {
        return IsRunMode(m_type, pos);
    }

    /// <summary>
    /// A missing controller breaks out of the switch to the same false as an unknown kind.
    /// </summary>
    public bool IsRunMode(SceneController.Types type, Vector3 pos)
    {
        switch (type)
        {
            case SceneController.Types.Terrain:
                if (TerrainController.Instance != null)
                {
                    return TerrainController.Instance.IsRunModeByPos(pos);
                }
                break;
            case SceneController.Types.Rainbow:
                if (RainbowController.Instance != null)
                {
                    return RainbowController.Instance.IsRunModeByPos(pos);
                }
                break;
            case SceneController.Types.Storm:
                if (StormController.Instance != null)
                {
                    return StormController.Instance.IsRunModeByPos(pos);
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Controllers with no Instance at call time are skipped, so only scenes that currently have an
    /// Instance change visibility.
    /// </summary>
    void OnOffScene(SceneController.Types type, bool OnOff)
    {
        switch (type)
        {
            case SceneController.Types.Terrain:
                if (TerrainController.Instance != null)
                {
                    TerrainController.Instance.isShow = OnOff;
                }
                break;
            case SceneController.Types.Rainbow:
                if (RainbowController.Instance != null)
                {
                    RainbowController.Instance.isShow = OnOff;
                }
                break;
            case SceneController.Types.Storm:
                if (StormController.Instance != null)
                {
                    StormController.Instance.isShow = OnOff;
                }
                break;
        }
    }
}
