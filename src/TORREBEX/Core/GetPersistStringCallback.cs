/*
 * Callback with no arguments that returns a persist string.
 */
namespace TORREBEX.Core
{
    public delegate string GetPersistStringCallback();
}
