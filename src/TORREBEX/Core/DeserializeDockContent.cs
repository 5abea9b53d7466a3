/*
 * Delegate that builds a dock content from an ExtenInfo value.
 */
namespace TORREBEX.Core
{
    public delegate IDockContent DeserializeDockContent(ExtenInfo info);
}
