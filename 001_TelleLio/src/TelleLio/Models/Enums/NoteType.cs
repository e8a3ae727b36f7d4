/*
 * Codes for note kinds: "N" for a plain note, "SI" for a special instruction.
 */
namespace TelleLio.Models.Enums
{
    public class NoteType
    {
        public NoteType()
        {
        }

        public static string Note = "N";
        public static string SpecialInstruction = "SI";

    }
}
