/*
 * Parses two JSON texts into per-layer camera operations: data_start fills slot 0 and data_over
 * fills slot 1. Each of the layers keyed "1", "2" and "3" holds a JSON string that is parsed again
 * for cameraDataId, transitionMode and an optional lerpTime. Init must be called before the arrays
 * are read. An empty text only logs a warning and leaves that slot false and zero. For the over
 * slot, auto_over equal to 1 sets callBackType from the layers present.
 */
using System;
using UnityEngine;
using LitJson;

public class ConfigCameraState : ConfigBase {
	public int id;
	public string name;
	public int auto_over;
	public string data_start;
	public string data_over;
	public int callBackType;

	/// <summary>
	/// Each two-element array is indexed by slot, 0 for start and 1 for over. The Operate flag
	/// marks whether that layer has data in that slot.
	/// </summary>
	public bool[] rootOperate = new bool[2];
	public int[] rootCameraDataId = new int[2];
	public CameraController.TransitionMode[] rootTransitionMode = new CameraController.TransitionMode[2];
	public float[] rootLerpTime = new float[2];

	public bool[] secRootOperate = new bool[2];
	public int[] secRootCameraDataId = new int[2];
	public CameraController.TransitionMode[] secRootTransitionMode = new CameraController.TransitionMode[2];
	public float[] secRootLerpTime = new float[2];

	public bool[] thdRootOperate = new bool[2];
	public int[] thdRootCameraDataId = new int[2];
	public CameraController.TransitionMode[] thdRootTransitionMode = new CameraController.TransitionMode[2];
	public float[] thdRootLerpTime = new float[2];

	public void Init() {
		_init(data_start,0);
		_init(data_over,1);
	}

	private void _init(string jsonStr,int index) {
		if(string.IsNullOrEmpty(jsonStr)) {
			Logger.Warning("ConfigCameraState jsonStr is empty! index = {0}",index);
			return;
		}

		JsonReader reader = new JsonReader(jsonStr);
		JsonData jd = JsonMapper.ToObject(reader);

		JsonReader tmpReader = null;
		JsonData tmpJD = null;

		if(jd.Keys.Contains("1")) {
			rootOperate[index] = true;
			tmpReader = new JsonReader((string)jd["1"]);
			tmpJD = JsonMapper.ToObject(tmpReader);
			rootCameraDataId[index] = (int)tmpJD["cameraDataId"];
			rootTransitionMode[index] = (CameraController.TransitionMode)((int)tmpJD["transitionMode"]);
			// lerpTime falls back to 0.5 when absent. cameraDataId and transitionMode are read
			// without a presence check.
			rootLerpTime[index] = (tmpJD.Keys.Contains("lerpTime") == false) ? 0.5f : (float)((double)tmpJD["lerpTime"]);
		}

		if(jd.Keys.Contains("2")) {
			secRootOperate[index] = true;
			tmpReader = new JsonReader((string)jd["2"]);
			tmpJD = JsonMapper.ToObject(tmpReader);
			secRootCameraDataId[index] = (int)tmpJD["cameraDataId"];
			secRootTransitionMode[index] = (CameraController.TransitionMode)((int)tmpJD["transitionMode"]);
			secRootLerpTime[index] = (tmpJD.Keys.Contains("lerpTime") == false) ? 0.5f : (float)((double)tmpJD["lerpTime"]);

			// Only the over slot with auto_over 1 sets the callback. Layer 3 is checked after
			// layer 2, so when both are present OVER_THDRCAM is the final value.
			if(auto_over == 1 && index == 1) {
				callBackType = (int)CAMERA_CALLBACK_TYPE.OVER_SRCAM;
			}
		}

		if(jd.Keys.Contains("3")) {
			thdRootOperate[index] = true;
			tmpReader = new JsonReader((string)jd["3"]);
			tmpJD = JsonMapper.ToObject(tmpReader);
			thdRootCameraDataId[index] = (int)tmpJD["cameraDataId"];
			thdRootTransitionMode[index] = (CameraController.TransitionMode)((int)tmpJD["transitionMode"]);
			thdRootLerpTime[index] = (tmpJD.Keys.Contains("lerpTime") == false) ? 0.5f : (float)((double)tmpJD["lerpTime"]);

			if(auto_over == 1 && index == 1) {
				callBackType = (int)CAMERA_CALLBACK_TYPE.OVER_THDRCAM;
			}
		}
	}
}
