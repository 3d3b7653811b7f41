/// <summary>
/// Lists three session kinds: NoSession, ARSession and GyroSession.
/// </summary>
public enum ARSessionType
{
    NoSession, 
    ARSession, 
    GyroSession
}
