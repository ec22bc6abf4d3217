// Unity Standard Assets image effects stand-in: ImageEffectBase, the base of the camera image effects. Draws nothing.
using UnityEngine;

/// <summary>A camera image effect.</summary>
[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour { }
