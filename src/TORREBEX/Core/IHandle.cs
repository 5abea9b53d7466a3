/*
 * Handler that receives a value of type T and an optional source ID.
 */
namespace TORREBEX.Core
{
    public interface IHandle<T>
    {
        void MsgHandle(T value, string srcHandlID = null);
    }
}
