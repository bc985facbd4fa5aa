using Call911.General;

/// <summary>
/// The game camera rig; its child Animator has the "CamShake" state.
/// </summary>
public class CameraWork : Singleton<CameraWork>
{
}
