namespace TORREBEX.Core.Skins
{
    using DesignEditors;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 操作HsTheme的皮肤枚举
    /// </summary>
    public enum Style
    {
        /// <summary>
        /// Visual Studio 2005风格
        /// </summary>
        VisualStudio2005 = 1
    }
}
