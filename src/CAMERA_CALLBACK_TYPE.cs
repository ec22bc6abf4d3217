/// <summary>
/// ConfigCameraState.callBackType: which root's end runs the state's exit data.
/// </summary>
public enum CAMERA_CALLBACK_TYPE
{
    OVER_SRCAM = 2,
    OVER_THDRCAM = 3,
}
