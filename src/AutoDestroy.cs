/*
 * Destroys its own GameObject delayTime seconds after Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float  delayTime;

    void Start ()
    {
        GameObject.Destroy(this.gameObject,delayTime);
    }
}
