namespace WorldBuilder.Core
{
    /// <summary>
    /// A sign-in service that a plugin brings.
    /// </summary>
    public interface ILogin
    {
        bool IsLoggedIn { get; }

        void Logout();
    }
}
