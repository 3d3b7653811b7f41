/// <summary>
/// Four authorization states, from NotDetermined through Restricted and Denied to Authorized.
/// </summary>
public enum AuthorizationStatus
{
    NotDetermined,
    Restricted,
    Denied,
    Authorized
}
