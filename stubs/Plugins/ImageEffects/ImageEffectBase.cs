// Unity Standard Assets image effects stand-in: ImageEffectBase, the base of the camera image effects. Draws nothing.
using UnityEngine;

/// <summary>A camera image effect: a shader and the material made from it.</summary>
[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;

    Material m_material;

    protected Material material
    {
        get
        {
            if (m_material == null && shader != null) m_material = new Material(shader) { hideFlags = HideFlags.HideAndDontSave };
            return m_material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_material != null) DestroyImmediate(m_material);
        m_material = null;
    }
}
