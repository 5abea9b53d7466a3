namespace TORREBEX.Core
{
    /// <summary>
    /// 服务激活方式
    /// </summary>
    public enum ServerActiveMode
    {
        /// <summary>
        /// Singleton is zero, so an unset ServerActiveMode value means Singleton.
        /// </summary>
        Singleton,
        SingleCall
    }
}
