/// <summary>
/// The three-digit code a server reply starts with; codes under 100 are successes.
/// </summary>
public enum ServerReturnCode
{
    Success = 0,
    SuccessNoData = 1,
    WrongAuth = 100
}
