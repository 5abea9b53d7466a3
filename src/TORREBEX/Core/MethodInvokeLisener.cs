/*
 * Delegates that take a method name plus arguments and return an object.
 */
namespace TORREBEX.Core
{
    public delegate object MethodInvokeLisener(string methodName, params object[] param);

    public delegate object MethodInvokeLisenerGeneric<T>(string methodName, params object[] param);
}
