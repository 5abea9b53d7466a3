using System.Drawing;

namespace MenuLayout
{
    /// <summary>
    /// 菜单按钮布局的尺寸
    /// </summary>
    class MenuHost
    {
        public int LeftHotSpot()
        {
            return 4;
        }

        public int RightHotSpot()
        {
            return 4;
        }

        public int TextOffsetFromIcon()
        {
            return 4;
        }

        public int ButtonPadding()
        {
            return 2;
        }

        public int getPreferedMaxWidth()
        {
            return 200;
        }

        public Rectangle IconRect()
        {
            return new Rectangle(0, 0, 16, 16);
        }

        public Rectangle CloseButtonRect()
        {
            return new Rectangle(0, 0, 16, 16);
        }
    }
}
