/*
 * Each frame, unless time is paused or no player exists, this places the object at the player's z,
 * with x fixed at 0 and y at the scene's fly height for the player's position.
 */
using UnityEngine;

public class FollowInZ : MonoBehaviour
{
    public Transform target;
    
    [HideInInspector]
    public Transform cachedTr;
    
    Vector3 _position;
    
    void Awake()
    {
        cachedTr = transform;
        _position = Vector3.zero;
    }
    
    void Update()
    {
        if (Time.timeScale == 0 || Player.Instance == null)
        {
            return;
        }
        
        // When the player transform changes, that frame only adopts it as the target and moves
        // nothing.
        if (target != Player.Instance.cachedTr)
        {
            target = Player.Instance.cachedTr;
            return;
        }
        
        _position = target.position;
        _position.x = 0;
        _position.y = Singleton<SceneHelper>.Instance.GetCurFlyHeight(Player.Instance.cachedTr.position);
        cachedTr.position = _position;
    }
}
