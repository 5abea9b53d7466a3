// Stand-in for the hidden string table (Literals.LookupTable). The real strings are hidden from
// readers and are not decoded here: every id returns the placeholder "L<id>".
namespace Literals
{
    internal static class LookupTable
    {
        public static string Get(int id)
        {
            return "L" + id;
        }

        public static string yW8UFEMuF0(int id)
        {
            return Get(id);
        }
    }
}
