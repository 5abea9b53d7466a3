namespace TORREBEX.Core.ThemeForm.SelfRenderControl
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// 按钮状态
    /// </summary>
    public enum ButtonState
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal,
        /// <summary>
        /// 鼠标悬浮状态
        /// </summary>
        Hover,
        /// <summary>
        /// 按下状态
        /// </summary>
        Pressed,
        /// <summary>
        /// 按下后离开状态
        /// </summary>
        PressLeave
    }

    /// <summary>
    /// 绘制的边框类型
    /// </summary>
    public enum ButtonBorderType
    { 
        /// <summary>
        /// 矩形
        /// </summary>
        Rectangle,
        /// <summary>
        /// 椭圆
        /// </summary>
        Ellipse
    }

    /// <summary>
    /// 按钮绘制时需要绘制的前景路径的获取委托
    /// </summary>
    /// <param name="rect">矩形框大小</param>
    /// <returns>前景路径</returns>
    public delegate GraphicsPath ButtonForePathGetter(Rectangle rect);
}
