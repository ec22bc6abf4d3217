// Unity engine stand-in: cameras, renderers, materials, textures and other art. Nothing is drawn;
// the stand-ins keep the values set on them. Camera projects points for touches and rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 4;
        public int height { get; set; } = 4;
    }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; m_colors = new Dictionary<string, Color>(source.m_colors); }

        public Texture mainTexture { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        Material[] m_instances;

        /// <summary>Instanced materials, made on first access as Unity does ("name (Instance)").</summary>
        public Material[] materials
        {
            get
            {
                if (m_instances == null)
                {
                    m_instances = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                }
                // The stored array itself is returned, so writing an element changes this
                // renderer. Unity's getter hands back a new copy of the array on each call.
                return m_instances;
            }
            // Setting materials, or material below, replaces only the instances, and
            // sharedMaterials keeps the old ones. In Unity the assigned materials become the
            // renderer's shared materials.
            set { m_instances = value; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { materials = new[] { value }; }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>A camera: perspective projection onto a Screen.width x Screen.height screen.</summary>
    public class Camera : Behaviour
    {
        public float depth;
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;

        /// <summary>The enabled camera tagged MainCamera, as in Unity.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x, y;
            if (orthographic)
            {
                x = local.x / (orthographicSize * aspect);
                y = local.y / orthographicSize;
            }
            else
            {
                float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                x = local.x / (z * t * aspect);
                y = local.y / (z * t);
            }
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = position.x / Screen.width * 2f - 1f;
            float y = position.y / Screen.height * 2f - 1f;
            Vector3 local;
            if (orthographic) local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, position.z);
            else
            {
                float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                local = new Vector3(x * t * aspect * position.z, y * t * position.z, position.z);
            }
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, orthographic ? 0f : 1f));
            // For a perspective camera the ray starts at the camera position, and for an
            // orthographic one it starts on the camera's own plane. Unity starts the ray on the
            // near clip plane, which this camera does not have.
            Vector3 origin = orthographic ? near : transform.position;
            Vector3 direction = orthographic ? transform.forward : near - transform.position;
            return new Ray(origin, direction);
        }
    }
}
