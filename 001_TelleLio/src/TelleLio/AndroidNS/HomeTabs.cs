/*
 * Order of the home tabs: Home through Classes take the values 0 to 4.
 */
namespace TelleLio.AndroidNS
{
    public enum HomeTabs
    {
        Home, Appointments, Services, Chat, Classes,
        // HomeFragment opens the forms page by this value, so it is NavigationHelper's page number.
        Forms = Helpers.NavigationHelper.PAGE_FORMS
    }
}
