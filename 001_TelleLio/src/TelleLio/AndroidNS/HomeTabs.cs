namespace TelleLio.AndroidNS
{
    public enum HomeTabs
    {
        Home, Appointments, Services, Chat, Classes
    }
}
