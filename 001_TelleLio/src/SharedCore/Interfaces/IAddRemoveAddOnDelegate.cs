/*
 * Callback contract telling a listener a BIAddOn item was added or removed, with a boolean flag
 * choosing which.
 */
using TelleLio.Models.Models;

namespace SharedCore.Interfaces
{
    public interface IAddRemoveAddOnDelegate
    {
        void AddRemoveAddOn(BIAddOn pItem, bool pAdd);
    }
}
