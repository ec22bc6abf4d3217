/*
 * Keeps a camera rig trailing a target every frame and exposes the child Camera's settings,
 * including a HOTween tween of its field of view. Awake stores the instance in the static Instance
 * and finds that camera, so the setters need Awake to have run first.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Core;

public class CityCamera : MonoBehaviour{

    private static CityCamera _instance;

    public Transform target;
    public Vector3 offsetPos;
    public Vector3 targetPos;
    [HideInInspector] public  Camera cam;

    Transform _cachedTr;

    void Awake(){
        _instance = this;
        _cachedTr = transform;
        cam = GetComponentInChildren<Camera>();
    }
    void OnDestroy(){
        _instance = null;
    }
    void LateUpdate(){
        if (target == null) return;

        // Rotating the offset by the target's rotation keeps the camera in the same place relative
        // to the target as the target turns.
        _cachedTr.position = target.position + (target.rotation * offsetPos);

        _cachedTr.LookAt(target.position + targetPos);
    }

    public void SetBackgroundColor(Color c) {
        cam.backgroundColor = c;
    }

    public void SetDepth(float depth) {
        cam.depth = depth;
    }

    public void SetFOV(float fov) {
        cam.fieldOfView = fov;
    }

    public void TweenFieldOfView(float time, float targetFOV) {
        HOTween.To(cam, time,
            new TweenParms()
            .Prop("fieldOfView", targetFOV));
    }

    public static CityCamera Instance {
        get {
            return _instance;
        }
    }

}
