/*
 * Shows a frame-rate readout. Update counts frames, and once more than a second of real time has
 * passed it writes milliseconds per frame and frames per second to InfoLabel.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	public static FPS Instance;
	public UILabel InfoLabel;
	private float _lastInterval;
	private int _frames;
	private float _updateInterval = 1;

	public void Show(bool show)
	{
		InfoLabel.enabled = show;
		enabled = show;
	}
	
	void Start()
	{
		if (InfoLabel == null)
		{
			enabled = false;
		}
		else
		{
			_lastInterval = Time.realtimeSinceStartup;
			_frames = 0;
		}
	}
	
	void Update()
	{
		++_frames;
		float t = Time.realtimeSinceStartup;
		if (t > _lastInterval + _updateInterval)
		{
			// Example: 45 frames over 1.02 s gives 44.12 FPS and 22.7 ms. Real time is used, so
			// time scaling does not change the figures.
			float fps = _frames / (t - _lastInterval);
			float ms = 1000f / Mathf.Max(fps, 0.00001f);
			InfoLabel.text = ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS";
			_frames = 0;
			_lastInterval = t;
		}
	}
}
