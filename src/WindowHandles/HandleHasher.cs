using System;

namespace WindowHandles
{
    /// <summary>
    /// 窗口句柄的排序键
    /// </summary>
    internal static class HandleHasher
    {
        /// <summary>
        /// 句柄的整数值：不同窗口至少相差1
        /// </summary>
        public static double ToDouble(IntPtr handle)
        {
            return handle.ToInt64();
        }
    }
}
