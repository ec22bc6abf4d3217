/*
 * Steps through a chain of configured dialogue lines, moving on one line each time CheckDialog
 * accepts the current id. The position in the chain is static and is seeded by Init from the
 * user's saved dialogue id. CheckDialog opens the window, whose OnActive shows the line, refreshes
 * the line if the window is already open, or closes it. A background click calls it again with the
 * last trigger type. While open, the window blocks map touch for map dialogue or pauses kupao mode
 * for a prelude, and deactivation or CloseAndPlay undoes this.
 */
using Cmd;
using UnityEngine;

public class LevelDialogue : SingletonWindow<LevelDialogue> {
    /// <summary>
    /// CheckDialog's types: 1 on the map, 2 at the start of a level's run.
    /// </summary>
    public static class Trigger { public const int Prelude = 2; }

    private GameObject _leftDialog;
    private GameObject _rightDialog;

    private bool _isTweening;

    /// <summary>
    /// Static, so the chain position survives the window being destroyed and reopened; OnDestroy
    /// clears only the config.
    /// </summary>
    private static int _currDialogId;
    private static ConfigDialogueData _currDialogConfig;

    private static int _currDialogType;

    public LevelDialogue()
        : base(GuiDefine.LayerType.Full) {
    }

    public override string Bundle {
        get { return "LevelDialogue"; }
    }

    public static void Init() {
        // A saved id of 0 means no progress yet, so the chain starts at 100.
        _currDialogId = Singleton<User>.Instance.user.dungeon_dialogue_id != 0 ? Singleton<User>.Instance.user.dungeon_dialogue_id : 100;
    }

    public void CheckDialog(int type) {
        Logger.Debug("Dialogue id:{0}", _currDialogId);

        ConfigDialogueData data = ConfigDialogueDataMgr.Get(_currDialogId);
        if (data == null) {
            CloseAndPlay(type);
            return;
        }

        // A type mismatch closes the window as well.
        if (data.type != type) {
            CloseAndPlay(type);
            return;
        }

        // Kept for onBackgroundClick, which repeats this check with the same trigger type.
        _currDialogType = type;

        _currDialogConfig = data;
        // A line plays only while its dungeonID equals the user's furthest dungeon; the id moves
        // to nextID before the line is shown, so the next call checks the following line.
        if (data.dungeonID == Singleton<User>.Instance.user.dungeon_biggest_id) {
            _currDialogId = data.nextID;
            if (IsOpened)
                CheckDialogInternal();
            else
                Open();
        }
        else {
            CloseAndPlay(type);
        }
    }

    /// <summary>
    /// Closes the window with no line to show; for a prelude the kupao mode plays on, since no
    /// dialogue holds it paused.
    /// </summary>
    private void CloseAndPlay(int type) {
        if (type == Trigger.Prelude)
            Module<KupaoModeMgr>.Instance.KupaoMode.Play();
        Close();
    }

    private void CheckDialogInternal() {
        // '@' in config text marks a line break.
        string content = _currDialogConfig.conversation.Replace('@', '\n');

        // flip 1 uses the right-side panel and any other value the left; the other panel is
        // hidden.
        if (_currDialogConfig.flip == 1) {
            _leftDialog.SetActive(false);
            _rightDialog.SetActive(true);

            Utils.SetUITexture(Find<UITexture>("AnchorBottom/Right/Char"), _currDialogConfig.characterIcon);
            SetUILabel("AnchorBottom/Right/Group/Text", content);
            SetUISprite("AnchorBottom/Right/Group/CharName", _currDialogConfig.characterName, true);



        }
        else {
            _rightDialog.SetActive(false);
            _leftDialog.SetActive(true);

            Utils.SetUITexture(Find<UITexture>("AnchorBottom/Left/Char"), _currDialogConfig.characterIcon);
            SetUILabel("AnchorBottom/Left/Group/Text", content);
            SetUISprite("AnchorBottom/Left/Group/CharName", _currDialogConfig.characterName, true);



        }

        // Only lines with a positive record_id report progress to the server.
        if (_currDialogConfig.record_id > 0) {
            DungeonDialogueStepCmd req = new DungeonDialogueStepCmd();
            req.data.id = _currDialogConfig.record_id;
            Framework.Send(req);
        }
    }

    protected override void OnActive(bool active) {
        base.OnActive(active);

        if (active) {
            // Map dialogue (type 1) disables map touch and drag, the prelude type pauses kupao
            // mode instead, and CheckDialogInternal then fills in the line.
            if (_currDialogConfig.type == 1) {
                LevelManager.Instance.SetTouchAndDragActive(false);
            }
            else if(_currDialogConfig.type == Trigger.Prelude)
            {
                Module<KupaoModeMgr>.Instance.KupaoMode.Pause(true,true);
            }

            CheckDialogInternal();
        }
        else if (SingletonWindow<MapWindow>.Instance != null && SingletonWindow<MapWindow>.Instance.IsOpened) {
            LevelManager.Instance.SetTouchAndDragActive(true);
        }
    }

    public override void Close() {
        base.Close();
        // After closing, a pending guide for the map window is started.
        if (SingletonWindow<MapWindow>.Instance != null && SingletonWindow<MapWindow>.Instance.IsOpened && GuideWindow.HasGuide)
        {
            GuideWindow.DoGuiGuide(SingletonWindow<MapWindow>.Instance.Bundle);
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        _currDialogConfig = null;
    }

    protected override void OnStart() {
        base.OnStart();

        _leftDialog = Find("AnchorBottom/Left");
        _leftDialog.SetActive(false);
        _rightDialog = Find("AnchorBottom/Right");
        _rightDialog.SetActive(false);

        _isTweening = false;

        // Clicking the background moves on to the next line.
        Register("Background").onClick += onBackgroundClick;
    }

    private void onBackgroundClick(GameObject go) {
        if (!IsOpened || _isTweening)
            return;

        CheckDialog(_currDialogType);
    }
}
