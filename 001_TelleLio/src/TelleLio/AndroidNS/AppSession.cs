using SharedCore.Domain;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The signed-in session as the WebServiceManager calls name it: the user's token and the
    /// company the app is showing.
    /// </summary>
    public static class AppSession
    {
        public static string UserGuid => BookItApp.Auth?.Token;

        public static APPCompany CurrentCompany => BookItApp.CurrentCompany;
    }
}
