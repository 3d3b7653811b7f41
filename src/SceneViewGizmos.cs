/// <summary>
/// Declares only a private static flag that starts as false.
/// </summary>
public class SceneViewGizmos
{
    private static bool _globalGizmosOn = false;
}
