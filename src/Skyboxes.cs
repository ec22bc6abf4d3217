/*
 * Each frame, switches the visible skybox and fades far-scene backdrops according to the current
 * scene type. In terrain scenes, the far scene named after the terrain piece under both tracked
 * transforms fades in and the others fade out. Other scene types show their fixed skybox with no
 * far scene. Each far scene has one coroutine slot in m_transitionJobHandles, indexed like
 * farScenes, so a new fade stops the one already running on that object, and OnDestroy stops any
 * that remain.
 */
using System.Collections;
using UnityEngine;

public class Skyboxes : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one referenced.
    /// </summary>
    public static Skyboxes Instance;
    public Transform cachedTr;
    public Transform farSceneCachedTr;
    public Transform[] farScenes;
    public Transform[] skyboxes;

    /// <summary>
    /// One running fade per far scene, parallel to farScenes. It is sized in Awake, so farScenes
    /// must be assigned by then.
    /// </summary>
    IEnumerator[] m_transitionJobHandles;
    string m_curFarScene = string.Empty;
    string m_curSkybox = string.Empty;

    void Awake()
    {
        Instance = this;
        m_transitionJobHandles = new IEnumerator[farScenes.Length];
    }

    void Start()
    {
    }

    void Update()
    {
        switch (Singleton<SceneHelper>.Instance.type)
        {
            case SceneController.Types.Terrain:
                {
                    PieceController pc = TerrainController.Instance.FindByPos(cachedTr.position);
                    PieceController pc2 = TerrainController.Instance.FindByPos(farSceneCachedTr.position);

                    // If either transform is off the terrain, the far scene stays as it was.
                    if (pc != null && pc2 != null)
                    {
                        // A piece name selects a far scene only when both points lie on the same
                        // piece; straddling two pieces fades all of them out.
                        if (pc.name == pc2.name)
                        {
                            ActiveFarScenes(pc.name);
                        }
                        else
                        {
                            ActiveFarScenes(string.Empty);
                        }
                    }

                    ActiveSkybox("Skybox_Terrain");
                }
                break;
            case SceneController.Types.Rainbow:
                ActiveFarScenes(string.Empty);
                ActiveSkybox("Skybox_Rainbow");
                break;
            case SceneController.Types.Storm:
                ActiveFarScenes(string.Empty);
                ActiveSkybox("Skybox_Storm");
                break;
            default:
                ActiveFarScenes(string.Empty);
                ActiveSkybox(string.Empty);
                break;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_transitionJobHandles.Length; i++)
        {
            if (m_transitionJobHandles[i] != null)
            {
                StopCoroutine(m_transitionJobHandles[i]);
                m_transitionJobHandles[i] = null;
            }
        }
    }

    void ActiveFarScenes(string name)
    {
        // These calls repeat every frame, so this early return keeps fades from restarting.
        if (m_curFarScene == name)
        {
            return;
        }

        for (int i = 0; i < farScenes.Length; i++)
        {
            if (farScenes[i].name == name)
            {
                if (m_transitionJobHandles[i] != null)
                {
                    StopCoroutine(m_transitionJobHandles[i]);
                }

                m_transitionJobHandles[i] = TransitionJob(farScenes[i], true);
                StartCoroutine(m_transitionJobHandles[i]);
            }
            else if (farScenes[i].gameObject.activeSelf)
            {
                if (m_transitionJobHandles[i] != null)
                {
                    StopCoroutine(m_transitionJobHandles[i]);
                }

                m_transitionJobHandles[i] = TransitionJob(farScenes[i], false);
                StartCoroutine(m_transitionJobHandles[i]);
            }
        }

        m_curFarScene = name;
    }

    void ActiveSkybox(string name)
    {
        // Skyboxes switch instantly, with no fade.
        if (m_curSkybox == name)
        {
            return;
        }

        for (int i = 0; i < skyboxes.Length; i++)
        {
            if (skyboxes[i].name == name)
            {
                skyboxes[i].gameObject.SetActive(true);
            }
            else if (skyboxes[i].gameObject.activeSelf)
            {
                skyboxes[i].gameObject.SetActive(false);
            }
        }

        m_curSkybox = name;
    }

    IEnumerator TransitionJob(Transform trans, bool InOut)
    {
        // Reading renderer.material gives this renderer its own material instance, so fading one
        // far scene does not touch others that share the material.
        Material material = trans.renderer.material;
        Color color = material.GetColor("_Color");

        if (InOut)
        {
            trans.gameObject.SetActive(true);
            color.a = 0;

            // Alpha rises by twice deltaTime per frame, so a full fade takes about 0.5 s. A
            // fade-in always restarts from 0 and a fade-out from 1, even when it interrupts the
            // opposite fade.
            while (color.a < 1.0f)
            {
                color.a += Time.deltaTime * 2.0f;
                color.a = Mathf.Min(color.a, 1f);
                material.SetColor("_Color", color);
                yield return null;
            }
        }
        else
        {
            color.a = 1.0f;

            while (color.a > 0.0f)
            {
                color.a -= Time.deltaTime * 2.0f;
                color.a = Mathf.Max(color.a, 0f);
                material.SetColor("_Color", color);
                yield return null;
            }

            // The object is deactivated only after alpha reaches 0, so a fade stopped before then
            // leaves it active.
            trans.gameObject.SetActive(false);
        }
    }
}
