namespace TelleLio.Models.Enums
{
    /// <summary>How an account signs in: Tellelio, the app's own user name and password.</summary>
    public enum AuthenticationType : long
    {
        Tellelio = 1
    }
}
