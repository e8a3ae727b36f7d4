/*
 * Callbacks for adding, removing or updating a user note, each receiving the note item.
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
