namespace PlayerIOClient
{
    /// <summary>
    /// Error codes carried by PlayerIOError. The numbers travel on the wire (PlayerIOErrorArgs.Code and
    /// the room's join result), so they are fixed here.
    /// </summary>
    public enum ErrorCode
    {
        GeneralError = 0,
        AccessDenied = 1,
        InvalidAuth = 2,
        UnknownUser = 3,
        NetworkIssue = 4,
    }
}
