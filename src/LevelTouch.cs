/*
 * Turns mouse or touch input on this camera into level-map actions and swipes of the character
 * panel. A press records the object under the pointer. A release that hits the same object finds
 * its LevelItem, then shows a tip, offers a purchase, requests a hidden dungeon board or opens the
 * level window. While a message box is up, map input is switched off through LevelManager, and the
 * box's callbacks switch it back on. Separately, while LevelWindow is open, a horizontal swipe
 * that starts inside its character rect scrolls that window.
 */
using UnityEngine;

public class LevelTouch : MonoBehaviour
{
    /// <summary>
    /// Static, so these flags are shared by every instance; TouchEnable gates only the release
    /// handling, so a press still records Target.
    /// </summary>
    public static bool TouchEnable = true;
    public static bool DragCharacterEnable = true;

    /// <summary>
    /// Set on press and compared on release, so a tap counts only if it starts and ends on the same
    /// object.
    /// </summary>
    private GameObject Target;
    private bool isDrag;

    Vector3 position = new Vector3();
    /// <summary>
    /// Screen-space press point of a character drag, kept to measure the horizontal distance on
    /// release.
    /// </summary>
    Vector3 oldPosition = new Vector3();
    string tmp = "1002001";

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            position = Input.mousePosition;
            // Needs a Camera component on this same GameObject.
            Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            RaycastHit raycast;
            if (Physics.Raycast(ray, out raycast))
            {
                Target = raycast.transform.gameObject;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            RaycastHit raycast;
            if (TouchEnable && Physics.Raycast(ray, out raycast))
            {
                // If the press hit nothing, Target is null and never equals the hit object.
                if (Target == raycast.transform.gameObject)
                {
                    SoundManager.PlayBtnClickSnd();

                    // The level after this one, found through its next_id, is the one offered for
                    // purchase.
                    int dungeonBiggerId = Singleton<User>.Instance.user.dungeon_biggest_id;
                    LevelItem levelItem = Target.GetComponentInParent<LevelItem> ();
                    // The hit object has no LevelItem among its parents, so only a tip box is
                    // shown, with input blocked until Ok.
                    if (levelItem == null) {
                        LevelManager.Instance.SetTouchAndDragActive(false);
                        MessageBox.Open ("提示", ConfigTipsDataMgr.Get (25001).content, MessageBox.Mode.Ok, args => {
                            Target = null;
                            LevelManager.Instance.SetTouchAndDragActive(true);
                        });
                    } else if (levelItem.open != 0) {
                        // Purchase applies to the level right after the furthest one reached, or
                        // to a hidden (type 2) level whose state is -1; any other open level goes
                        // to the branches below.
                        if (levelItem.id == ConfigDungeonDataMgr.Get (dungeonBiggerId).next_id || (levelItem.type == 2 && levelItem.state == -1)) {
                            ConfigDungeonData.CostStruct cs = ConfigDungeonDataMgr.Get (levelItem.id).GetCost ();
                            string itemName = string.Empty;
                            // If ReplaceItemId supplies no name, the item's configured name is
                            // used.
                            if (!TextPicture_UILabel.ReplaceItemId (cs.type, ref itemName)) {
                                itemName = ConfigItemDataMgr.Get (cs.type).name;
                            }
                            // Per string.Format, {0} in the tip text takes the cost amount and {1}
                            // the item name.
                            string message = string.Format (ConfigTipsDataMgr.Get (25002).content, cs.num, itemName);
                            LevelManager.Instance.SetTouchAndDragActive(false);
                            MessageBox.Open ("提示", message, MessageBox.Mode.OkCancel, args => {
                                // Diamonds are checked when Ok is pressed, not when the box opens.
                                if (Singleton<User>.Instance.diamond >= cs.num) {
                                    Cmd.DungeonPurchaseCmd cmd = new Cmd.DungeonPurchaseCmd ();
                                    cmd.data.id = levelItem.id;
                                    Framework.Send (cmd);
                                    Framework.Instance.SetTimeout ();
                                    // Target is cleared and input re-enabled on success and on
                                    // cancel; on the not-enough-diamonds path the tip box's cancel
                                    // does it.
                                    Target = null;
                                    LevelManager.Instance.SetTouchAndDragActive(true);
                                } else {
                                    ConfigTipsData tips = ConfigTipsDataMgr.Get (28005);
                                    string msg = string.Format (tips.content, cs.num);
                                    // Ok here opens the diamond shop; only this box's cancel
                                    // callback restores Target and input.
                                    MessageBox.Open (tips.caption, msg, MessageBox.Mode.OkCancel, tmpargs => {
                                        SingletonWindow<PurchaseWindow>.Instance.OpenDiamond ();
                                    }, null, () => {
                                        Target = null;
                                        LevelManager.Instance.SetTouchAndDragActive(true);
                                    });
                                }
                            }, null, () => {
                                Target = null;
                                LevelManager.Instance.SetTouchAndDragActive(true);
                            });
                        } else if (levelItem.state == -1) {
                            LevelManager.Instance.SetTouchAndDragActive(false);
                            MessageBox.Open ("提示", ConfigTipsDataMgr.Get (25001).content, MessageBox.Mode.Ok, args => {
                                Target = null;
                                LevelManager.Instance.SetTouchAndDragActive(true);
                            });
                        } else if (levelItem.type == 2) {
                            // The parent object's name must parse as an integer dungeon id, or
                            // int.Parse throws.
                            Singleton<User>.Instance.dungeonData = ConfigDungeonDataMgr.Get(int.Parse(raycast.transform.parent.name));
                            Cmd.RequestHiddenDungeonBoardCmd cmd = new Cmd.RequestHiddenDungeonBoardCmd();
                            cmd.data.id = levelItem.id;
                            Framework.Send(cmd);
                            Framework.Instance.SetTimeout();
                        } else {
                            // An ordinary open level: the map and top windows close, and
                            // LevelWindow opens for the id read from the parent's name.
                            int levelId = int.Parse(raycast.transform.parent.name);
                            SingletonWindow<MapWindow>.Instance.Close();
                            SingletonWindow<MainFrameTopWindow>.Instance.Close();
                            SingletonWindow<MainFrameTopRightWindow>.Instance.Close();
                            Singleton<User>.Instance.dungeonData = ConfigDungeonDataMgr.Get(levelId);
                            SingletonWindow<LevelWindow>.Instance.Open();
                            LevelManager.Instance.SetCharacterCamera(true);
                            LevelManager.Instance.SetSelectedLevel(levelId);
                        }
                    }
                }

                // Runs after each release whose ray hits something, even when a dialog was just
                // opened; a release that hits nothing leaves Target unchanged.
                Target = null;
            }
        }

        // Dropping the drag here means a press made while drags were off can't scroll once they
        // are back on.
        if (!LevelTouch.DragCharacterEnable) {
            isDrag = false;
        }
        
        if (LevelTouch.DragCharacterEnable && SingletonWindow<LevelWindow>.Instance.IsOpened) {
            if (Input.GetMouseButtonDown (0)) {
                // The rect test uses screen pixels, as Input.mousePosition does.
                if (SingletonWindow<LevelWindow>.Instance.GetCharacterRect ().Contains (Input.mousePosition)) {
                    oldPosition = Input.mousePosition;
                    isDrag = true;
                }
            }

            if (Input.GetMouseButtonUp(0)) {
                // Press at x=100 and release at x=150 gives 50, over 20 and positive, so
                // ScrollToLeft runs; release at x=90 gives -10 and does nothing.
                float interval = Input.mousePosition.x - oldPosition.x;
                if (isDrag && Mathf.Abs (interval) > 20f) {
                    if (interval > 0) {
                        SingletonWindow<LevelWindow>.Instance.ScrollToLeft();
                    } else {
                        SingletonWindow<LevelWindow>.Instance.ScrollToRight();
                    }
                }
                // Reset on every release, whether or not a scroll happened.
                isDrag = false;
            }
        }
    }
}
