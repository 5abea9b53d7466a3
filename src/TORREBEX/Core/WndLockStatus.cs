namespace TORREBEX.Core
{
    /// <summary>
    /// 浮动窗体锁定状态
    /// </summary>
    public enum WndLockStatus
    {
        /// <summary>
        /// Lock is zero, so an unset WndLockStatus value means Lock.
        /// </summary>
        Lock,
        Unlock
    }
}
