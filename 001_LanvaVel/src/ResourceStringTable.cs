// Stand-in for the program's hidden string table, which is not part of this source and is not
// rebuilt: every entry answers "s" followed by its number, so entries stay distinct and usable as
// names, keys and paths. No entry carries its real text here.

/// <summary>
/// The program's numbered strings.
/// </summary>
internal class ResourceStringTable
{
    internal static string LookupString(int id)
    {
        return "s" + id;
    }
}
