/*
 * Holds the visual settings that a themed form reads when it paints its frame, caption and control
 * buttons, and gives most of them one default look in the constructor. The public caption, font
 * and button-image properties repaint the owner form through Form.Refresh when they change, so an
 * edit made while the form is shown appears at once. The other settings are internal
 * auto-properties or Get/Set method pairs over private fields. These only store values and never
 * trigger a repaint. The owner form is optional: the one-argument constructor stores it after all
 * defaults are assigned, and until then property changes only update fields. Private Reset and
 * ShouldSerialize methods let the Windows Forms designer restore each button image and decide
 * whether to write it out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TORREBEX.Core.ThemeForm.MyGraphics;
using TORREBEX.Core.ThemeForm.SelfRenderControl;
using BarButtonAlignmentType = TORREBEX.Core.ThemeForm.SelfRenderControl.BarButtonAlignmentType;

namespace TORREBEX.Core.ThemeForm.Theme
{
    /// <summary>
    /// The TypeConverter attribute makes designers and the property grid convert ThemeBase values
    /// through DockPanelSkinConverter instead of the default converter.
    /// </summary>
    [TypeConverter(typeof(DockPanelSkinConverter))]
    public class ThemeBase
    {
        /// <summary>
        /// Backing fields for the public caption and button-image properties. The constructor
        /// writes these fields directly, which bypasses the setters' equality checks and their
        /// refresh of the owner form.
        /// </summary>
        private Image _captionBackgroundImage;
        private ImageLayout _captionBackgroundImageLayout;
        private Color _captionForeColor;
        private Font _captionFont;
        private Image _closeBoxBackgroundImageNormal;
        private Image _closeBoxBackgroundImageHover;
        private Image _closeBoxBackgroundImagePressed;
        private Image _maxBoxBackgroundImageNormal;
        private Image _maxBoxBackgroundImageHover;
        private Image _maxBoxBackgroundImagePressed;
        private Image _resBoxBackgroundImageNormal;
        private Image _resBoxBackgroundImageHover;
        private Image _resBoxBackgroundImagePressed;
        private Image _minBoxBackgroundImageNormal;
        private Image _minBoxBackgroundImageHover;
        private Image _minBoxBackgroundImagePressed;
        private Image _lockWindowBoxBackgroundImageNormal;
        private Image _lockWindowBoxBackgroundImageHover;
        private Image _lockWindowBoxBackgroundImagePressed;
        private Image _unLockWindowBoxBackgroundImageNormal;
        private Image _unLockWindowBoxBackgroundImageHover;
        private Image _unLockWindowBoxBackgroundImagePressed;

        /// <summary>
        /// Backing fields for the Get/Set method pairs further down. Writes to them are plain
        /// stores with no validation and no repaint. Several defaults are computed once from other
        /// fields in the constructor and are not kept in sync afterward.
        /// </summary>
        private int _frameGap;
        private bool _captionVisible;
        private Padding _clientPadding;
        private int _resizeGripSize;
        private int _animationDuration;
        private Color _highlightColor;
        private Color _accentColor;
        private bool _isDrawingHoverEffect;
        private bool _isPressedEffectEnabled;
        private Color _buttonForeColor;
        private int _buttonBorderWidth;
        private int _controlBoxSpacing;
        private int _buttonStartX;
        private int _buttonOffsetY;
        private int _maxRotationAngle;
        private int _halfRotationAngle;
        private int _quarterRotationAngle;
        private int _buttonMargin;
        private int _minimumSpacing;
        private bool _isSmoothingEnabled;
        private Color _textHighlightColor;
        private Color _textHoverColor;
        private Color _buttonDisabledColor;
        private Color _buttonBorderDarkColor;
        private Color _buttonBorderColor;
        private Color _buttonShadowColor;
        private bool _isRoundedButtonEnabled;
        private int _buttonTextOffset;
        private int _buttonIconOffset;
        private Size _captionButtonSize;
        private ButtonColorTable _defaultButtonColorTable;
        private bool _isButtonAnimationEnabled;
        private BarButtonAlignmentType _buttonAlignment;
        private int _iconAreaWidth;
        private int _iconMargin;
        private ButtonColorTable _barButtonColorTable;
        private Size _barButtonSize;
        /// <summary>
        /// Form that the public setters repaint. It is null when the theme was built with the
        /// parameterless constructor and SetOwnerForm has not been called; in that case the setters
        /// just store the value.
        /// </summary>
        private Form _ownerForm;

        #region 基本属性

        /// <summary>
        /// Browsable(false) hides the theme name from the property grid, and
        /// DesignerSerializationVisibility.Hidden keeps it out of designer-generated code, so a
        /// name set at design time is not persisted by the designer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("主题名称，用于标识主题，对主题进行简单描述")]
        public string ThemeName { get; set; }

        /// <summary>
        /// Internal auto-properties like this one carry Description or DefaultValue attributes but
        /// have no change notification. Assigning them does not refresh the owner form, so a change
        /// shows only when the form next repaints for some other reason.
        /// </summary>
        [Description("窗体边界大小，鼠标移动到该边界将变成指针形状，拖动可改变窗体大小")]
        internal int ResizeBorderWidth { get; set; }

        /// <summary>
        /// BorderWidth is not assigned in the constructor, so it stays 0 unless a caller sets it.
        /// </summary>
        [Description("窗体边框大小")]
        internal int BorderWidth { get; set; }

        /// <summary>
        /// DefaultValue only informs designers. The value actually in effect, 32, comes from the
        /// constructor, so changing one without the other makes them disagree.
        /// </summary>
        [DefaultValue(32)]
        [Description("窗体标题栏高度")]
        internal int CaptionHeight { get; set; }

        [Description("标题栏图标与窗体左边框的距离")]
        internal int CaptionIconLeftMargin { get; set; }

        [Description("标题栏图标尺寸")]
        internal Size CaptionIconSize { get; set; }

        [Description("标题栏文本左边距")]
        internal int CaptionTextLeftMargin { get; set; }

        /// <summary>
        /// The constructor assigns (4,4), which matches this attribute. Both numbers must be
        /// changed together to keep the designer's idea of the default correct.
        /// </summary>
        [Description("控制按钮(关闭按钮)相对于窗体右上角的偏移量")]
        [DefaultValue(typeof(Point), "4,4")]
        internal Point ControlBoxOffset { get; set; }

        /// <summary>
        /// The four control-box sizes share the 25x25 default through one chained assignment in the
        /// constructor. Size is a value type, so each property then holds its own copy and changing
        /// one leaves the others alone.
        /// </summary>
        [DefaultValue(typeof(Size), "25,25")]
        internal Size CloseBoxSize { get; set; }

        [DefaultValue(typeof(Size), "25,25")]
        internal Size MaxBoxSize { get; set; }

        [DefaultValue(typeof(Size), "25,25")]
        internal Size MinBoxSize { get; set; }

        [DefaultValue(typeof(Size), "25,25")]
        internal Size RestoreBoxSize { get; set; }

        /// <summary>
        /// The frame gap is exposed through a method pair rather than a property, so
        /// TypeDescriptor-based tools such as the property grid do not list it. The constructor
        /// sets it to 2.
        /// </summary>
        internal int GetFrameGap() { return _frameGap; }

        internal void SetFrameGap(int value) { _frameGap = value; }

        [Description("窗体圆角程度")]
        internal int CornerRadius { get; set; }

        [Description("窗体圆角样式")]
        internal RoundStyle CornerStyle { get; set; }

        [Description("是否使用默认的圆角样式，该样式为左上角和右上角圆角\n最好在窗体边框较粗时才使用该样式")]
        internal bool UseDefaultCornerStyle { get; set; }

        [Description("是否在标题栏上绘制图标")]
        internal bool DrawCaptionIcon { get; set; }

        [Description("是否在标题栏上绘制文本")]
        internal bool DrawCaptionText { get; set; }

        [Description("是否显示窗体阴影")]
        internal bool ShowShadow { get; set; }

        [Description("窗体阴影大小")]
        internal int ShadowSize { get; set; }

        [Description("拖动窗体阴影是否可以改变窗体大小")]
        internal bool ResizeByShadow { get; set; }

        [Description("阴影的颜色，可以设置成其他颜色而不一定是黑色")]
        internal Color ShadowColor { get; set; }

        /// <summary>
        /// Together with ShadowLightAlpha this sets the two ends of the shadow's alpha fade. As
        /// ARGB alpha values they are meaningful only from 0 to 255. The defaults are 80 for the
        /// dark part and 0 for the light part.
        /// </summary>
        [Description("阴影从里到外是逐渐变浅的，这个值设置深色部分的透明度，ARGB中的A值")]
        internal int ShadowDarkAlpha { get; set; }

        [Description("阴影从里到外是逐渐变浅的，这个值设置浅色部分的透明度，ARGB中的A值")]
        internal int ShadowLightAlpha { get; set; }

        [Description("是否在客户区边界画线使其看起来有立体感")]
        internal bool DrawClientEdge { get; set; }

        [Description("窗体标题栏文字是否居中显示")]
        internal bool CenterCaptionText { get; set; }

        [Description("窗体边框颜色")]
        internal Color BorderColor { get; set; }

        /// <summary>
        /// The three Obsolete border colors still receive values in the constructor, and all three
        /// get the same lightened color.
        /// </summary>
        [Obsolete("窗体边框最外一像素的颜色-该属性不再使用")]
        internal Color OuterBorderColor { get; set; }

        [Obsolete("窗体边框第二最外像素的颜色-该属性不再使用")]
        internal Color SecondBorderColor { get; set; }

        [Obsolete("窗体边框其他部分颜色，如果窗体边框大小大于2，则其他像素将用此颜色画出-该属性不再使用")]
        internal Color InnerBorderColor { get; set; }

        [Description("标题栏颜色是从上到下渐变的，这个值设置上边的颜色值")]
        internal Color CaptionGradientTopColor { get; set; }

        [Description("标题栏颜色是从上到下渐变的，这个值设置下边的颜色值")]
        internal Color CaptionGradientBottomColor { get; set; }

        /// <summary>
        /// CaptionTitleColor is not set in the constructor, so it starts as default(Color), which
        /// equals Color.Empty; that is the empty case the description refers to.
        /// </summary>
        [Description("标题栏标题文字颜色，为空时使用CaptionForeColor")]
        internal Color CaptionTitleColor { get; set; }

        /// <summary>
        /// These members, from UseCustomButtonColor through ActiveButtonSpace, are not assigned in
        /// the constructor. They keep their type defaults: false for the flags, Color.Empty for the
        /// colors, 0 for the integers, and Size.Empty or Point.Empty for the size and location.
        /// </summary>
        [Description("是否使用自定义的按钮前景色：正常时为CaptionForeColor，鼠标经过或按下时为ButtonForeActiveColor")]
        internal bool UseCustomButtonColor { get; set; }

        [Description("鼠标经过或按下时控制按钮的前景色")]
        internal Color ButtonForeActiveColor { get; set; }

        [Description("控制按钮之间的间距")]
        internal int MinBoxOffset { get; set; }

        internal bool AutoDrawButtonImage { get; set; }

        internal bool FixBorderThickness { get; set; }

        internal Color BlendBackColor { get; set; }

        internal Size ActiveButtonSize { get; set; }

        internal Point ActiveButtonLocation { get; set; }

        internal int ActiveButtonSpace { get; set; }

        /// <summary>
        /// CaptionBackgroundImage starts null from the constructor, and null can be assigned to
        /// clear it.
        /// </summary>
        [DefaultValue(null)]
        [Description("标题栏背景图片")]
        public Image CaptionBackgroundImage
        {
            get => _captionBackgroundImage;
            set
            {
                // Image has no equality operator of its own, so this check compares references.
                // Assigning the same Image object again does nothing, while a different object
                // with identical pixels is stored and repaints.
                if (value == _captionBackgroundImage) return;

                _captionBackgroundImage = value;
                // The null-conditional call means no repaint happens before an owner form is
                // attached.
                GetOwnerForm()?.Refresh();
            }
        }

        [DefaultValue(ImageLayout.None)]
        [Description("标题栏背景填充模式\r\n        None:图像沿控件的矩形工作区顶部左对齐,\r\n        Tile:图像沿控件的矩形工作区平铺,\r\n        Center:图像在控件的矩形工作区中居中显示,\r\n        Stretch:图像沿控件的矩形工作区拉伸,\r\n        Zoom:图像在控件的矩形工作区中放大。")]
        public ImageLayout CaptionBackgroundImageLayout
        {
            get => _captionBackgroundImageLayout;
            set
            {
                // ImageLayout is an enum, so the comparison is by value and reassigning the
                // current layout skips the refresh.
                if (value == _captionBackgroundImageLayout) return;

                _captionBackgroundImageLayout = value;
                GetOwnerForm()?.Refresh();
            }
        }

        [Description("标题栏文字颜色")]
        [DefaultValue(typeof(Color), "White")]
        public Color CaptionForeColor
        {
            get => _captionForeColor;

            set
            {
                // Color.Empty is rejected and leaves the old color in place, so this property
                // cannot be cleared. Color equality also compares whether a color is named:
                // Color.White and Color.FromArgb(255, 255, 255, 255) count as different, so
                // switching between them is stored and refreshes.
                if (value == Color.Empty || value == _captionForeColor) return;

                _captionForeColor = value;
                GetOwnerForm()?.Refresh();
            }
        }

        [Description("标题栏文字字体")]
        [DefaultValue(typeof(Font), "微软雅黑, 10pt, style=Bold")]
        public Font CaptionFont
        {
            get => _captionFont;

            set
            {
                // Null is ignored and keeps the previous font. Only the same Font instance is
                // skipped; a new Font with identical family, size and style is still stored and
                // repaints the form.
                if (value == null || ReferenceEquals(value, _captionFont)) return;

                _captionFont = value;
                GetOwnerForm()?.Refresh();
            }
        }

        /// <summary>
        /// The constructor sets FormBackColor to SystemColors.Control.
        /// </summary>
        [Description("窗体背景颜色，该值将覆盖窗体自带的BackColor属性值")]
        internal Color FormBackColor { get; set; }

        /// <summary>
        /// The four color tables are hidden from the property grid by Browsable(false). The
        /// constructor fills the close-box table from
        /// ButtonColorTable.GetDevWhiteThemeCloseBtnColor, and the other three from the min/max
        /// table.
        /// </summary>
        [Description("窗体关闭按钮的颜色集合")]
        [Browsable(false)]
        internal ButtonColorTable CloseBoxColorTable { get; set; }

        [Browsable(false)]
        [Description("窗体最大化/还原按钮的颜色集合")]
        internal ButtonColorTable MaxRestoreBoxColorTable { get; set; }

        [Browsable(false)]
        [Description("窗体最小化按钮的颜色集合")]
        internal ButtonColorTable MinBoxColorTable { get; set; }

        [Browsable(false)]
        [Description("锁定窗口按钮的颜色集合")]
        internal ButtonColorTable LockBoxColorTable { get; set; }

        /// <summary>
        /// Each of the eighteen button-image properties follows one pattern. The setter stores any
        /// value, including null or the image already held, and then refreshes the owner form if
        /// one is attached. Unlike the caption properties there is no equality check, so even a
        /// reassignment of the current image repaints.
        /// </summary>
        [Description("关闭按钮正常状态背景图片")]
        public Image CloseBoxBackgroundImageNormal
        {
            get => _closeBoxBackgroundImageNormal;
            set
            {
                _closeBoxBackgroundImageNormal = value;
                // Control.Refresh invalidates the whole form and its children and repaints at
                // once, not just the caption area.
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        /// <summary>
        /// Designers find private ResetX and ShouldSerializeX methods by name through reflection.
        /// This Reset assigns the same resource the constructor uses, and it goes through the
        /// public setter, so an attached owner form repaints too.
        /// </summary>
        private void ResetCloseBoxBackgroundImageNormal()
        {
            CloseBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource03();
        }

        /// <summary>
        /// Returns true, which makes the designer write the property into generated code, only when
        /// Extension.ImageEquals reports that the current image differs from BitmapResource03. The
        /// constructor, this method and the Reset method must all name the same resource; otherwise
        /// the designer will persist or drop the wrong values.
        /// </summary>
        private bool ShouldSerializeCloseBoxBackgroundImageNormal()
        {
            return !Extension.ImageEquals(CloseBoxBackgroundImageNormal, ImageResources.UiImages.BitmapResource03());
        }

        [Description("关闭按钮鼠标经过背景图片")]
        public Image CloseBoxBackgroundImageHover
        {
            get => _closeBoxBackgroundImageHover;
            set
            {
                _closeBoxBackgroundImageHover = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetCloseBoxBackgroundImageHover()
        {
            CloseBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource02();
        }

        private bool ShouldSerializeCloseBoxBackgroundImageHover()
        {
            return !Extension.ImageEquals(CloseBoxBackgroundImageHover, ImageResources.UiImages.BitmapResource02());
        }

        [Description("关闭按钮鼠标点击背景图片")]
        public Image CloseBoxBackgroundImagePressed
        {
            get => _closeBoxBackgroundImagePressed;
            set
            {
                _closeBoxBackgroundImagePressed = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetCloseBoxBackgroundImagePressed()
        {
            CloseBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource04();
        }

        private bool ShouldSerializeCloseBoxBackgroundImagePressed()
        {
            return !Extension.ImageEquals(CloseBoxBackgroundImagePressed, ImageResources.UiImages.BitmapResource04());
        }

        /// <summary>
        /// Maximize images use BitmapResource06, 05 and 07 for normal, hover and pressed. Each
        /// Reset and ShouldSerialize pair must name the same resource as its matching constructor
        /// line.
        /// </summary>
        [Description("最大化按钮正常状态背景图片")]
        public Image MaxBoxBackgroundImageNormal
        {
            get => _maxBoxBackgroundImageNormal;
            set
            {
                _maxBoxBackgroundImageNormal = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetMaxBoxBackgroundImageNormal()
        {
            MaxBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource06();
        }

        private bool ShouldSerializeMaxBoxBackgroundImageNormal()
        {
            return !Extension.ImageEquals(MaxBoxBackgroundImageNormal, ImageResources.UiImages.BitmapResource06());
        }

        [Description("最大化按钮鼠标经过背景图片")]
        public Image MaxBoxBackgroundImageHover
        {
            get => _maxBoxBackgroundImageHover;
            set
            {
                _maxBoxBackgroundImageHover = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetMaxBoxBackgroundImageHover()
        {
            MaxBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource05();
        }

        private bool ShouldSerializeMaxBoxBackgroundImageHover()
        {
            return !Extension.ImageEquals(MaxBoxBackgroundImageHover, ImageResources.UiImages.BitmapResource05());
        }

        [Description("最大化按钮鼠标点击背景图片")]
        public Image MaxBoxBackgroundImagePressed
        {
            get => _maxBoxBackgroundImagePressed;
            set
            {
                _maxBoxBackgroundImagePressed = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetMaxBoxBackgroundImagePressed()
        {
            MaxBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource07();
        }

        private bool ShouldSerializeMaxBoxBackgroundImagePressed()
        {
            return !Extension.ImageEquals(MaxBoxBackgroundImagePressed, ImageResources.UiImages.BitmapResource07());
        }

        /// <summary>
        /// Restore images use BitmapResource12, 11 and 13 for normal, hover and pressed, under the
        /// same Reset and ShouldSerialize pattern.
        /// </summary>
        [Description("恢复按钮正常状态背景图片")]
        public Image ResBoxBackgroundImageNormal
        {
            get => _resBoxBackgroundImageNormal;
            set
            {
                _resBoxBackgroundImageNormal = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetResBoxBackgroundImageNormal()
        {
            ResBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource12();
        }

        private bool ShouldSerializeResBoxBackgroundImageNormal()
        {
            return !Extension.ImageEquals(ResBoxBackgroundImageNormal, ImageResources.UiImages.BitmapResource12());
        }

        [Description("恢复按钮鼠标经过背景图片")]
        public Image ResBoxBackgroundImageHover
        {
            get => _resBoxBackgroundImageHover;
            set
            {
                _resBoxBackgroundImageHover = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetResBoxBackgroundImageHover()
        {
            ResBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource11();
        }

        private bool ShouldSerializeResBoxBackgroundImageHover()
        {
            return !Extension.ImageEquals(ResBoxBackgroundImageHover, ImageResources.UiImages.BitmapResource11());
        }

        [Description("恢复按钮鼠标点击背景图片")]
        public Image ResBoxBackgroundImagePressed
        {
            get => _resBoxBackgroundImagePressed;
            set
            {
                _resBoxBackgroundImagePressed = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetResBoxBackgroundImagePressed()
        {
            ResBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource13();
        }

        private bool ShouldSerializeResBoxBackgroundImagePressed()
        {
            return !Extension.ImageEquals(ResBoxBackgroundImagePressed, ImageResources.UiImages.BitmapResource13());
        }

        /// <summary>
        /// Minimize images use BitmapResource09, 08 and 10 for normal, hover and pressed.
        /// </summary>
        [Description("最小化按钮正常状态背景图片")]
        public Image MinBoxBackgroundImageNormal
        {
            get => _minBoxBackgroundImageNormal;
            set
            {
                _minBoxBackgroundImageNormal = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetMinBoxBackgroundImageNormal()
        {
            MinBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource09();
        }

        private bool ShouldSerializeMinBoxBackgroundImageNormal()
        {
            return !Extension.ImageEquals(MinBoxBackgroundImageNormal, ImageResources.UiImages.BitmapResource09());
        }

        [Description("最小化按钮鼠标经过背景图片")]
        public Image MinBoxBackgroundImageHover
        {
            get => _minBoxBackgroundImageHover;
            set
            {
                _minBoxBackgroundImageHover = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetMinBoxBackgroundImageHover()
        {
            MinBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource08();
        }

        private bool ShouldSerializeMinBoxBackgroundImageHover()
        {
            return !Extension.ImageEquals(MinBoxBackgroundImageHover, ImageResources.UiImages.BitmapResource08());
        }

        [Description("最小化按钮鼠标点击背景图片")]
        public Image MinBoxBackgroundImagePressed
        {
            get => _minBoxBackgroundImagePressed;
            set
            {
                _minBoxBackgroundImagePressed = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetMinBoxBackgroundImagePressed()
        {
            MinBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource10();
        }

        private bool ShouldSerializeMinBoxBackgroundImagePressed()
        {
            return !Extension.ImageEquals(MinBoxBackgroundImagePressed, ImageResources.UiImages.BitmapResource10());
        }

        /// <summary>
        /// Lock images come from a different class, Ui.Images.ImageResources2, using GetBitmap37,
        /// 36 and 35 for normal, hover and pressed.
        /// </summary>
        [Description("锁定按钮正常状态背景图片")]
        public Image LockWindowBoxBackgroundImageNormal
        {
            get => _lockWindowBoxBackgroundImageNormal;
            set
            {
                _lockWindowBoxBackgroundImageNormal = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetLockWindowBoxBackgroundImageNormal()
        {
            LockWindowBoxBackgroundImageNormal = Ui.Images.ImageResources2.GetBitmap37();
        }

        private bool ShouldSerializeLockWindowBoxBackgroundImageNormal()
        {
            return !Extension.ImageEquals(LockWindowBoxBackgroundImageNormal, Ui.Images.ImageResources2.GetBitmap37());
        }

        [Description("锁定按钮鼠标经过背景图片")]
        public Image LockWindowBoxBackgroundImageHover
        {
            get => _lockWindowBoxBackgroundImageHover;
            set
            {
                _lockWindowBoxBackgroundImageHover = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetLockWindowBoxBackgroundImageHover()
        {
            LockWindowBoxBackgroundImageHover = Ui.Images.ImageResources2.GetBitmap36();
        }

        private bool ShouldSerializeLockWindowBoxBackgroundImageHover()
        {
            return !Extension.ImageEquals(LockWindowBoxBackgroundImageHover, Ui.Images.ImageResources2.GetBitmap36());
        }

        [Description("锁定按钮鼠标点击背景图片")]
        public Image LockWindowBoxBackgroundImagePressed
        {
            get => _lockWindowBoxBackgroundImagePressed;
            set
            {
                _lockWindowBoxBackgroundImagePressed = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetLockWindowBoxBackgroundImagePressed()
        {
            LockWindowBoxBackgroundImagePressed = Ui.Images.ImageResources2.GetBitmap35();
        }

        private bool ShouldSerializeLockWindowBoxBackgroundImagePressed()
        {
            return !Extension.ImageEquals(LockWindowBoxBackgroundImagePressed, Ui.Images.ImageResources2.GetBitmap35());
        }

        /// <summary>
        /// Unlock images also come from ImageResources2, using GetBitmap40, 39 and 38 for normal,
        /// hover and pressed.
        /// </summary>
        [Description("解锁按钮正常状态背景图片")]
        public Image UnLockWindowBoxBackgroundImageNormal
        {
            get => _unLockWindowBoxBackgroundImageNormal;
            set
            {
                _unLockWindowBoxBackgroundImageNormal = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetUnLockWindowBoxBackgroundImageNormal()
        {
            UnLockWindowBoxBackgroundImageNormal = Ui.Images.ImageResources2.GetBitmap40();
        }

        private bool ShouldSerializeUnLockWindowBoxBackgroundImageNormal()
        {
            return !Extension.ImageEquals(UnLockWindowBoxBackgroundImageNormal, Ui.Images.ImageResources2.GetBitmap40());
        }

        [Description("解锁按钮鼠标经过背景图片")]
        public Image UnLockWindowBoxBackgroundImageHover
        {
            get => _unLockWindowBoxBackgroundImageHover;
            set
            {
                _unLockWindowBoxBackgroundImageHover = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetUnLockWindowBoxBackgroundImageHover()
        {
            UnLockWindowBoxBackgroundImageHover = Ui.Images.ImageResources2.GetBitmap39();
        }

        private bool ShouldSerializeUnLockWindowBoxBackgroundImageHover()
        {
            return !Extension.ImageEquals(UnLockWindowBoxBackgroundImageHover, Ui.Images.ImageResources2.GetBitmap39());
        }

        [Description("解锁按钮鼠标点击背景图片")]
        public Image UnLockWindowBoxBackgroundImagePressed
        {
            get => _unLockWindowBoxBackgroundImagePressed;
            set
            {
                _unLockWindowBoxBackgroundImagePressed = value;
                if (GetOwnerForm() != null)
                {
                    GetOwnerForm().Refresh();
                }
            }
        }

        private void ResetUnLockWindowBoxBackgroundImagePressed()
        {
            UnLockWindowBoxBackgroundImagePressed = Ui.Images.ImageResources2.GetBitmap38();
        }

        private bool ShouldSerializeUnLockWindowBoxBackgroundImagePressed()
        {
            return !Extension.ImageEquals(UnLockWindowBoxBackgroundImagePressed, Ui.Images.ImageResources2.GetBitmap38());
        }

        #endregion

        #region 控件属性

        /// <summary>
        /// The accessor pairs in this region are plain field reads and writes with no range checks
        /// and no repaint.
        /// </summary>
        internal bool GetCaptionVisible() { return _captionVisible; }

        internal void SetCaptionVisible(bool value) { _captionVisible = value; }

        internal Padding GetClientPadding() { return _clientPadding; }

        internal void SetClientPadding(Padding value) { _clientPadding = value; }

        internal int GetResizeGripSize() { return _resizeGripSize; }

        internal void SetResizeGripSize(int value) { _resizeGripSize = value; }

        internal int GetAnimationDuration() { return _animationDuration; }

        internal void SetAnimationDuration(int value) { _animationDuration = value; }

        internal Color GetHighlightColor() { return _highlightColor; }

        internal void SetHighlightColor(Color value) { _highlightColor = value; }

        internal Color GetAccentColor() { return _accentColor; }

        internal void SetAccentColor(Color value) { _accentColor = value; }

        internal bool GetIsDrawingHoverEffect() { return _isDrawingHoverEffect; }

        internal void SetIsDrawingHoverEffect(bool value) { _isDrawingHoverEffect = value; }

        internal bool GetIsPressedEffectEnabled() { return _isPressedEffectEnabled; }

        internal void SetIsPressedEffectEnabled(bool value) { _isPressedEffectEnabled = value; }

        internal Color GetButtonForeColor() { return _buttonForeColor; }

        internal void SetButtonForeColor(Color value) { _buttonForeColor = value; }

        internal int GetButtonBorderWidth() { return _buttonBorderWidth; }

        internal void SetButtonBorderWidth(int value) { _buttonBorderWidth = value; }

        internal int GetControlBoxSpacing() { return _controlBoxSpacing; }

        internal void SetControlBoxSpacing(int value) { _controlBoxSpacing = value; }

        internal int GetButtonStartX() { return _buttonStartX; }

        internal void SetButtonStartX(int value) { _buttonStartX = value; }

        internal int GetButtonOffsetY() { return _buttonOffsetY; }

        internal void SetButtonOffsetY(int value) { _buttonOffsetY = value; }

        /// <summary>
        /// MaxRotationAngle, HalfRotationAngle and QuarterRotationAngle are stored independently,
        /// at 360, 180 and 90 by default. Setting the maximum does not update the other two.
        /// </summary>
        internal int GetMaxRotationAngle() { return _maxRotationAngle; }

        internal void SetMaxRotationAngle(int value) { _maxRotationAngle = value; }

        internal int GetHalfRotationAngle() { return _halfRotationAngle; }

        internal void SetHalfRotationAngle(int value) { _halfRotationAngle = value; }

        internal int GetQuarterRotationAngle() { return _quarterRotationAngle; }

        internal void SetQuarterRotationAngle(int value) { _quarterRotationAngle = value; }

        internal int GetButtonMargin() { return _buttonMargin; }

        internal void SetButtonMargin(int value) { _buttonMargin = value; }

        internal int GetMinimumSpacing() { return _minimumSpacing; }

        internal void SetMinimumSpacing(int value) { _minimumSpacing = value; }

        internal bool GetIsSmoothingEnabled() { return _isSmoothingEnabled; }

        internal void SetIsSmoothingEnabled(bool value) { _isSmoothingEnabled = value; }

        internal Color GetTextHighlightColor() { return _textHighlightColor; }

        internal void SetTextHighlightColor(Color value) { _textHighlightColor = value; }

        internal Color GetTextHoverColor() { return _textHoverColor; }

        internal void SetTextHoverColor(Color value) { _textHoverColor = value; }

        internal Color GetButtonDisabledColor() { return _buttonDisabledColor; }

        internal void SetButtonDisabledColor(Color value) { _buttonDisabledColor = value; }

        internal Color GetButtonBorderDarkColor() { return _buttonBorderDarkColor; }

        internal void SetButtonBorderDarkColor(Color value) { _buttonBorderDarkColor = value; }

        internal Color GetButtonBorderColor() { return _buttonBorderColor; }

        internal void SetButtonBorderColor(Color value) { _buttonBorderColor = value; }

        internal Color GetButtonShadowColor() { return _buttonShadowColor; }

        internal void SetButtonShadowColor(Color value) { _buttonShadowColor = value; }

        internal bool GetIsRoundedButtonEnabled() { return _isRoundedButtonEnabled; }

        internal void SetIsRoundedButtonEnabled(bool value) { _isRoundedButtonEnabled = value; }

        internal int GetButtonTextOffset() { return _buttonTextOffset; }

        internal void SetButtonTextOffset(int value) { _buttonTextOffset = value; }

        internal int GetButtonIconOffset() { return _buttonIconOffset; }

        internal void SetButtonIconOffset(int value) { _buttonIconOffset = value; }

        internal Size GetCaptionButtonSize() { return _captionButtonSize; }

        internal void SetCaptionButtonSize(Size value) { _captionButtonSize = value; }

        internal ButtonColorTable GetDefaultButtonColorTable() { return _defaultButtonColorTable; }

        internal void SetDefaultButtonColorTable(ButtonColorTable value) { _defaultButtonColorTable = value; }

        internal bool GetIsButtonAnimationEnabled() { return _isButtonAnimationEnabled; }

        internal void SetIsButtonAnimationEnabled(bool value) { _isButtonAnimationEnabled = value; }

        internal BarButtonAlignmentType GetButtonAlignment() { return _buttonAlignment; }

        internal void SetButtonAlignment(BarButtonAlignmentType value) { _buttonAlignment = value; }

        internal int GetIconAreaWidth() { return _iconAreaWidth; }

        internal void SetIconAreaWidth(int value) { _iconAreaWidth = value; }

        internal int GetIconMargin() { return _iconMargin; }

        internal void SetIconMargin(int value) { _iconMargin = value; }

        internal ButtonColorTable GetBarButtonColorTable() { return _barButtonColorTable; }

        internal void SetBarButtonColorTable(ButtonColorTable value) { _barButtonColorTable = value; }

        internal Size GetBarButtonSize() { return _barButtonSize; }

        internal void SetBarButtonSize(Size value) { _barButtonSize = value; }

        /// <summary>
        /// Returns null until an owner is attached, and each public setter that refreshes checks
        /// for that before calling Refresh.
        /// </summary>
        internal Form GetOwnerForm() { return _ownerForm; }

        /// <summary>
        /// Attaching an owner does not refresh it. Values set earlier are painted only when that
        /// form next repaints.
        /// </summary>
        internal void SetOwnerForm(Form value) { _ownerForm = value; }

        #endregion

        /// <summary>
        /// Assigns defaults mostly by writing fields and calling Set methods directly, and no owner
        /// exists yet, so nothing is refreshed during construction. The order of the Set calls
        /// matters wherever one default is computed from another.
        /// </summary>
        public ThemeBase()
        {
            _captionBackgroundImage = null;
            _captionBackgroundImageLayout = ImageLayout.None;
            _captionForeColor = Color.White;
            // A new Font is created for every ThemeBase. The theme keeps referencing it until
            // CaptionFont is given a different instance.
            _captionFont = new Font("微软雅黑", 10f, FontStyle.Bold);
            _closeBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource03();
            _closeBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource02();
            _closeBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource04();
            _maxBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource06();
            _maxBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource05();
            _maxBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource07();
            _resBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource12();
            _resBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource11();
            _resBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource13();
            _minBoxBackgroundImageNormal = ImageResources.UiImages.BitmapResource09();
            _minBoxBackgroundImageHover = ImageResources.UiImages.BitmapResource08();
            _minBoxBackgroundImagePressed = ImageResources.UiImages.BitmapResource10();
            _lockWindowBoxBackgroundImageNormal = Ui.Images.ImageResources2.GetBitmap37();
            _lockWindowBoxBackgroundImageHover = Ui.Images.ImageResources2.GetBitmap36();
            _lockWindowBoxBackgroundImagePressed = Ui.Images.ImageResources2.GetBitmap35();
            _unLockWindowBoxBackgroundImageNormal = Ui.Images.ImageResources2.GetBitmap40();
            _unLockWindowBoxBackgroundImageHover = Ui.Images.ImageResources2.GetBitmap39();
            _unLockWindowBoxBackgroundImagePressed = Ui.Images.ImageResources2.GetBitmap38();
            ThemeName = "湖蓝护眼";
            ResizeBorderWidth = 6;
            CaptionHeight = 32;
            ControlBoxOffset = new Point(4, 4);
            CloseBoxSize = MaxBoxSize = MinBoxSize = RestoreBoxSize = new Size(25, 25);
            CaptionIconLeftMargin = 2;
            CaptionIconSize = new Size(16, 16);
            CaptionTextLeftMargin = 2;
            SetFrameGap(2);
            CornerRadius = 8;
            CornerStyle = RoundStyle.None;
            UseDefaultCornerStyle = true;
            DrawCaptionIcon = true;
            DrawCaptionText = true;
            ShowShadow = false;
            ShadowSize = 6;
            ShadowColor = Color.Black;
            ShadowDarkAlpha = 80;
            ShadowLightAlpha = 0;
            ResizeByShadow = false;
            // The chained assignment evaluates GetLighterColor once. OuterBorderColor receives the
            // result, SecondBorderColor then receives the same value, and the next line copies it
            // into InnerBorderColor.
            SecondBorderColor = (OuterBorderColor = MyGraphics.ColorHelper.GetLighterColor(Color.FromArgb(75, 159, 216), 10));
            InnerBorderColor = SecondBorderColor;
            // The top and bottom caption gradient colors get one identical value in the same way,
            // computed from the same base color and amount as the border colors.
            CaptionGradientTopColor = (CaptionGradientBottomColor = MyGraphics.ColorHelper.GetLighterColor(Color.FromArgb(75, 159, 216), 10));
            // _captionForeColor is already White from the field write above, so this setter
            // returns at its equality check; with no owner yet, it could not refresh anyway.
            CaptionForeColor = Color.White;
            FormBackColor = SystemColors.Control;
            DrawClientEdge = true;
            CenterCaptionText = false;
            CloseBoxColorTable = ButtonColorTable.GetDevWhiteThemeCloseBtnColor();
            MaxRestoreBoxColorTable = ButtonColorTable.GetDevWhiteThemeMinMaxBtnColor();
            // The minimize and lock tables take the value held by MaxRestoreBoxColorTable. If
            // ButtonColorTable is a reference type, all three properties then refer to one table,
            // and editing its colors affects all three buttons.
            MinBoxColorTable = MaxRestoreBoxColorTable;
            LockBoxColorTable = MaxRestoreBoxColorTable;
            SetCaptionVisible(true);
            // Padding arguments are left, top, right and bottom, so the client padding is 6, 38,
            // 100 and 0 pixels.
            SetClientPadding(new Padding(6, 38, 100, 0));
            SetResizeGripSize(3);
            SetAnimationDuration(100);
            SetHighlightColor(Color.LightSkyBlue);
            SetAccentColor(Color.Red);
            SetIsDrawingHoverEffect(false);
            SetIsPressedEffectEnabled(false);
            SetButtonForeColor(Color.White);
            SetButtonBorderWidth(3);
            SetControlBoxSpacing(26);
            // ButtonStartX copies ControlBoxSpacing as it is now, 26. It is a snapshot, so a later
            // SetControlBoxSpacing leaves ButtonStartX unchanged.
            SetButtonStartX(GetControlBoxSpacing());
            SetButtonMargin(8);
            // This call must come after SetButtonMargin because the offset is the negated margin:
            // 8 gives -8. If it ran earlier it would read the field's default 0 and store 0.
            SetButtonOffsetY(-GetButtonMargin());
            SetMinimumSpacing(2);
            SetMaxRotationAngle(360);
            SetHalfRotationAngle(180);
            SetQuarterRotationAngle(90);
            SetIsSmoothingEnabled(true);
            SetTextHighlightColor(Color.White);
            SetTextHoverColor(Color.White);
            SetButtonDisabledColor(Color.LightGray);
            SetButtonBorderDarkColor(Color.DarkGray);
            SetButtonBorderColor(Color.Gray);
            // Alpha 180 out of 255 over white gives a partly transparent white for the button
            // shadow.
            SetButtonShadowColor(Color.FromArgb(180, Color.White));
            SetIsRoundedButtonEnabled(true);
            // Computed from the border width set earlier: 3 + 4 gives 7. Like ButtonStartX, it is
            // not recomputed if the border width changes later.
            SetButtonTextOffset(GetButtonBorderWidth() + 4);
            SetButtonIconOffset(4);
            SetCaptionButtonSize(new Size(25, 18));
            // DefaultTable is called here and again for the bar button table, so the two are
            // filled by separate calls.
            SetDefaultButtonColorTable(ButtonColorTable.DefaultTable());
            SetIsButtonAnimationEnabled(true);
            SetButtonAlignment(BarButtonAlignmentType.Left);
            // Uses the same formula as the text offset, so the icon area width also starts at 7
            // and stays fixed if the border width changes later.
            SetIconAreaWidth(GetButtonBorderWidth() + 4);
            SetIconMargin(4);
            SetBarButtonSize(new Size(36, 18));
            SetBarButtonColorTable(ButtonColorTable.DefaultTable());
        }

        /// <summary>
        /// Runs the parameterless constructor first, so all defaults are in place before the owner
        /// is stored and no setter repaints the form during construction.
        /// </summary>
        public ThemeBase(Form owner) : this()
        {
            SetOwnerForm(owner);
        }
    }
}
