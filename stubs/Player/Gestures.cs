// Player stand-in: the typed swipe and tap, played as a finger on the screen through Input (a press,
// moves and a release over a few frames), as a device's touch screen delivers them.
using UnityEngine;

public static class Gestures
{
    public static bool Swipe(string direction)
    {
        Vector3 center = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f);
        Vector3 d;
        switch (direction)
        {
            case "left": d = Vector3.left; break;
            case "right": d = Vector3.right; break;
            case "up": d = Vector3.up; break;
            case "down": d = Vector3.down; break;
            default: return false;
        }
        Input.QueueMouseDown(center);
        for (int i = 1; i <= 4; i++) Input.QueueMouseMove(center + d * (75f * i));
        Input.QueueMouseUp(center + d * 300f);
        return true;
    }

    /// <summary>A touch at the object's point on the screen, as the main camera sees it.</summary>
    public static bool Tap(GameObject go)
    {
        Camera cam = Camera.main;
        if (cam == null) return false;
        Collider c = go.GetComponentInChildren<Collider>();
        Vector3 p = cam.WorldToScreenPoint(c != null ? c.bounds.center : go.transform.position);
        if (p.z <= 0f || p.x < 0f || p.y < 0f || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) return false;
        Input.QueueMouseDown(p);
        Input.QueueMouseUp(p);
        return true;
    }
}
