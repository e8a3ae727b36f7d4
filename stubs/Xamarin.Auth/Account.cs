// Stand-in for Xamarin.Auth (package Xamarin.Auth): a stored account.
using System.Collections.Generic;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account()
        {
            Properties = new Dictionary<string, string>();
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; }
    }
}
