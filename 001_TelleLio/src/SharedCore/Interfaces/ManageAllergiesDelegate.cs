/*
 * Callback contract for adding or removing one APPUserAllergy item per call.
 */
using SharedCore.Domain;

namespace SharedCore.Interfaces
{
    public interface ManageAllergiesDelegate
    {
        void AddAllergy(APPUserAllergy pItem);

        void RemoveAllergy(APPUserAllergy pItem);
    }
}
