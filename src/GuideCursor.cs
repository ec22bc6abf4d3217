/*
 * Keeps the cursor animation playing when game time is scaled, such as at time scale 0.
 */
using UnityEngine;

public class GuideCursor : MonoBehaviour
{
    public Animator animator;

    private void Start()
    {
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }
}
