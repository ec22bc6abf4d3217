/*
 * Controls one team member on the city screen. Init attaches a foot effect chosen by the player's
 * level, and a show plays a random standby animation while textures on material slots 1 and 2
 * change frame by frame, until the clip finishes and idle resumes. StartShow and EndShow move
 * between None and Showing, and the Pause state has no logic.
 */
using UnityEngine;

public class CityPlayer : MonoBehaviour{

    public enum ShowState{
        None,
        Showing,
        Pause,
    }

    public Renderer mainRenderer;
    public PlayerAnimatorController animCtrl;

    public Transform PointFoot;			    //脚底效果挂含

    ConfigPlayerData _config;
    public int _teamNum;

    /// 展示状态
    ShowState _showState;
    string _currAnimState;

    public int TeamNum {
        get {
            return _teamNum;
        }
    }

    public void Init(ConfigPlayerData config, int teamNum){
        _config = config;
        _teamNum = teamNum;

        // Members below level 6 get an effect picked by team position, one for position 1 and
        // another for any other, with the guang quan01 child hidden; level 6 and above get the
        // glow effect.
        if (Singleton<User>.Instance.FindPlayer(_config.id).lv < 6) {
            string eName = string.Format("Maininterface_{0:s}", _teamNum == 1 ? "Main_effect001" : "Main_effect002");
            Singleton<AssetMgr>.Instance.LoadEffect(eName,
            (prefab) => {
                GameObject o = (GameObject)Utils.Instantiate(prefab, PointFoot);
                // Sets the layer of the effect's root object only; its children keep their own
                // layers.
                o.layer = LayerMask.NameToLayer("Default");

                o.transform.Find("guang quan01").gameObject.SetActive(false);
            });
        }else{
            Singleton<AssetMgr>.Instance.LoadEffect("Maininterface_glow_effect001",
            (prefab) => {
                GameObject o = (GameObject)Utils.Instantiate(prefab, PointFoot);
                o.layer = LayerMask.NameToLayer("Default");
            });
        }
    }

    #region Framework Functions

	/// <summary>
	/// Adds a controller to the root when none is found in the children.
	/// </summary>
	public void Awake(){
        animCtrl = gameObject.GetComponentInChildren<PlayerAnimatorController>();

        if (animCtrl == null) {
            animCtrl = gameObject.AddComponent<PlayerAnimatorController>();
        }

        _showState = ShowState.None;
	}

    public void Start(){
        #region initial show anim idle, use effect, artist are irrele with this function thus implement at here.
        animCtrl.PlayCityRobotIdle();
        #endregion
    }

	public void Update(){
        switch (_showState){
            case ShowState.Showing:
                UpdateShowing();
                break;
            case ShowState.Pause:
                UpdateShowPause();
                break;
        }
	}

    #endregion

    #region Update Functions

    void UpdateShowing(){
        if (animCtrl.IsPlayFinished(_currAnimState)) {
            EndShow();
        }else{
            UpdateMaterials();
        }
    }

    void UpdateMaterials(){
        // Table rows are grouped by role in thousands: RoleType 3 playing animation 5 looks up
        // group 3005.
        int materialGroupID = RoleType * 1000 + animCtrl.CurrentAnimationIdx;
        ConfigPlayerAnimMatData data = ConfigPlayerAnimMatDataMgr.Get(materialGroupID);
        if(data == null){
            return;
        }

        // The clip's normalized time times frame_count gives the current frame, rounded up: 0.5 of
        // a 40-frame clip is frame 20.
        int currentFrame = Mathf.CeilToInt(animCtrl.CurrentStateInfo.normalizedTime * data.frame_count);

        // 找到当前该替换成哪一个
        bool isChange = false;
        int i = 0;
        // Expects change_pos to hold ascending frame thresholds and picks i where change_pos[i] <=
        // frame < change_pos[i+1]. With thresholds 0, 10, 25, frame 12 gives i = 1, frame 30 falls
        // to the last index 2 below, and a frame before the first threshold changes nothing.
        for (; i < data.change_pos.Length - 1; i++) {
            if (currentFrame >= data.change_pos[i] && currentFrame < data.change_pos[i + 1]) {
                isChange = true;
                break;
            }
        }

        if (!isChange && currentFrame >= data.change_pos[data.change_pos.Length - 1]) {
            i = data.change_pos.Length - 1;
            isChange = true;
        }

        if (isChange) {
            ChangeMouseMat(ConfigMaterialDataMgr.Get(data.mouse_mats[i]).name);
            ChangeEyeMat(ConfigMaterialDataMgr.Get(data.eye_mats[i]).name);
        }
    }

    void ChangeMouseMat(string matName){
        // The texture is only loaded when the slot's material name differs from the wanted one.
        if(mainRenderer.materials[1].name != matName){
            mainRenderer.materials[1].mainTexture = Singleton<AssetMgr>.Instance.LoadTexture(matName, true);
        }
    }

    void ChangeEyeMat(string matName) {
        if (mainRenderer.materials[2].name != matName) {
            mainRenderer.materials[2].mainTexture = Singleton<AssetMgr>.Instance.LoadTexture(matName, true);
        }
    }

    void UpdateShowPause() {
    
    }

    #endregion

    #region Meaningful Functions

    public void StartShow(){
        if(IsShowing)   return;
        // The chosen state name is kept so UpdateShowing can tell when that clip has finished.
        animCtrl.PlayStandbyAnimRandomly(out _currAnimState, _config.eng_name.ToLower());
        _showState = ShowState.Showing;
    }

    public void EndShow(){
        animCtrl.PlayCityRobotIdle();
        _showState = ShowState.None;
    }
        
    #endregion

    #region Public Properties

    public bool IsShowing{
        get{
            return _showState == ShowState.Showing;
        }
    }

    public string Name{
        get{
            return _config.name;
        }
    }

    /// <summary>
    /// Config id modulo 10000: id 10003 gives role type 3.
    /// </summary>
    public int RoleType{
        get{
            return _config.id % 10000;
        }
    }

    public ConfigPlayerData config{
        get{
            return _config;
        }
    }

    #endregion
    
}
