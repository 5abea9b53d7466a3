/*
 * IHandle variant whose MsgHandle calls the optional string a source plugin ID.
 */
namespace TORREBEX.Core
{
    public interface IPluginHandle<T> : IHandle<T>
    {
        void MsgHandle(T value, string srcPluginID = null);
    }
}
