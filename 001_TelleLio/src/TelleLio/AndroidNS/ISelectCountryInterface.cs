/*
 * Receives the country a user picks from a list.
 */
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS
{
    public interface ISelectCountryInterface
    {
        void SelectItem(BICountry pItem);
    }
}
