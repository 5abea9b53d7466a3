using System;

namespace TORREBEX.Core.Skin
{
    /// <summary>
    /// 绘制窗体背景事件状态
    /// </summary>
    public class SkinFormBackgroundRenderEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 绘制窗体边框事件状态
    /// </summary>
    public class SkinFormBorderRenderEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 绘制窗体标题事件状态
    /// </summary>
    public class SkinFormCaptionRenderEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 绘制窗体控件栏事件状态
    /// </summary>
    public class SkinFormControlBoxRenderEventArgs : EventArgs
    {
    }
}
