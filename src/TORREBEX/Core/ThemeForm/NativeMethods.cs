/*
 * Declares the user32 and gdi32 calls, and the sequential-layout structs, that the layered-window
 * API needs. UpdateLayeredWindow reads its pixels from a memory DC made by CreateCompatibleDC,
 * with a bitmap selected into it by SelectObject. The DCs and objects are then released with
 * ReleaseDC, DeleteDC and DeleteObject. The structs copy the Win32 POINT, SIZE and BLENDFUNCTION
 * layouts field for field, so their field order must not change. LoWord and HiWord split a packed
 * 32-bit value into signed 16-bit halves.
 */
using System;
using System.Runtime.InteropServices;

namespace TORREBEX.Core.ThemeForm
{
    /// <summary>
    /// 阴影窗体(BorderlessThemedForm)使用的Win32分层窗口调用
    /// </summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct NativePoint
        {
            public int X;
            public int Y;

            public NativePoint(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeSize
        {
            public int cx;
            public int cy;

            public NativeSize(int cx, int cy)
            {
                this.cx = cx;
                this.cy = cy;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeBlendFunction
        {
            /// <summary>
            /// BLENDFUNCTION is four bytes in exactly this order. For UpdateLayeredWindow,
            /// SourceConstantAlpha scales the opacity of the whole window, and AlphaFormat tells
            /// whether the bitmap carries per-pixel alpha.
            /// </summary>
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;

            public NativeBlendFunction(byte blendOp, byte blendFlags, byte sourceConstantAlpha, byte alphaFormat)
            {
                BlendOp = blendOp;
                BlendFlags = blendFlags;
                SourceConstantAlpha = sourceConstantAlpha;
                AlphaFormat = alphaFormat;
            }
        }

        [DllImport("user32")]
        internal static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32")]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// pptDst, psize and pptSrc are passed by reference as pointers to the structs above. crKey
        /// and dwFlags go through unchanged as Win32 values.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref NativePoint pptDst, ref NativeSize psize, IntPtr hdcSrc, ref NativePoint pptSrc, uint crKey, ref NativeBlendFunction pblend, uint dwFlags);

        [DllImport("gdi32")]
        internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32")]
        internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

        [DllImport("gdi32")]
        internal static extern bool DeleteObject(IntPtr h);

        [DllImport("gdi32")]
        internal static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// 低16位，带符号（多显示器时坐标可为负）
        /// </summary>
        internal static int LoWord(int n)
        {
            // The cast to short sign-extends, so 0xFFFF becomes -1. A coordinate left of or above
            // the primary screen's origin therefore stays negative instead of turning into 65535.
            return (short)(n & 0xFFFF);
        }

        /// <summary>
        /// 高16位，带符号
        /// </summary>
        internal static int HiWord(int n)
        {
            // The shift and mask take bits 16 to 31. For n = 0x0005FFFE, LoWord gives -2 and
            // HiWord gives 5.
            return (short)((n >> 16) & 0xFFFF);
        }
    }
}
