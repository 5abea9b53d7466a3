/*
 * Turns on anti-aliasing for a Graphics object while in scope. The previous smoothing mode is
 * saved on construction and put back on Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORREBEX.Core.Skin
{
    public class AntiAliasGraphics : IDisposable
    {
        private SmoothingMode oldMode;
        private Graphics graphics;

        public AntiAliasGraphics(Graphics graphics)
        {
            this.graphics = graphics;
            this.oldMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>
        /// Restores only the saved mode, and the Graphics stays open for the caller.
        /// </summary>
        public void Dispose()
        {
            this.graphics.SmoothingMode = this.oldMode;
        }
    }
}
