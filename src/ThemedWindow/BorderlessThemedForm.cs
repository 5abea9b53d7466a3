/*
 * Draws a soft shadow around a ThemeFormBase owner in a separate borderless layered window that is
 * larger than the owner by the shadow width on every side. Shadow settings are read from the
 * owner's XTheme each time they are used. Every size change repaints the shadow into a bitmap,
 * sends it to the window through UpdateLayeredWindow and reshapes the window with a rounded
 * region. Hit tests on the shadow band report resize edges when the theme allows it. After
 * EnableSync, moves and resizes of this window are copied back to an owner in the Normal state,
 * inset by the shadow width.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using TORREBEX.Core.ThemeForm.Forms;
using TORREBEX.Core.ThemeForm;
using TORREBEX.Core.ThemeForm.MyGraphics;

namespace ThemedWindow
{
    internal class BorderlessThemedForm : Form
    {
        /// <summary>
        /// Supplies all shadow settings through XTheme and receives the synced size and location.
        /// </summary>
        private ThemeFormBase ownerForm;
        /// <summary>
        /// Stays false until EnableSync, so size and location changes made during setup are not
        /// pushed to the owner.
        /// </summary>
        private bool syncEnabled;

        public BorderlessThemedForm(ThemeFormBase owner)
        {
            this.ownerForm = owner;
            this.syncEnabled = false;
            this.InitializeStyles();
        }

        /// <summary>
        /// There is no matching call to turn syncing back off.
        /// </summary>
        public void EnableSync()
        {
            this.syncEnabled = true;
        }

        
        /// <summary>
        /// AutoScaleMode None keeps scaling from changing the size, which must stay equal to the
        /// owner's size plus twice the shadow width.
        /// </summary>
        private void InitializeStyles()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = false;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            this.AutoScaleMode = AutoScaleMode.None;
        }

        
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // OR-ing the bit into ExStyle keeps every extended style the base class already
                // set.
                createParams.ExStyle |= 524288;
                return createParams;
            }
        }
        /// <summary>
        /// The old region is disposed before it is replaced, so each resize does not leave a region
        /// behind. The 16-pixel rounding is applied to the whole window, including the shadow band.
        /// </summary>
        private void UpdateRegion()
        {
            if (this.Region != null)
            {
                this.Region.Dispose();
            }
            using (GraphicsPath graphicsPath = GraphicsPathHelper.CreateRoundedRect(new Rectangle(Point.Empty, this.Size), 16, RoundStyle.All, false))
            {
                this.Region = new Region(graphicsPath);
            }
        }
        /// <summary>
        /// The owner is this window shrunk by one shadow width on each side; with a 10-pixel
        /// shadow, 820x620 here gives an 800x600 owner. The owner is set only when its size
        /// differs, so repeated events do not resize it again.
        /// </summary>
        private void SyncOwnerSize()
        {
            Size size = this.Size;
            size.Width -= this.GetShadowWidth() * 2;
            size.Height -= this.GetShadowWidth() * 2;
            if (this.ownerForm.Size != size)
            {
                this.ownerForm.Size = size;
                this.ownerForm.Update();
            }
        }
        private void SyncOwnerLocation()
        {
            Point location = this.Location;
            // Offsetting by the shadow width on both axes puts the owner inside the band: a window
            // at (100,50) with a 10-pixel shadow puts the owner at (110,60).
            location.Offset(this.GetShadowWidth(), this.GetShadowWidth());
          
            if (this.ownerForm.Location != location)
            {
                this.ownerForm.Location = location;
                this.ownerForm.Update();
            }
        }
        /// <summary>
        /// This getter and the ones below read XTheme on every call, so theme changes show up on
        /// the next paint or hit test.
        /// </summary>
        private int GetShadowWidth()
        {
            return this.ownerForm.XTheme.ShadowSize;
        }
        private bool GetUseShadowToResize()
        {
            return this.ownerForm.XTheme.ResizeByShadow;
        }
        private Color GetShadowColor()
        {
            return this.ownerForm.XTheme.ShadowColor;
        }
        private int GetShadowAlphaDark()
        {
            return this.ownerForm.XTheme.ShadowDarkAlpha;
        }
        private int GetShadowAlphaLight()
        {
            return this.ownerForm.XTheme.ShadowLightAlpha;
        }
        /// <summary>
        /// The eight rectangles tile the shadow band. Corners are shadow-width squares and edges
        /// span between them; for an 820-wide window with a 10-pixel shadow, the top edge starts at
        /// x 10 and is 800 wide. None overlap, so the order in which they are tested does not
        /// matter.
        /// </summary>
        private Rectangle GetTopLeftRect()
        {
            return new Rectangle(0, 0, this.GetShadowWidth(), this.GetShadowWidth());
        }
        private Rectangle GetTopRect()
        {
            return new Rectangle(this.GetShadowWidth(), 0, this.Size.Width - this.GetShadowWidth() * 2, this.GetShadowWidth());
        }
        private Rectangle GetTopRightRect()
        {
            return new Rectangle(this.Size.Width - this.GetShadowWidth(), 0, this.GetShadowWidth(), this.GetShadowWidth());
        }
        private Rectangle GetLeftRect()
        {
            return new Rectangle(0, this.GetShadowWidth(), this.GetShadowWidth(), this.Size.Height - this.GetShadowWidth() * 2);
        }
        private Rectangle GetRightRect()
        {
            return new Rectangle(this.Size.Width - this.GetShadowWidth(), this.GetShadowWidth(), this.GetShadowWidth(), this.Size.Height - this.GetShadowWidth() * 2);
        }
        private Rectangle GetBottomLeftRect()
        {
            return new Rectangle(0, this.Size.Height - this.GetShadowWidth(), this.GetShadowWidth(), this.GetShadowWidth());
        }
        private Rectangle GetBottomRect()
        {
            return new Rectangle(this.GetShadowWidth(), this.Size.Height - this.GetShadowWidth(), this.Size.Width - this.GetShadowWidth() * 2, this.GetShadowWidth());
        }
        private Rectangle GetBottomRightRect()
        {
            return new Rectangle(this.Size.Width - this.GetShadowWidth(), this.Size.Height - this.GetShadowWidth(), this.GetShadowWidth(), this.GetShadowWidth());
        }

        private void DrawShadow(Graphics g)
        {
            int darkAlpha = this.GetShadowAlphaDark();
            int lightAlpha = this.GetShadowAlphaLight();
            // Both alphas are clamped to 0..180 and swapped if needed, so lightAlpha never exceeds
            // darkAlpha.
            if (darkAlpha < 0)
            {
                darkAlpha = 0;
            }
            if (darkAlpha > 180)
            {
                darkAlpha = 180;
            }
            if (lightAlpha < 0)
            {
                lightAlpha = 0;
            }
            if (lightAlpha > 180)
            {
                lightAlpha = 180;
            }
            if (lightAlpha > darkAlpha)
            {
                int temp = lightAlpha;
                lightAlpha = darkAlpha;
                darkAlpha = temp;
            }
            // Integer division, so any remainder is dropped. With dark 100, light 20 and width 10,
            // step is 8 and the rings get alphas 20, 28, up to 92.
            int step = (darkAlpha - lightAlpha) / this.GetShadowWidth();
            Rectangle clientRectangle = base.ClientRectangle;
            // DrawRectangle draws an outline one pixel wider and taller than the rectangle, so
            // shrinking by one keeps the outer ring inside the bitmap.
            clientRectangle.Width--;
            clientRectangle.Height--;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < this.GetShadowWidth(); i++)
            {
                using (Pen pen = new Pen(Color.FromArgb(lightAlpha + step * i, this.GetShadowColor())))
                {
                    g.DrawRectangle(pen, clientRectangle);
                }
                // Each ring moves one pixel inward, so the outermost ring is the lightest and the
                // rings darken toward the owner.
                clientRectangle.Inflate(-1, -1);
            }
        }

        internal void UpdateLayeredBitmap()
        {
            // The bitmap starts fully transparent, so only the shadow rings drawn onto it carry
            // any alpha.
            Bitmap bitmap = new Bitmap(base.Width, base.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            this.DrawShadow(graphics);
            NativeMethods.NativePoint sourcePoint = new NativeMethods.NativePoint(0, 0);
            NativeMethods.NativePoint point = new NativeMethods.NativePoint(this.Left, this.Top);
            NativeMethods.NativeSize size = new NativeMethods.NativeSize(base.Width, base.Height);
            byte alpha = 255;
            NativeMethods.NativeBlendFunction blendFunction = new NativeMethods.NativeBlendFunction(0, 0, alpha, 1);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr memDc = IntPtr.Zero;
            IntPtr oldBitmap = IntPtr.Zero;
            IntPtr screenDc = IntPtr.Zero;
            try
            {
                screenDc = NativeMethods.GetDC(IntPtr.Zero);
                memDc = NativeMethods.CreateCompatibleDC(screenDc);
                // GetHbitmap creates a new GDI bitmap that must be freed with DeleteObject, which
                // the finally block does.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBitmap = NativeMethods.SelectObject(memDc, hBitmap);
                NativeMethods.UpdateLayeredWindow(this.Handle, screenDc, ref point, ref size, memDc, ref sourcePoint, 0u, ref blendFunction, 2u);
            }
            finally
            {
                if (hBitmap != IntPtr.Zero)
                {
                    // The previous bitmap is selected back into memDc first, because a bitmap
                    // still selected into a DC should not be deleted.
                    NativeMethods.SelectObject(memDc, oldBitmap);
                    NativeMethods.DeleteObject(hBitmap);
                }
                // The remaining handles and managed objects are released in the finally block even
                // if the native calls fail.
                NativeMethods.DeleteDC(memDc);
                NativeMethods.ReleaseDC(IntPtr.Zero, screenDc);
                graphics.Dispose();
                bitmap.Dispose();
            }
        }

        private void HandleHitTest(ref Message m)
        {
            // The low and high words of lParam hold the screen coordinates, which are converted to
            // client space before they are tested against the band rectangles.
            int lParam = m.LParam.ToInt32();
            int x = NativeMethods.LoWord(lParam);
            int y = NativeMethods.HiWord(lParam);
            Point point = this.PointToClient(new Point(x, y));
            if (this.GetUseShadowToResize())
            {
                if (this.GetTopLeftRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTTOPLEFT);
                    return;
                }
                if (this.GetTopRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTTOP);
                    return;
                }
                if (this.GetTopRightRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTTOPRIGHT);
                    return;
                }
                if (this.GetLeftRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTLEFT);
                    return;
                }
                if (this.GetRightRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTRIGHT);
                    return;
                }
                if (this.GetBottomLeftRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTBOTTOMLEFT);
                    return;
                }
                if (this.GetBottomRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTBOTTOM);
                    return;
                }
                if (this.GetBottomRightRect().Contains(point))
                {
                    m.Result = new IntPtr(ThemeFormBase.HTBOTTOMRIGHT);
                    return;
                }
            }
            // Points in the owner's area, and every point when resizing by shadow is off, count as
            // client area.
            m.Result = new IntPtr(ThemeFormBase.HTCLIENT);
        }
        protected override void WndProc(ref Message m)
        {
            // WM_NCHITTEST is answered here without calling base.
            if (m.Msg == ThemeFormBase.WM_NCHITTEST)
            {
                HandleHitTest(ref m);
                return;
            }
            // Every message other than the hit test gets the default handling.
            base.WndProc(ref m);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The bitmap is redrawn at the new size before the region is rebuilt, so both match
            // the new size before the owner is synced.
            this.UpdateLayeredBitmap();
            this.UpdateRegion();
            // Syncing is skipped while the owner is maximized or minimized, so resizing the shadow
            // window then does not change the owner's size.
            if (this.GetUseShadowToResize() && this.syncEnabled && this.ownerForm.WindowState == FormWindowState.Normal)
            {
                this.SyncOwnerSize();
            }
        }
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // A move only shifts the owner; the shadow is not redrawn, because its content does
            // not depend on position.
            if (this.GetUseShadowToResize() && this.syncEnabled && this.ownerForm.WindowState == FormWindowState.Normal)
            {
                this.SyncOwnerLocation();
            }
        }
    }
}
