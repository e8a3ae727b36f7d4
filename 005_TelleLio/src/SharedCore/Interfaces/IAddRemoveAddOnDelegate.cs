/*
 * One callback whose boolean chooses between adding and removing the given add-on.
 */
using TelleLio.Models.Models;

namespace SharedCore.Interfaces
{
    public interface IAddRemoveAddOnDelegate
    {
        void AddRemoveAddOn(BIAddOn pItem, bool pAdd);
    }
}
