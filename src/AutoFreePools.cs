/*
 * Removes this component once delayTime seconds have passed; OnDestroy then hands the GameObject
 * to CachePools.Free.
 */
using UnityEngine;

public class AutoFreePools : MonoBehaviour
{
    public float    delayTime;
    private float   m_elapsedTime;
    void OnDestroy()
    {
        Singleton<CachePools>.Instance.Free(gameObject);
    }

    void Update()
    {
        m_elapsedTime +=Time.deltaTime;
        if(m_elapsedTime>=delayTime)
        {
            GameObject.Destroy(this);
        }
    }
}
