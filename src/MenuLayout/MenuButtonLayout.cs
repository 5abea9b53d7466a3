/*
 * Keeps layout state for one menu button tied to a form and menu item, and derives its icon, text
 * and arrow rectangles from Bounds using metrics from the owning MenuHost. Bounds must be set
 * before the rectangle methods, and form before GetPreferredWidth. Text gets whatever space lies
 * between the icon and the right-aligned arrow.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MenuLayout
{
    class MenuButtonLayout
    {
        private MenuHost engine;

        private bool active;
        private int cachedWidth;
        private bool needsLayout;
        private TORREBEX.Core.ThemeForm.SelfRenderControl.SelfRenderButton renderButton;
        private bool highlighted;
        private ToolStripMenuItem menuItem;

        public Form form
        {
            get;set;
        }

        public bool GetActive()
        {
            return active;
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public int GetCachedWidth()
        {
            return cachedWidth;
        }

        public void SetCachedWidth(int value)
        {
            cachedWidth = value;
        }

        public bool GetNeedsLayout()
        {
            return needsLayout;
        }

        public void SetNeedsLayout(bool value)
        {
            needsLayout = value;
        }

        public Rectangle Bounds
        {
            get;set;
        }

        public TORREBEX.Core.ThemeForm.SelfRenderControl.SelfRenderButton GetRenderButton()
        {
            return renderButton;
        }

        public void SetRenderButton(TORREBEX.Core.ThemeForm.SelfRenderControl.SelfRenderButton value)
        {
            renderButton = value;
        }

        public bool GetHighlighted()
        {
            return highlighted;
        }

        public void SetHighlighted(bool value)
        {
            highlighted = value;
        }

        public bool IsHidden
        {
            get;set;
        }

        public ToolStripMenuItem GetMenuItem()
        {
            return menuItem;
        }

        public void SetMenuItem(ToolStripMenuItem value)
        {
            menuItem = value;
        }

        public MenuButtonLayout(MenuHost owner)
        {
            engine = owner;
            // New instances start flagged as needing layout.
            SetNeedsLayout(true);
        }

        public Rectangle GetIconBounds()
        {
            // The icon sits LeftHotSpot pixels in and is vertically centred with integer division:
            // Bounds.Top 10, height 30 and icon height 16 give top 17.
            return new Rectangle(Bounds.Left + engine.LeftHotSpot(), Bounds.Top + (Bounds.Height - engine.IconRect().Height) / 2, engine.IconRect().Width, engine.IconRect().Height);
        }

        public Rectangle GetTextBounds()
        {
            int left = GetIconBounds().Right + engine.TextOffsetFromIcon();
            int width = GetArrowBounds().Left - left;

            // If the icon and arrow overlap, the arrow's left edge comes before the text start,
            // and clamping keeps the width at zero.
            if (width < 0) width = 0;
            return new Rectangle(left, this.Bounds.Top, width, this.Bounds.Height);
        }

        public Rectangle GetArrowBounds()
        {
            // The arrow is sized like the host's close button, inset RightHotSpot from the right
            // edge and vertically centred like the icon.
            return new Rectangle(Bounds.Right - engine.RightHotSpot() - engine.CloseButtonRect().Width, 
                Bounds.Top + (Bounds.Height - engine.CloseButtonRect().Height) / 2, 
                engine.CloseButtonRect().Width, 
                engine.CloseButtonRect().Height);

        }

        private int GetTextWidth()
        {
            // An empty or null caption adds no width to the preferred size.
            if (string.IsNullOrEmpty(form.Text)) return 0;
            else return TextRenderer.MeasureText(form.Text, form.Font).Width;
        }

        public int GetPreferredWidth()
        {
            // For example, padding 4, icon 16, left 6, close 12, right 6 and text 50 give
            // 8+16+6+12+6+50 = 98, and a host maximum of 90 makes the result 90.
            int s = (engine.ButtonPadding() * 2 + engine.IconRect().Width + engine.LeftHotSpot() + engine.CloseButtonRect().Width + engine.RightHotSpot() + GetTextWidth());
            if (s > engine.getPreferedMaxWidth()) s = engine.getPreferedMaxWidth();
            return s;
        }
    }
}
