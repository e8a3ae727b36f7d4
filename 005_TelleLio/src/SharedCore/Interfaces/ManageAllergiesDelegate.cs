/*
 * Callbacks through which a screen adds or removes a user allergy item.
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
