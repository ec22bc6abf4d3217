/*
 * InputMgr is a MonoBehaviour singleton that turns pointer input into static events: swipes and
 * double taps through OnTouchEvent, single taps with their screen point through OnTouchTapEvent,
 * and horizontal drag amounts through OnTouchMoveEvent. Each frame Update runs HandleMouse, which
 * records a press into _currentSwipe and reports drag deltas while the press is held. On release
 * it classifies the gesture with AnalyzeSwipe. HandleTouch gives the same drag reporting for
 * touches, measured in world units, and HandleAccelerometer smooths the device tilt into the
 * static acceleration field.
 */
using UnityEngine;
using System;

public class InputMgr : MonoBehaviour
{
	//单例
	public static InputMgr Instance;
	//当前输入类型
	public static InputType currInputType = InputType.Touch;
	//输入类型
	public enum InputType
	{
		Touch = 0,				//触摸
		Acceleration            //重力感应
	};
	//触摸事件事件
	public static event System.Action<TouchType> OnTouchEvent;
	public enum TouchType
	{
		Tap = 0,					//点击
		DoubleTap,					//双击
		LongPress,					//长按
		SwipeUp,						//上滑
		SwipeLeft,					//左滑
		SwipeRight,                   //右滑
		SwipeDown					//下滑
	};
	//触摸滑动参数
	[System.Serializable]
    public class SwipeParams
	{
		/// <summary>
		/// maxDoubleTap is in seconds, compared with Time.time, and minDistance is in world units
		/// measured at depth 2 in front of currentCamera.
		/// </summary>
		public float maxDoubleTap = .3f;		//最大双击间隔
		public float minDistance = 0.1f;             //最小滑动距离
	};
	//优化手机经常滑动到胯骨的情况
	private float upAddition = 0.2f;
	//滑动方向
	public enum SwipeDir
	{
		No = 0,
		Lt,
		Rt,
		Up,
		Dn
	};
	//一次滑动的结构
	struct Swipe
	{
		/// <summary>
		/// While started is true, each frame sends a drag delta to OnTouchMoveEvent, and release
		/// clears it.
		/// </summary>
		public bool started;
		public bool touched;
		public float beginTime;
		public float endTime;
		public Vector2 beginPoint;
		public Vector2 endPoint;
		public Vector2 lastPoint;
	};
	//当前滑动
	private Swipe _currentSwipe;
	//上次点击时间
	private float _lastTapTime;
	/// <summary>
	/// currentCamera must be assigned before any release or touch, because AnalyzeSwipe and
	/// HandleTouch dereference it.
	/// </summary>
	public Camera currentCamera;
	//acceleration
	public static Vector3 acceleration;
	/// <summary>
	/// accelerationDamping is the Lerp factor per frame: 0 never moves the value and 1 jumps
	/// straight to the new reading.
	/// </summary>
	public float accelerationDamping;
	public SwipeParams swipeParams;
	//touch event
	public static event System.Action<float> OnTouchMoveEvent;
	public static event System.Action<Vector2> OnTouchTapEvent;

	//分析滑动方向
	private SwipeDir AnalyzeSwipe(Swipe swipe)
	{
		//相对于摄像机的世界坐标系确定滑动方向
		Vector3 orgWorldPos = currentCamera.ScreenToWorldPoint(new Vector3(swipe.beginPoint.x, swipe.beginPoint.y, 2));
		// The distance threshold uses world positions, so its on-screen size depends on the
		// camera, while the direction below uses raw screen pixels.
		Vector3 dstWorldPos = currentCamera.ScreenToWorldPoint(new Vector3(swipe.endPoint.x, swipe.endPoint.y, 2));
        
		//判断距离
		if (Vector3.Distance(dstWorldPos, orgWorldPos) < swipeParams.minDistance)
			return SwipeDir.No;
		//滑动方向
		Vector3 dt = swipe.endPoint - swipe.beginPoint;
		//计算各方向的余弦长
		SwipeDir ret = SwipeDir.No;
	    
		// The direction with the largest projection wins. Up must exceed 0 + upAddition, and every
		// later direction must beat the best so far, so ties keep the earlier one. Example: dt =
		// (30, 40) gives Up at 40; down is -40 and left is -30, and right at 30 does not beat 40,
		// so Up is kept.
		float dist = 0.0f;
		var tmp = Vector3.Dot(dt, Vector3.up);
		if (tmp > dist + upAddition)
		{
			dist = tmp;
			ret = SwipeDir.Up;
		}
		tmp = Vector3.Dot(dt, Vector3.down);
		if (tmp > dist)
		{
			dist = tmp;
			ret = SwipeDir.Dn;
		}

		tmp = Vector3.Dot(dt, Vector3.left);
		if (tmp > dist)
		{
			dist = tmp;
			ret = SwipeDir.Lt;
		}
		tmp = Vector3.Dot(dt, Vector3.right);
		// Right is tested last, so dist no longer needs updating.
		if (tmp > dist)
			ret = SwipeDir.Rt;

		return ret;
	}

	//加速度处理
	private void HandleAccelerometer()
	{
		if (currInputType == InputType.Acceleration)
		{
			var acc = Input.acceleration;
			acc.Normalize();
			// The reading is normalized first, so only the tilt direction is smoothed and not its
			// strength.
			acceleration.x = Mathf.Lerp(acceleration.x, acc.x, accelerationDamping);
			acceleration.y = Mathf.Lerp(acceleration.y, acc.y, accelerationDamping);
			acceleration.z = Mathf.Lerp(acceleration.z, acc.z, accelerationDamping);
		}
	}
	//鼠标操作处理
	private void HandleMouse()
	{
		//开始一次滑动
		if (Input.GetMouseButtonDown(0))
		{
			_currentSwipe.started = true;
			_currentSwipe.beginTime = Time.time;
			_currentSwipe.beginPoint = Input.mousePosition;
			// lastPoint starts at the press point, so the drag delta on the press frame is 0.
			_currentSwipe.lastPoint = Input.mousePosition;
		}
		//滑动结束
		if (Input.GetMouseButtonUp(0))
		{
			_currentSwipe.endTime = Time.time;
			_currentSwipe.endPoint = Input.mousePosition;
			// endPoint has to be set before AnalyzeSwipe, which compares it with beginPoint.
			var dir = AnalyzeSwipe(_currentSwipe);
			//滑动操作
			if (dir != SwipeDir.No)
			{
				//监听方向事件
				OnSwipe(dir);
				// A swipe clears started here and a tap clears it below, so the move
				// handler stops reporting once the button is up.
				_currentSwipe.started = false;
			}
			//点击操作
			else
			{
				//双击
				if (Time.time - _lastTapTime < swipeParams.maxDoubleTap)
				{
					// The earlier tap already raised OnTap, so a double tap produces a tap event
					// followed by a double-tap event.
					OnDoubleTap();
				}
				//点击
				else
				{
					OnTap(_currentSwipe.endPoint);
				}
				// The tap time is updated after a double tap as well, so three quick taps give
				// tap, double tap, double tap.
				_lastTapTime = Time.time;
				_currentSwipe.started = false;
			}
			if (OnTouchMoveEvent != null)
			{
				// A delta of 0 on release tells listeners the drag has ended, and because started
				// is already false no further move is sent.
				OnTouchMoveEvent(0);
			}
		}
		//正在滑动，控制摄像机正在移动
		if(_currentSwipe.started && OnTouchMoveEvent != null)
		{
			// This delta is per frame in screen pixels along x, because lastPoint is updated after
			// each report.
			float dif = Input.mousePosition.x - _currentSwipe.lastPoint.x ;
               
			OnTouchMoveEvent(dif);
			_currentSwipe.lastPoint = Input.mousePosition;
		}
	}

	//触屏操作
	private  void HandleTouch()
	{
		// Only the first touch is read, and during a drag beginPoint is overwritten every frame,
		// so it acts as the previous point.
		if (Input.touchCount > 0)
		{
			//第一次下点
			var touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
               _currentSwipe.started = true;
			   _currentSwipe.touched = true;
			   _currentSwipe.beginPoint = touch.position;
               _currentSwipe.beginTime = Time.time;

			}
			

			if (OnTouchMoveEvent != null)
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					OnTouchMoveEvent(0);
				}
				else
				{
					Vector3 orgWorldPos = currentCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 2));

					Vector3 orgWorldPos1 = currentCamera.ScreenToWorldPoint(new Vector3(_currentSwipe.beginPoint.x, _currentSwipe.beginPoint.y, 2));
					Vector3 dt = orgWorldPos - orgWorldPos1;
					
					// Projecting onto world right keeps only the horizontal world-space movement
					// since the last frame.
					float dist = Vector3.Dot(dt, Vector3.right);
					OnTouchMoveEvent(dist);
					_currentSwipe.beginPoint = touch.position;
				}
				
			}
		}

	}

	//双击
	private void OnDoubleTap()
	{
		if (OnTouchEvent != null)
		{
			OnTouchEvent(TouchType.DoubleTap);
		}
	}

	//滑动
	private void OnSwipe(SwipeDir swipeDir)
	{
		if (OnTouchEvent != null)
		{
			// SwipeDir.No matches no case, so it raises nothing.
			switch (swipeDir)
			{
				case SwipeDir.Lt:
					OnTouchEvent(TouchType.SwipeLeft);
					break;
		
				case SwipeDir.Rt:
					OnTouchEvent(TouchType.SwipeRight);
					break;

				case SwipeDir.Up:
					OnTouchEvent(TouchType.SwipeUp);
					break;
			
				case SwipeDir.Dn:
					OnTouchEvent(TouchType.SwipeDown);
					break;
			}
		}
	}

    //点击
    private void OnTap(Vector2 point)
    {
		if (OnTouchTapEvent != null)
		{
			OnTouchTapEvent(point);
		}
    }

	void Awake()
	{
		// Instance is the most recent instance to run Awake.
		Instance = this;
	}

	// Update is called once per frame
	void Update()
	{
		HandleMouse();
	}
}
