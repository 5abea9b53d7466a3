namespace TORREBEX.Core.Skin
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// 表示绘制窗体背景的方法
    /// </summary>
    /// <param name="sender">操作窗体</param>
    /// <param name="e">绘制窗体背景事件状态</param>
    public delegate void SkinFormBackgroundRenderEventHandler(object sender, SkinFormBackgroundRenderEventArgs e);

    /// <summary>
    /// 表示绘制窗体边框的方法
    /// </summary>
    /// <param name="sender">操作窗体</param>
    /// <param name="e">绘制窗体边框状态</param>
    public delegate void SkinFormBorderRenderEventHandler(object sender, SkinFormBorderRenderEventArgs e);

    /// <summary>
    /// 表示绘制窗体标题的方法
    /// </summary>
    /// <param name="sender">操作窗体</param>
    /// <param name="e">绘制窗体标题状态</param>
    public delegate void SkinFormCaptionRenderEventHandler(object sender, SkinFormCaptionRenderEventArgs e);

    /// <summary>
    /// 表示绘制窗体控件栏的方法
    /// </summary>
    /// <param name="sender">操作窗体</param>
    /// <param name="e">绘制窗体控件栏状态</param>
    public delegate void SkinFormControlBoxRenderEventHandler(object sender, SkinFormControlBoxRenderEventArgs e);
}
