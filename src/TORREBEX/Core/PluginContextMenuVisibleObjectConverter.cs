/*
 * Lets the property grid and the designer's code generator handle PluginContextMenuVisibleObject.
 * As an ExpandableObjectConverter it shows the four flags as child rows. It converts the value to
 * and from a comma-separated text of four booleans for the collapsed row. It also supplies an
 * InstanceDescriptor naming the four-bool constructor, so generated code can recreate the value.
 * Both the text and the constructor arguments use the order CloseAllMenuExceptThisVisible,
 * CloseAllMenuVisible, CloseThisMenuVisible, PupMenuAndMaximumVisible.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;

namespace TORREBEX.Core
{
    public class PluginContextMenuVisibleObjectConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepting string lets the user type into the collapsed row, which the grid then
            // passes to ConvertFrom.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            else if (destinationType == typeof(InstanceDescriptor))
            {
                // Reporting InstanceDescriptor support lets designer serialization ask ConvertTo
                // for the constructor call that rebuilds the value.
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// 将自定义类型转换为字符串
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string fullString = "";
            if (destinationType == typeof(string))
            {
                PluginContextMenuVisibleObject p = (PluginContextMenuVisibleObject)value;
                // Booleans format as True or False, so the default value becomes
                // "True,True,True,True".
                fullString = string.Format("{0},{1},{2},{3}", p.CloseAllMenuExceptThisVisible, p.CloseAllMenuVisible, p.CloseThisMenuVisible,
                    p.PupMenuAndMaximumVisible);
                return fullString;
            }
            else if (destinationType == typeof(InstanceDescriptor))
            {
                //这个是很重要的步骤，将类属性构造函数的信息附加到PropertyGrid控件中
                ConstructorInfo ci = typeof(PluginContextMenuVisibleObject).GetConstructor(new Type[] { typeof(bool), typeof(bool),
                typeof(bool), typeof(bool)});
                // Arguments are listed in the constructor's parameter order; swapping them would
                // swap flags in the regenerated code.
                PluginContextMenuVisibleObject p = (PluginContextMenuVisibleObject)value;
                return new InstanceDescriptor(ci, new object[] { p.CloseAllMenuExceptThisVisible, p.CloseAllMenuVisible, p.CloseThisMenuVisible,
                p.PupMenuAndMaximumVisible });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        /// 将字符串中的数据还原到自定义类型的值中
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // The text is split on commas only: "True,False,True,True" yields four parts,
                // while "True,False" or text with a fifth part fails the count check.
                string[] v = ((string)value).Split(new char[] { ',' });
                if (v.GetLength(0) != 4)
                {
                    throw new System.ArgumentException("参数数量不符合要求");
                }
                PluginContextMenuVisibleObject p = new PluginContextMenuVisibleObject();
                // Convert.ToBoolean accepts True or False in any letter case and throws
                // FormatException on other text, such as "1".
                p.CloseAllMenuExceptThisVisible = System.Convert.ToBoolean(v[0]);
                p.CloseAllMenuVisible = System.Convert.ToBoolean(v[1]);
                p.CloseThisMenuVisible = System.Convert.ToBoolean(v[2]);
                p.PupMenuAndMaximumVisible = System.Convert.ToBoolean(v[3]);
                return p;
            }
            // Input that is not a string goes to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
