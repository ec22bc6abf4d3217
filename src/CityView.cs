/*
 * Holds the scene objects for the city, fly-away and character scenes and switches each on or off.
 * The city part positions and tweens the team's plane bases. The character part loads one model
 * per configured player, spaced 3 units apart under an anchor and left inactive, and reports
 * completion through a callback. Awake sets the static Instance, which OnDestroy clears.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

public class CityView : MonoBehaviour {
   
    public GameObject city;
    public PlaneBase[] cityTeam;

    public GameObject flyAway;
    public GameObject flyAwayTrack;
    public Transform[] flyAwayTeamPos;
    public Camera flyAwayCamera;

    public GameObject characterScene;
    public Transform characterAnchor;

    private List<GameObject> _flyAwayTeam = new List<GameObject>();

    private TeamCharacter[] _characterTeam;
    private bool _isCharacterInitialized = false;

    #region city

    public void ActiveCity(){
        city.SetActive(true);
    }

    public void UnActiveCity(){
        city.SetActive(false);
    }

    public void ShowCity(){
        ActiveCity();
        _SetTeamPosY(0);
    }

    /// <summary>
    /// Each base sinks to local y = -2 over 0.5 s after a 2 s delay; the callback is attached to
    /// every tween, so it runs once per base.
    /// </summary>
    public void TweenCityTeamSink(TweenDelegate.TweenCallback callback){
        for(int i = 0; i < cityTeam.Length; ++i){
            Vector3 end = cityTeam[i].Base.localPosition;
            end.y = -2;
            HOTween.To(cityTeam[i].Base, 0.5f, new TweenParms()
                .Delay(2.0f)
                .Prop("localPosition", end)
                .OnComplete(callback));
        }
    }

    /// <summary>
    /// positionNum is 1-based. Raising lifts the base's PlanePos child to local y 0.75 and, if a
    /// guide is active, runs its next step on completion; lowering returns it to 0.15 with no
    /// callback.
    /// </summary>
    public void TweenCityTeamRise(bool isUp, int positionNum){
        Transform planePos = cityTeam[positionNum - 1].Base.Find("PlanePos");

        Vector3 end = planePos.localPosition;

        if(isUp){
            end.y = 0.75f;
            HOTween.To(planePos, 0.5f, new TweenParms()
                .Prop("localPosition", end)
                .OnComplete(delegate {
                    if (GuideWindow.HasGuide) {
                        // 设定后的下一步引导
                        GuideWindow.DoGuiGuide(SingletonWindow<SetPlayerWindow>.Instance.Bundle);
                    }
                }));
        }else{
            end.y = 0.15f;
            HOTween.To(planePos, 0.5f, new TweenParms().Prop("localPosition", end));
        }
    }

    /// <summary>
    /// Changes only the y of each base's local position; ShowCity passes 0 to put bases back at
    /// ground level after a sink to -2.
    /// </summary>
    void _SetTeamPosY(float y){
        for(int i = 0; i < cityTeam.Length; ++i){
            Vector3 temp = cityTeam[i].Base.localPosition;
            temp.y = y;
            cityTeam[i].Base.localPosition = temp;
        }
    }

    #endregion

    #region flyaway

    public void ActiveFlyAway() {
        flyAway.SetActive(true);
    }

    public void UnActiveFlyAway() {
        flyAway.SetActive(false);
    }

    #endregion

    #region characterScene

    public bool IsCharacterInitialized {
        get {
            return _isCharacterInitialized;
        }
    }

    /// <summary>
    /// Each load writes to its own slot of _characterTeam by charIdx; completion is signalled when
    /// the callback for the last config index fires, and the flag is false until then.
    /// </summary>
    public void CharacterInitialize(System.Action cb = null) {
        _isCharacterInitialized = false;
        List<ConfigPlayerData> datas = ConfigPlayerDataMgr.GetPlayerList();
        _characterTeam = new TeamCharacter[datas.Count];
        for (int i = 0; i < datas.Count; i++) {
            string charName = string.Format("Team_{0:s}", datas[i].eng_name.ToLower());
            int charIdx = i;
            Singleton<AssetMgr>.Instance.LoadCharacter(charName,
            (prefab) => {
                GameObject go = (GameObject)Utils.Instantiate(prefab, characterAnchor);
                // Models are spaced 3 units apart along negative x: index 2 sits at x = -6.
                go.transform.localPosition = new Vector3(-3 * charIdx, 0, 0);
                TeamCharacter instance = go.GetComponent<TeamCharacter>();
                instance.config = datas[charIdx];
                instance.name = charName;
                _characterTeam[charIdx] = instance;
                // Each model stays inactive after loading until other code activates it.
                go.SetActive(false);
                if (charIdx == datas.Count - 1) {
                    _isCharacterInitialized = true;
                    if (cb != null) {
                        cb();
                    }
                }
            });
        }
    }

    public TeamCharacter[] CharacterTeam {
        get {
            return _characterTeam;
        }
    }

    /// <summary>
    /// Logs an error and returns null for an index outside the array.
    /// </summary>
    public TeamCharacter GetTeamChar(int charIdx) {
        if (charIdx < 0 || charIdx >= _characterTeam.Length) {
            Logger.Error("charIdx {0} is out of range.", charIdx);
            return null;
        }
        return _characterTeam[charIdx];
    }

    public void ActiveCharacterScene() {
        characterScene.SetActive(true);
    }

    public void UnActiveCharacterScene() {
        characterScene.SetActive(false);
    }

    #endregion

    #region private methods

    private static CityView _instance;
	// Use this for initialization
	void Awake ()
    {
        _instance = this;

	}

    void OnDestroy() {
        _instance = null;
    }

    #endregion

    public static CityView Instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// Serializable so each team slot's base and the mount point for its player model can be
    /// assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public class PlaneBase {
        public Transform Base;
        public Transform PlayerMountPos;
    }
}
