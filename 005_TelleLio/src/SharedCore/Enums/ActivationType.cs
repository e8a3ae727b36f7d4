namespace SharedCore.BackgroundProcesses.Enums.Profile
{
    /// <summary>Why the activation screen is shown: Join, right after registering.</summary>
    public enum ActivationType
    {
        Join = 0
    }
}
