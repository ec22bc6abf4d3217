/*
 * Scrolls this object along local z in response to one-finger drags, with inertia after release.
 * Update clamps every move between BottomPosition and TopPosition, keeping x at 0 and y at
 * CameraHeight. On release, the last drag speed is replayed each frame while the jiansu coroutine
 * decays it to zero; a new touch stops the replay. Each frame also toggles the map window's unlock
 * tip by depth. It asks LevelManager to move to the next or previous block when the view crosses
 * either end of the current block.
 */
using UnityEngine;

public class LevelDragMap : MonoBehaviour {


    private bool mousePressStatus;
    private bool smoothStatus;
    private float mouseY;
    private float smoothDistance;
    /// <summary>
    /// Static switch that turns off dragging and inertia while false.
    /// </summary>
    public static bool mScroll = true;
    private bool isForward = true;

    public float verticalSpeed = 3.0f;

    public float ScrollFactor = 30;
    private string strScrollFator = "30";
    public float DragFactor = 0.7f;
    private string strDragFator = "0.7";


    public float DragSensitivity = 0.2f;
    public string strDragSensitivity = "0.2";

    public float MaxSpeed = 60;
    private string strMaxSpeed = "60";
    private string startspeed = "0";

    private float mScrollSpeed;
    private float TopPosition = 240f;
    public static float BottomPosition = -60f;
    public static float CameraHeight = 47.1f;

    private float UnlockTipPosition = 200f;


    // Use this for initialization
    void Start() {		
		// Start overrides the inspector values; ScrollFactor ends at 22 rather than its field
		// default of 30.
		DragFactor = 0.7f;
        ScrollFactor = 22;
        MaxSpeed = 60;
    }


    void Update() {

        if (0 < Input.touchCount) {
            Touch operatorTouch = Input.GetTouch(0);

            if (operatorTouch.phase == TouchPhase.Began) {
                smoothStatus = false;
            }

            if (mScroll) {
                Touch oTouch = Input.GetTouch(0);
                if (oTouch.phase == TouchPhase.Moved) {
                    float num = Input.GetAxis("Mouse Y") * DragFactor;

                    // Axis steps under DragSensitivity, measured after DragFactor, are dropped, so
                    // tiny finger movements do not shift the view.
                    if (Mathf.Abs(num) < DragSensitivity) {
                        num = 0;
                    }

                    float z = transform.localPosition.z - num;
                    if (z > TopPosition)
                    {
                        z = TopPosition;
                    }
                    else if (z < BottomPosition)
                    {
                        z = BottomPosition;
                    }
                    transform.localPosition = new Vector3(0, CameraHeight, z);

                    // Speed comes from the finger's pixel delta per second, scaled by 0.1 and
                    // clamped to ±MaxSpeed: a 10-pixel move in 0.016 s gives 62.5, clamped to 60.
                    mScrollSpeed = (float)Input.GetTouch(0).deltaPosition.y / Time.deltaTime * 0.1f;

                    if (mScrollSpeed > MaxSpeed) {
                        mScrollSpeed = MaxSpeed;
                    }
                    else if (mScrollSpeed < -MaxSpeed) {
                        mScrollSpeed = -MaxSpeed;
                    }

                }
            }


            if (mScroll) {


                if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                    smoothStatus = true;
                    startspeed = mScrollSpeed.ToString();
                    // Each release starts a new decay coroutine.
                    StartCoroutine(jiansu());
                }
            }

        }

        if (mScroll
            && smoothStatus
                && mScrollSpeed != 0) {

            // Positive speed lowers z, the same direction as a positive drag above.
            float z = transform.localPosition.z - mScrollSpeed * Time.deltaTime;
            if (z > TopPosition)
            {
                z = TopPosition;
            }
            else if (z < BottomPosition)
            {
                z = BottomPosition;
            }
            transform.localPosition = new Vector3(0, CameraHeight, z);
        }


        if (SingletonWindow<MapWindow>.Instance.UnOpenTip != null)
        {
            // The unlock tip shows once z passes 200.
            if (transform.localPosition.z > UnlockTipPosition)
            {
                SingletonWindow<MapWindow>.Instance.UnOpenTip.SetActive(true);
            }
            else
            {
                SingletonWindow<MapWindow>.Instance.UnOpenTip.SetActive(false);
            }
        }


        if (LevelManager.Instance.InitComplete)
        {
            float tempz = transform.localPosition.z;
            // z + 55 is compared with the current block's span; passing its end moves forward, and
            // falling below its start moves back.
            if (tempz + 55 > LevelManager.Instance.CurrentBlockEndPoint)
            {
                Debug.Log("+++++++++++++++++++++" + (tempz + 55) + " " + LevelManager.Instance.CurrentBlockEndPoint);
                LevelManager.Instance.MoveForward();
            }

            if (tempz + 55 < LevelManager.Instance.CurrentBlockStartPoint)
            {
                LevelManager.Instance.MoveBack();
            }

        }
    }



    System.Collections.IEnumerator jiansu() {
        // Every 0.1 s the speed moves ScrollFactor closer to zero and stops there; with 22, a
        // speed of 60 goes 38, 16, 0, so inertia lasts about 0.3 s.
        while (mScrollSpeed != 0) {
            if (mScrollSpeed > 0) {
                mScrollSpeed -= ScrollFactor;

                if (mScrollSpeed < 0) {
                    mScrollSpeed = 0;
                }
            }
            else if (mScrollSpeed < 0) {
                mScrollSpeed += ScrollFactor;

                if (mScrollSpeed > 0) {
                    mScrollSpeed = 0;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

}
