/*
 * Callback contract for adding, removing or updating one APPUserNote item per call.
 */
using SharedCore.Domain;

namespace SharedCore.Interfaces
{
    public interface ManageNotesDelegate
    {
        void AddNote(APPUserNote pItem);

        void RemoveNote(APPUserNote pItem);

        void UpdateNote(APPUserNote pItem);
    }
}
