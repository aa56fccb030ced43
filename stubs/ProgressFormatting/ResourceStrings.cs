// Stand-in for the program's hidden string table (ProgressFormatting.ResourceStrings).
// The real strings are hidden and are not decoded here: every lookup returns a placeholder
// naming its id ("#" + id), so equal ids still give equal strings.
namespace ProgressFormatting
{
    public static class ResourceStrings
    {
        public static string dd8ySahTp0(int id)
        {
            return "#" + id;
        }

        public static string Get(int id)
        {
            return dd8ySahTp0(id);
        }
    }
}
