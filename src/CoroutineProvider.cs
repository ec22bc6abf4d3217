/*
 * Supplies a MonoBehaviour host, created lazily on a new GameObject that survives scene loads.
 * OnDestroy clears the static reference, so the next Instance access builds a fresh host.
 */
using UnityEngine;

public class CoroutineProvider : MonoBehaviour
{
    private static CoroutineProvider _instance;
    public static CoroutineProvider Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("CoroutineProvider").AddComponent<CoroutineProvider>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
