namespace TORREBEX.Core
{
    /// <summary>
    /// 平台的语言枚举类
    /// </summary>
    public enum EnumLanguage
    {
        /// <summary>
        /// ToString returns the name as written, e.g. "zh_HK" with an underscore.
        /// </summary>
        zh,
        zh_HK,
        en
    }
}
