/*
 * Turns the JSON text in data into a camera configuration chosen by type. Type 1 builds a
 * RootConfig of offsets and per-axis follow factors, 2 a SecondRootConfig with one special
 * behaviour, 3 a ThirdRootConfig driven by an animation state, and 4 a StoryConfig naming a story
 * animation and scene. Init must run after type, data, id, name and priority are filled, because
 * it reads them and then copies id, name and priority onto the config it built. Many missing keys
 * are logged with the id rather than stopping the parse.
 */
using UnityEngine;
using System;
using LitJson;
public class ConfigCameraData : ConfigBase {
	public int id;
	public int type;
	public string name;
	public int priority;
	public string data;
	/// <summary>
	/// Filled by Init, with a runtime type that matches type (RootConfig for 1 through StoryConfig
	/// for 4). It keeps its earlier value when Init builds nothing.
	/// </summary>
	public CameraController.Config config;

	public void Init() {
		// An empty data returns before the switch, so config and its configID, configName and
		// priority are left untouched.
		if(string.IsNullOrEmpty(data)) {
			Logger.Error("CameraData data can not be null!");
			return;
		}
		switch(type) {
			case 1:{
				CameraController.RootConfig rConfig = new CameraController.RootConfig();
				JsonReader reader = new JsonReader(data);
				JsonData jd = JsonMapper.ToObject(reader);
				// A missing transitionMode falls back to DEFAULT; any other value is cast straight to
				// the enum without a range check.
				rConfig.transitionMode = jd.Keys.Contains("transitionMode") == false ? CameraController.TransitionMode.DEFAULT : (CameraController.TransitionMode)((int)jd["transitionMode"]);
				if(jd.Keys.Contains("lookAt")) {
					// lookAt is read as an integer flag: 0 gives false and any other number gives
					// true. A missing key keeps the RootConfig default.
					rConfig.lookAt = ((int)jd["lookAt"])==0?false:true;
				} else {
					Logger.Error("ConfigCameraData json 未包含lookAt属性,id = {0}",id);
				}

				if(jd.Keys.Contains("positionOffset")) {
					// positionOffset is a comma-separated string such as "0,2.5,-4", which gives
					// Vector3(0, 2.5, -4). Any part count other than three is logged and the
					// offset keeps its default.
					string[] tmpPos = ((string)jd["positionOffset"]).Split(',');
					if(tmpPos.Length != 3) {
						Logger.Error("ConfigCameraData json positionOffset的属性未包含完整的3个配置,id = {0}",id);
					} else {
						rConfig.positionOffset = new Vector3(float.Parse(tmpPos[0]),float.Parse(tmpPos[1]),float.Parse(tmpPos[2]));
					}
				} else {
					Logger.Error("ConfigCameraData json 未包含positionOffset属性,id = {0}",id);
				}

				if(jd.Keys.Contains("rotationOffset")) {
					string[] rotPos = ((string)jd["rotationOffset"]).Split(',');
					if(rotPos.Length != 3) {
						Logger.Error("ConfigCameraData json rotationOffset的属性未包含完整的3个配置,id = {0}",id);
					} else {
						rConfig.rotationOffset = new Vector3(float.Parse(rotPos[0]),float.Parse(rotPos[1]),float.Parse(rotPos[2]));
					}
				} else {
					Logger.Error("ConfigCameraData json 未包含rotationOffset属性,id = {0}",id);
				}

				if(jd.Keys.Contains("XaxisModulus")) {
					// The factor is clamped into 0..1, so 1.7 becomes 1 and -0.3 becomes 0. A
					// clamped 0 turns that axis's follow off; anything above 0 keeps it on.
					rConfig.XaxisModulus = Mathf.Clamp01((float)((double)jd["XaxisModulus"]));
					rConfig.XaxisFollow = rConfig.XaxisModulus <= 0 ? false : true;
				} else {
					// With no key the axis follows fully: factor 1 and follow on.
					rConfig.XaxisModulus = 1f;
					rConfig.XaxisFollow = true;
				}

				if(jd.Keys.Contains("YaxisModulus")) {
					rConfig.YaxisModulus = Mathf.Clamp01((float)((double)jd["YaxisModulus"]));
					rConfig.YaxisFollow = rConfig.YaxisModulus <= 0 ? false : true;
				} else {
					rConfig.YaxisModulus = 1f;
					rConfig.YaxisFollow = true;
				}

				if(jd.Keys.Contains("ZaxisModulus")) {
					rConfig.ZaxisModulus = Mathf.Clamp01((float)((double)jd["ZaxisModulus"]));
					rConfig.ZaxisFollow = rConfig.ZaxisModulus <= 0 ? false : true;
				} else {
					rConfig.ZaxisModulus = 1f;
					rConfig.ZaxisFollow = true;
				}

				config = rConfig;
				break;
			}
			case 2:{
				CameraController.SecondRootConfig srConfig = new CameraController.SecondRootConfig();
				JsonReader reader = new JsonReader(data);
				JsonData jd = JsonMapper.ToObject(reader);
				srConfig.transitionMode = jd.Keys.Contains("transitionMode") == false ? CameraController.TransitionMode.DEFAULT : (CameraController.TransitionMode)((int)jd["transitionMode"]);
				// Only one special behaviour is taken, tested in key order 1 to 5 and then 0. The
				// value under the key is itself a JSON string that is parsed again, and jd is
				// replaced by that inner object. With none of these keys, specialBehaviour keeps
				// its default.
				if(jd.Keys.Contains("1")) {
					jd = JsonMapper.ToObject(new JsonReader((string)jd["1"]));
					srConfig.specialBehaviour = CameraController.CameraBehaviour.Spring;
					srConfig.springValue = (float)((double)jd["springValue"]);
				} else if(jd.Keys.Contains("2")) {
					jd = JsonMapper.ToObject(new JsonReader((string)jd["2"]));
					srConfig.specialBehaviour = CameraController.CameraBehaviour.Rotate;
					srConfig.maxRotateAngles = (float)((double)jd["maxRotateAngles"]);
					srConfig.rotateTime = (float)((double)jd["rotateTime"]);
					// rotateSpd is angle over time; for example, maxRotateAngles 90 with
					// rotateTime 0.5 gives 180.
					srConfig.rotateSpd = srConfig.maxRotateAngles / srConfig.rotateTime;
					string[] rotateAxis = ((string)jd["rotateAxis"]).Split(',');
					// Three or more parts are accepted here and anything past the third is
					// ignored, unlike the exact-three check used for type 1.
					if(rotateAxis.Length >=3) {
						srConfig.rotateAxis = new Vector3(float.Parse(rotateAxis[0]),float.Parse(rotateAxis[1]),float.Parse(rotateAxis[2]));
					} else {
						Logger.Error("ConfigCameraData json 未包含rotateAxis的3个完整配置,id = {0}",id);
					}
				} else if(jd.Keys.Contains("3")) {
					jd = JsonMapper.ToObject(new JsonReader((string)jd["3"]));
					srConfig.specialBehaviour = CameraController.CameraBehaviour.Shake;
					srConfig.shakeRange = (float)((double)jd["shakeRange"]);
					srConfig.shakeStrength = (float)((double)jd["shakeStrength"]);
					srConfig.maxShakeTime = (float)((double)jd["maxShakeTime"]);
				} else if(jd.Keys.Contains("4")) {
					jd = JsonMapper.ToObject(new JsonReader((string)jd["4"]));
					srConfig.specialBehaviour = CameraController.CameraBehaviour.Nearby;
					srConfig.nearPercent = (float)((double)jd["nearPercent"]);
					// A nearPercent of exactly 0 is raised to 0.01, so 0 never reaches the config.
					// nearTime defaults to 1 when absent.
					if(srConfig.nearPercent == 0) {
						srConfig.nearPercent = 0.01f;
					}
					srConfig.nearTime = jd.Keys.Contains("nearTime") == false ? 1f : (float)((double)jd["nearTime"]);
				} else if(jd.Keys.Contains("5")) {
					jd = JsonMapper.ToObject(new JsonReader((string)jd["5"]));
					srConfig.specialBehaviour = CameraController.CameraBehaviour.RotateShake;
					// In this variant maxShakeTime defaults to 1, while shakeRange has no presence
					// check and is parsed as a comma vector such as "1,1,0".
					srConfig.maxRotateShakeTime = jd.Keys.Contains("maxShakeTime") == false ? 1f : (float)((double)jd["maxShakeTime"]);
					string[] rotaionShakeRangeArr = ((string)jd["shakeRange"]).Split(',');
					if(rotaionShakeRangeArr.Length >= 3) {
						srConfig.rotateShakeRange = new Vector3(float.Parse(rotaionShakeRangeArr[0]),float.Parse(rotaionShakeRangeArr[1]),float.Parse(rotaionShakeRangeArr[2]));
					} else {
						Logger.Error("ConfigCameraData json 未包含rotateShakeRange的3个完整配置,id = {0}",id);
					}
				} else if(jd.Keys.Contains("0")) {
					// Key 0 selects no behaviour explicitly, but because it is tested last, any of
					// keys 1 to 5 wins over it.
					srConfig.specialBehaviour = CameraController.CameraBehaviour.NONE;
				}
				config = srConfig;
				break;
			}
			case 3:{
				CameraController.ThirdRootConfig trConfig = new CameraController.ThirdRootConfig();
				JsonReader reader = new JsonReader(data);
				JsonData jd = JsonMapper.ToObject(reader);
				trConfig.transitionMode = jd.Keys.Contains("transitionMode") == false ? CameraController.TransitionMode.DEFAULT : (CameraController.TransitionMode)((int)jd["transitionMode"]);
				if(jd.Keys.Contains("camAniStateName")) {
					trConfig.camAniStateName = (string)jd["camAniStateName"];
				} else {
					Logger.Error("ConfigCameraData json 未包含camAniStateName属性,id = {0}",id);
				}
				// A missing lookAtType gives the enum's zero value, and a missing initFOV gives
				// 60.
				trConfig.lookAtType = jd.Keys.Contains("lookAtType") == false ? default(CameraController.CameraLookAtType) : (CameraController.CameraLookAtType)((int)jd["lookAtType"]);
				trConfig.initFOV = jd.Keys.Contains("initFOV") == false ? 60f : (float)((double)jd["initFOV"]);
				config = trConfig;
				break;
			}
			case 4:{
				CameraController.StoryConfig sConfig = new CameraController.StoryConfig();
				JsonReader reader = new JsonReader(data);
				JsonData jd = JsonMapper.ToObject(reader);
				sConfig.transitionMode = jd.Keys.Contains("transitionMode") == false ? CameraController.TransitionMode.DEFAULT : (CameraController.TransitionMode)((int)jd["transitionMode"]);
				if(jd.Keys.Contains("storyAniStateName")) {
					sConfig.storyAniStateName = (string)jd["storyAniStateName"];
				} else {
					Logger.Error("ConfigCameraData json 未包含storyAniStateName属性,id = {0}",id);
				}
				if(jd.Keys.Contains("storySceneName")) {
					sConfig.storySceneName = (string)jd["storySceneName"];
				} else {
					Logger.Error("ConfigCameraData json 未包含storySceneName属性,id = {0}",id);
				}
				sConfig.lookAtType = jd.Keys.Contains("lookAtType") == false ? default(CameraController.CameraLookAtType) : (CameraController.CameraLookAtType)((int)jd["lookAtType"]);
				config = sConfig;
				break;
			}
			default:{
				Logger.Error("ConfigCameraData json 未包含可以识别的大类型,id = {0}",id);
				break;
			}
		}

		// The shared fields are stamped onto whatever config now holds. After an unknown type,
		// that is the object from an earlier Init call.
		if(config != null) {
			config.configID = id;
			config.configName = name;
			config.priority = priority;
		}
	}
}
