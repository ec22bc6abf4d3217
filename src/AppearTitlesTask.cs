/*
 * Plays the intro sequence of a challenge run. Awake shows the scene variant that matches the
 * current scene type and loads up to three team characters into the middle, left and right slots.
 * Once every one has loaded it starts OnInit, which makes slot 0 the Player.Instance, points the
 * camera at a view marker that Update slides back toward the player, and tweens the role nodes
 * forward for 3 seconds. When the tween ends, the player is reparented into the roles layer and
 * its scripts are turned on. The camera then follows the player, and Job destroys this object a
 * second later and reports the end of the titles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;

public class AppearTitlesTask : MonoBehaviour
{
    #region VARIABLES
    public Transform transTerrain = null;
    public Transform transRainbow = null;
    public Transform transStorm = null;
    public Transform transRoleNodes = null;
    public Transform transPlayer;
    public Transform transLeft;
    public Transform transMiddle;
    public Transform transRight;
    public Transform transViewPlayer;
    GameObject[] m_playerObject;

    float m_viewSeconds;
    #endregion // VARIABLES

    #region FRAMEWORKS
    void Awake()
    {
        // map type setting
        if (transTerrain != null)
            transTerrain.gameObject.SetActive(Singleton<SceneHelper>.Instance.type == SceneController.Types.Terrain);
        if (transRainbow != null)
            transRainbow.gameObject.SetActive(Singleton<SceneHelper>.Instance.type == SceneController.Types.Rainbow);
        if (transStorm != null)
            transStorm.gameObject.SetActive(Singleton<SceneHelper>.Instance.type == SceneController.Types.Storm);


        // Team index 0 goes to the middle node, 1 to the left and 2 to the right.
        Transform[] transPlayerNodes = new Transform[3] { transMiddle, transLeft, transRight };
        KupaoModeChallenge kc = Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>();
        List<KupaoModeChallenge.TeamMember> teams = kc.teamMembers;

        kc.ShowSpeedLine(false);
        m_playerObject = new GameObject[transPlayerNodes.Length];
        // Extra members are ignored: with five team members, only the first three are loaded.
        int teamCount = Mathf.Min(teams.Count, transPlayerNodes.Length);
        for (int i = 0; i < teamCount; ++i)
        {
            ConfigPlayerData cpd = ConfigPlayerDataMgr.Get(teams[i].roleId);
            // A per-iteration copy is captured so that each load callback writes its own slot, not
            // the final loop value.
            int idx = i;
            Singleton<AssetMgr>.Instance.LoadCharacter(cpd.model, delegate(GameObject prefab) {
                m_playerObject[idx] = Utils.Instantiate(prefab, transPlayerNodes[idx]);
                Player p = m_playerObject[idx].GetComponent<Player>();
                p.OnOffScripts(false);
                p.baseId = teams[idx].roleId;
                // The character is lifted to the current fly height while staying at the slot's x
                // and z.
                p.cachedTr.localPosition = new Vector3(0f, Singleton<SceneHelper>.Instance.GetCurFlyHeight(Vector3.zero), 0f);
                p.Init();
                p.PlayAnim("Base Layer.game_idle", 0f);

                // This fires when the last member loads, whatever order the loads finish in, so no
                // later Player.Awake takes Player.Instance from slot 0.
                if (System.Array.FindAll(m_playerObject, o => o != null).Length == teamCount) // wait all players loaded.
                {
                    CoroutineProvider.Instance.StartCoroutine(OnInit());
                }
            }, false);
        }
    }

    IEnumerator OnInit()
    {
        while (m_playerObject[0] == null) // just play user player.
            yield return null;

        Player.Instance = m_playerObject[0].GetComponent<Player>();

        // Moves the role node group linearly to world position (0, 0, 5) over 3 seconds. The
        // camera is only handed to the real player when this finishes.
        Holoville.HOTween.HOTween.To(transRoleNodes, 3f, new TweenParms().Ease(Holoville.HOTween.EaseType.Linear)
            .Prop("position", new Vector3(0f, 0f, 5f))
            .OnComplete(delegate()
            {
                Player.Instance.transform.parent = LayerDefine.Instance.Roles;

                Player.Instance.OnOffScripts(true);
                CameraController.Instance.SetPause(false);
                CameraController.Instance.followTarget = Player.Instance.cachedTr;
                CameraController.Instance.ChangeState(Player.Instance.isFlying ? "Appear" : "R_Appear", false);
                StartCoroutine(Job());
            }));

        // The view marker is set to the same fly height as the players. Update then pulls it back
        // in z while the camera follows it.
        transViewPlayer.localPosition = new Vector3(transViewPlayer.localPosition.x, Singleton<SceneHelper>.Instance.GetCurFlyHeight(Vector3.zero), transViewPlayer.localPosition.z);
        CameraController.Instance.SetPause(false);
        CameraController.Instance.followTarget = transViewPlayer;
        CameraController.Instance.ChangeState(Player.Instance.isFlying ? "Appear" : "R_Appear", true);

        Scheduler.RegisterEvent(1000f, delegate()
        {
            Player.Instance.PlayNormalFlyingSnd();
        });

        // The callback runs once and is then cleared, so a later intro will not fire it again
        // unless it is set anew.
        if (Module<KupaoModeMgr>.Instance.onAppearTitlesStart != null)
        {
            Module<KupaoModeMgr>.Instance.onAppearTitlesStart();
            Module<KupaoModeMgr>.Instance.onAppearTitlesStart = null;
        }
    }
    #endregion // FRAMEWORKS

    #region UPDATE_LOGIC
    void Start() { }
    void Update()
    {
        // Update only acts between OnInit and the end of the tween, while the camera is still
        // following the view marker.
        if (CameraController.Instance.followTarget == transViewPlayer)
        {
            Vector3 viewPos = transViewPlayer.localPosition;
            float initPosZ = transPlayer.localPosition.z;
            // The marker moves toward the player's z at 15 units per second without overshooting.
            // For example, 20 to 0 takes about 1.33 s, and then a one-second countdown starts.
            if (viewPos.z > initPosZ)
            {
                viewPos.z -= Time.deltaTime * 15f;
                viewPos.z = Mathf.Max(viewPos.z, initPosZ);
                transViewPlayer.localPosition = viewPos;
                if (viewPos.z <= initPosZ)
                    m_viewSeconds = 1f;
            }
            else if (m_viewSeconds > 0f)
            {
                m_viewSeconds -= Time.deltaTime;
                m_viewSeconds = Mathf.Max(m_viewSeconds, 0f);
            }
        }
    }
    #endregion // UPDATE_LOGIC

    #region INTERFACES
    IEnumerator Job()
    {
        yield return new WaitForSeconds(1f);

        // Destroy takes effect at the end of the frame, so the mode notification below still runs.
        Destroy(gameObject);
        Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>().OnEndAppearTitles();
    }
    #endregion // INTERFACES
}
