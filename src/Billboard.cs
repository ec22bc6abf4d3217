/*
 * Every frame, turns the object to match the assigned camera, or Camera.main if none is assigned,
 * combined with the local rotation captured at Start.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public Camera camera;
	Quaternion direction = new Quaternion();

	
	void Start()
	{
		direction.x = transform.localRotation.x;
		direction.y = transform.localRotation.y;
		direction.z = transform.localRotation.z;
		direction.w = transform.localRotation.w;
	}

	void Update()
	{
		Camera cam = null;
		if (camera != null)
		{
			cam = camera;
		}
		else
		{
			cam = Camera.main;
            // With no camera available, the frame is skipped and the rotation is left unchanged.
            if ( !cam ) return;
		}

		transform.rotation = cam.transform.rotation * direction;
	}
}
