/*
 * Shows one level marker's lock state and star count, using three yellow and three grey star
 * children and the Level_dunzi0N models. Start collects the stars and applies the state set
 * beforehand, and SetState can change it later.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {

    public int id;
    public int type = 1;
    /// <summary>
    /// -1代表级未解锁
    /// 0代表级已解锁
    /// </summary>
    public int state = -1;
    public int open = 1;
    public int dunzi_type = 1;


    private Transform[] _yellowstar = new Transform[3];
    private Transform[] _greystar = new Transform[3];

    // Use this for initialization
    void Start () {

        for (int i = 0; i < 3; i++)
        {
            _yellowstar[i] = transform.Find("Level_yellow_xingxing" + i);
            _greystar[i] = transform.Find("Level_gray_xingxing" + i);
        }

        SetState(state);
    }


    /// <summary>
    /// State -1 shows the Level_dunzi06 model with no stars. States 0 to 3 show the model chosen by
    /// dunzi_type and that many yellow stars, grey for the rest, so 2 gives yellow, yellow, grey.
    /// Only three stars exist.
    /// </summary>
    public void SetState(int level_state)
    {
        state = level_state;
        if (level_state == -1)
        {
            transform.Find("Level_dunzi01").gameObject.SetActive(false);
            transform.Find("Level_dunzi06").gameObject.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                _yellowstar[i].gameObject.SetActive(false);
                _greystar[i].gameObject.SetActive(false);
            }
        }
        else
        {
            transform.Find("Level_dunzi01").gameObject.SetActive(false);
            transform.Find("Level_dunzi06").gameObject.SetActive(false);
            // 01 and 06 are hidden first, so this re-enables whichever model dunzi_type names,
            // including 01.
            transform.Find("Level_dunzi0" + dunzi_type).gameObject.SetActive(true);
            for (int i = 0; i < level_state; i++)
            {
                _yellowstar[i].gameObject.SetActive(true);
                _greystar[i].gameObject.SetActive(false);
            }

            for (int i = level_state; i < 3; i++)
            {
                _yellowstar[i].gameObject.SetActive(false);
                _greystar[i].gameObject.SetActive(true);
            }
        }
    }
}
