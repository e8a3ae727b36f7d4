/*
 * Callback reporting the new quantity chosen for an add-on item.
 */
using TelleLio.Models.Models;

namespace SharedCore.Interfaces
{
    public interface IQuantityChangedDelegate
    {
        void ChangedQuantity(BIAddOn pItem, long pQty);
    }
}
