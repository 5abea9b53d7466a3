/*
 * A caption button that has no window of its own. The owning ThemeFormBase passes mouse input to
 * MouseOperation and calls DrawButton while painting. Setting State or Visible to a new value asks
 * the owner to invalidate Bounds, so only that area is redrawn. MouseOperation runs a small state
 * machine and raises Click on release. DrawButton draws three layers: a back color for the state,
 * an image for the state, and an anti-aliased glyph path. The glyph color comes from the owner's
 * theme when that theme uses custom button colors, otherwise from ColorTable.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TORREBEX.Core.ThemeForm.Forms;

namespace TORREBEX.Core.ThemeForm.SelfRenderControl
{
    /// <summary>
    /// 由所属窗体绘制并转发鼠标操作的按钮（不是控件）。隐藏的按钮不绘制，也不响应鼠标。
    /// </summary>
    internal class SelfRenderButton
    {
        /// <summary>
        /// Both setters call owner.Invalidate, and the glyph color reads owner.XTheme.
        /// </summary>
        private readonly ThemeFormBase owner;
        private ButtonState state;
        private bool visible;

        public SelfRenderButton(ThemeFormBase owner)
        {
            this.owner = owner;
        }

        public event EventHandler Click;

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                // Bounds is invalidated both when the button is shown and when it is hidden, so
                // the area is repainted with or without the button.
                owner.Invalidate(Bounds);
            }
        }

        /// <summary>
        /// Setting Bounds invalidates nothing, unlike State and Visible.
        /// </summary>
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// Called with Bounds on every paint, and the path it returns is disposed right after
        /// drawing, so it must return a new path each time.
        /// </summary>
        public ButtonForePathGetter ForePathGetter { get; set; }

        public ButtonColorTable ColorTable { get; set; }

        public Image BackImageNormal { get; set; }

        public Image BackImageHover { get; set; }

        public Image BackImagePressed { get; set; }

        public ButtonState State
        {
            get { return state; }
            set
            {
                if (state == value) return;
                state = value;
                owner.Invalidate(Bounds);
            }
        }

        /// <summary>
        /// 鼠标操作：移入为经过，按下为按下，按下后移出为按下后离开，在按钮内按下并松开为单击
        /// </summary>
        public void MouseOperation(Point location, MouseOperationType type)
        {
            // A hidden button ignores all input, so its State stays what it was when it was
            // hidden.
            if (!Visible) return;
            bool inside = Bounds.Contains(location);
            switch (type)
            {
                case MouseOperationType.Move:
                case MouseOperationType.Hover:
                    // After a press, moving only switches between Pressed and PressLeave, so
                    // dragging out and back in still counts as the press. Without a press, moving
                    // switches between Hover and Normal.
                    if (State == ButtonState.Pressed || State == ButtonState.PressLeave)
                        State = inside ? ButtonState.Pressed : ButtonState.PressLeave;
                    else
                        State = inside ? ButtonState.Hover : ButtonState.Normal;
                    break;
                case MouseOperationType.Down:
                    // A press that starts outside leaves the state alone, so dragging such a press
                    // into the button only shows Hover.
                    if (inside) State = ButtonState.Pressed;
                    break;
                case MouseOperationType.Up:
                    // Click is decided before State is reset. It fires only when State is still
                    // Pressed and the release is inside. Press inside, drag out (PressLeave) and
                    // release outside gives no click. Handlers run once State is already Hover.
                    bool click = inside && State == ButtonState.Pressed;
                    State = inside ? ButtonState.Hover : ButtonState.Normal;
                    if (click && Click != null) Click(this, EventArgs.Empty);
                    break;
                case MouseOperationType.Leave:
                    // Leave resets even a pressed button, so a later Up inside finds Normal and no
                    // click fires.
                    State = ButtonState.Normal;
                    break;
            }
        }

        public void DrawButton(Graphics g)
        {
            if (!Visible) return;
            if (ColorTable != null)
            {
                using (SolidBrush brush = new SolidBrush(ColorTable.GetBackColor(State)))
                    g.FillRectangle(brush, Bounds);
            }

            // PressLeave and Hover share BackImageHover, the same grouping ButtonColorTable uses.
            Image image = State == ButtonState.Pressed ? BackImagePressed : State == ButtonState.Normal ? BackImageNormal : BackImageHover;
            if (image != null)
                g.DrawImage(image, Bounds);

            if (ForePathGetter == null) return;
            using (GraphicsPath path = ForePathGetter(Bounds))
            using (Pen pen = new Pen(GetForeColor(), 1.5f))
            {
                // The previous smoothing mode is restored after the glyph, so anti-aliasing does
                // not carry over to the owner's later drawing. The back fill above is drawn before
                // it is switched on.
                SmoothingMode mode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawPath(pen, path);
                g.SmoothingMode = mode;
            }
        }

        private Color GetForeColor()
        {
            // 主题使用自定义按钮颜色时，经过或按下用ButtonForeActiveColor，其余用CaptionForeColor
            if (owner.XTheme.UseCustomButtonColor)
                return State == ButtonState.Normal ? owner.XTheme.CaptionForeColor : owner.XTheme.ButtonForeActiveColor;
            return ColorTable != null ? ColorTable.GetForeColor(State) : owner.XTheme.CaptionForeColor;
        }
    }
}
