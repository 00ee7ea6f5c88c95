namespace Telveren
{
    /// <summary>
    /// The logged in user, handed in by the calling program through Globals.User.
    /// </summary>
    public interface IUser
    {
        bool IsAdmin { get; }
    }
}
