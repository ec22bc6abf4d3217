using UnityEngine;

/// <summary> 
/// This class can enable particle systems to be paused (they don't simulate forward in time) 
/// and unpaused at will.  There are occasions where you would like to stop particle 
/// systems without actually destroying them. 
/// Deriving this class from ParticleSystem would make it unsealed, 
/// so I've included this function as a wrapper instead. 
/// </summary> 
[RequireComponent(typeof(ParticleSystem))]
public class UnpauseParticleSystem : MonoBehaviour
{
    #region Fields

    private float _timeAtLastFrame;
    private ParticleSystem _particleSystem;
    private float _deltaTime;

    #endregion

    #region Methods

    /// <summary> 
    /// Saves the time at the current frame, in real seconds, and caches 
    /// our particle system component for performance over a call to 
    /// GetComponent. 
    /// This method is called before the first update. 
    /// </summary> 
    public void Awake()
    {
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystem = this.gameObject.GetComponent<ParticleSystem>();
    }

    /// <summary> 
    /// Checks to see if our time scale is zero. If it is, it simulates 
    /// our particle system over the time since the last frame. 
    /// </summary> 
    public void Update()
    {
        // Real time is used because Time.deltaTime is zero while timeScale is zero.
        _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
        _timeAtLastFrame = Time.realtimeSinceStartup;

        // While paused, the system is advanced by hand without restarting, and Play keeps it from
        // sitting stopped; at normal time scale Unity drives it and this component does nothing.
        if (Time.timeScale == 0)
        {
            _particleSystem.Simulate(_deltaTime, false, false);
            _particleSystem.Play();
        }
    }

    #endregion
}
