/*
 * Callback contract passing a BIAddOn item and its new quantity as a long.
 */
using TelleLio.Models.Models;

namespace SharedCore.Interfaces
{
    public interface IQuantityChangedDelegate
    {
        void ChangedQuantity(BIAddOn pItem, long pQty);
    }
}
