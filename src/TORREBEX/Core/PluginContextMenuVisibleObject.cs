/*
 * Holds four independent booleans that decide which close and pop-out items a context menu shows,
 * all true by default. The object is edited in a property grid as one expandable value through
 * PluginContextMenuVisibleObjectConverter. Equality is by value: Equals and != both go through the
 * == operator, which compares the four flags. GetHashCode packs the same four flags into a bit
 * mask, so equal instances hash alike.
 */
using System.ComponentModel;

namespace TORREBEX.Core
{
    /// <summary>
    /// 上下文菜单显示位置控制
    /// </summary>
    [TypeConverter(typeof(PluginContextMenuVisibleObjectConverter))]
    public class PluginContextMenuVisibleObject
    {
        /// <summary>
        /// Each backing field starts true to match its DefaultValue(true) attribute. The property
        /// grid compares against that attribute to decide whether the value shows as changed and
        /// whether Reset applies, so the two must stay in step.
        /// </summary>
        private bool closeThisMenuVisible = true;
        /// <summary>
        /// 显示关闭当前菜单项
        /// </summary>
        [Description("是否显示关闭当前菜单项")]
        [DefaultValue(true)]
        [Browsable(true)]
        public bool CloseThisMenuVisible
        {
            get
            {
                return closeThisMenuVisible;
            }
            set
            {
                closeThisMenuVisible = value;
            }
        }
        /// <summary>
        /// 显示关闭除此之外在全关闭菜单项
        /// </summary>
        private bool closeAllMenuExceptThisVisible = true;
        [Browsable(true)]
        [Description("是否显示除此之外全关闭菜单项")]
        [DefaultValue(true)]
        public bool CloseAllMenuExceptThisVisible
        {
            get
            {
                return closeAllMenuExceptThisVisible;
            }
            set
            {
                closeAllMenuExceptThisVisible = value;
            }
        }
        /// <summary>
        /// 显示关闭全部退管菜单项
        /// </summary>
        private bool closeAllMenuVisible = true;
        [DefaultValue(true)]
        [Browsable(true)]
        [Description("是否显示关闭所有菜单项")]
        public bool CloseAllMenuVisible
        {
            get
            {
                return closeAllMenuVisible;
            }
            set
            {
                closeAllMenuVisible = value;
            }
        }
        /// <summary>
        /// 显示弹出并最大化菜单项
        /// </summary>
        private bool pupMenuAndMaximumVisible = true;
        /// <summary>
        /// 是否显示弹出菜单并最大化菜单项
        /// </summary>
        [DefaultValue(true)]
        [Description("是否显示弹出并最大化菜单项")]
        [Browsable(true)]
        public bool PupMenuAndMaximumVisible
        {
            get
            {
                return pupMenuAndMaximumVisible;
            }
            set
            {
                pupMenuAndMaximumVisible = value;
            }
        }
        /// <summary>
        /// Leaves all four flags at their field initializers, which are all true; ConvertFrom
        /// starts from this instance and then overwrites each flag.
        /// </summary>
        public PluginContextMenuVisibleObject()
        {
        }
        /// <summary>
        /// /默认值初始化
        /// </summary>
        /// <param name="b1">显示关闭除此之外在全关闭菜单项</param>
        /// <param name="b2">显示关闭全部退管菜单项</param>
        /// <param name="b3">显示关闭当前菜单项</param>
        /// <param name="b4">显示弹出菜单并最大化菜单项</param>
        public PluginContextMenuVisibleObject(bool b1, bool b2, bool b3,bool b4)
        {
            // The parameter order differs from the order in which the properties are declared; the
            // converter's string format and its InstanceDescriptor both rely on b1 to b4 mapping
            // exactly as assigned here.
            this.CloseAllMenuExceptThisVisible = b1;
            this.CloseAllMenuVisible = b2;
            this.CloseThisMenuVisible = b3;
            this.PupMenuAndMaximumVisible = b4;
        }
        /// <summary>
        /// 重载object基类的Equals方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for any other type, and == then returns false because this
            // is never null; for example, Equals("x") is false.
            return this == obj as PluginContextMenuVisibleObject;
        }
        /// <summary>
        /// 与Equals一致：四个标志相同的实例哈希值相同
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Each flag sets one bit, giving values from 0 to 15; all four true gives 1|2|4|8 =
            // 15, and only CloseAllMenuExceptThisVisible true gives 1.
            return (CloseAllMenuExceptThisVisible ? 1 : 0) | (CloseAllMenuVisible ? 2 : 0) | (CloseThisMenuVisible ? 4 : 0) | (PupMenuAndMaximumVisible ? 8 : 0);
        }
        /// <summary>
        /// 重载==操作符
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool operator ==(PluginContextMenuVisibleObject p1, PluginContextMenuVisibleObject p2)
        {
            // ReferenceEquals is used because writing p1 == p2 or p1 == null here would re-enter
            // this operator. The same reference, including both null, counts as equal.
            if (object.ReferenceEquals(p1, p2))
                return true;
            // Exactly one null is unequal, which also keeps the property reads below from
            // dereferencing null.
            if (object.ReferenceEquals(p1, null) || object.ReferenceEquals(p2, null))
                return false;
            return p1.CloseAllMenuExceptThisVisible == p2.CloseAllMenuExceptThisVisible && p1.CloseAllMenuVisible == p2.CloseAllMenuVisible && p1.CloseThisMenuVisible
                == p2.CloseThisMenuVisible && p1.PupMenuAndMaximumVisible == p2.PupMenuAndMaximumVisible;
        }
        /// <summary>
        /// 重载!=操作符
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool operator !=(PluginContextMenuVisibleObject p1, PluginContextMenuVisibleObject p2)
        {
            // Defined as the negation of ==, so the two operators can never disagree.
            return !(p1 == p2);
        }
        /// <summary>
        /// 默认参数
        /// </summary>
        public static PluginContextMenuVisibleObject DefaultValue = new PluginContextMenuVisibleObject(true, true, true, true);
    }
}
