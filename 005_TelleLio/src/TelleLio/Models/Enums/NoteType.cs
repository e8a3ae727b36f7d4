/*
 * String codes for note kinds: N for a note and SI for a special instruction.
 */
namespace TelleLio.Models.Enums
{
    public class NoteType
    {
        public static string Note = "N";
        public static string SpecialInstruction = "SI";
    }
}
