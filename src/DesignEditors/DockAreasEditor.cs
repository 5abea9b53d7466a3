/*
 * Supplies a drop-down property editor for DockAreas flag values: the property grid calls
 * EditValue, which loads the current flags into a picker of six toggle buttons, shows the picker
 * as a drop-down and returns the flags read back after it closes. The picker keeps the incoming
 * value, so clearing every button returns the old value rather than an empty set. One picker
 * instance is created on first use and reused for every later edit through the same editor.
 * SetSelectedAreas must therefore run before each drop-down to overwrite the state left by the
 * previous edit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using TORREBEX.Core;

namespace DesignEditors
{
    /// <summary>
    /// DockArea编辑器
    /// </summary>
    class DockAreasEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// 控件实例
        /// </summary>
        private DockAreasPicker control;

        /// <summary>
        /// 获取编辑器样式
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // DropDown makes the property grid show an arrow button that opens EditValue's control
            // below the property row, instead of a modal dialog.
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (this.control == null)
                this.control = new DockAreasPicker();

            // The current flags are loaded before showing the picker, because the cached picker
            // may still hold the choice from an earlier property.
            this.control.SetSelectedAreas((DockAreas)value);

            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // DropDownControl blocks until the drop-down closes, so the selection is read only
            // after the user has finished with it.
            edSvc.DropDownControl(this.control);

            return this.control.GetSelectedAreas();
        }

        #region / 编辑器UI /

        /// <summary>
        /// 停靠区编辑控件
        /// </summary>
        class DockAreasPicker : UserControl
        {
            /// <summary>
            /// 浮动窗口
            /// </summary>
            CheckBox chkFloat;

            /// <summary>
            /// 停靠在左边
            /// </summary>
            CheckBox chkDockLeft;

            /// <summary>
            /// 停靠在右边
            /// </summary>
            CheckBox chkDockRight;

            /// <summary>
            /// 停靠在上边
            /// </summary>
            CheckBox chkDockTop;

            /// <summary>
            /// 停靠在下边
            /// </summary>
            CheckBox chkDockBottom;

            /// <summary>
            /// 文档窗口
            /// </summary>
            CheckBox chkDocument;

            /// <summary>
            /// 当前的值
            /// </summary>
            DockAreas value;

            /// <summary>
            /// 构造方法
            /// </summary>
            public DockAreasPicker()
            {
                this.chkFloat = new CheckBox();
                this.chkDockLeft = new CheckBox();
                this.chkDockRight = new CheckBox();
                this.chkDockTop = new CheckBox();
                this.chkDockBottom = new CheckBox();
                this.chkDocument = new CheckBox();

                // Layout is suspended so docking is worked out once, after all six buttons and the
                // final size have been set.
                this.SuspendLayout();

                // Button appearance turns each CheckBox into a toggle button; only the float
                // button carries text, and the other five are told apart by their position.
                this.chkFloat.Appearance = Appearance.Button;
                this.chkFloat.Dock = DockStyle.Top;
                this.chkFloat.Height = 24;
                this.chkFloat.Text = Strings.DockAreaEditor_FloatCheckBoxText;
                this.chkFloat.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.chkFloat.FlatStyle = FlatStyle.System;

                this.chkDockLeft.Appearance = Appearance.Button;
                this.chkDockLeft.Dock = DockStyle.Left;
                this.chkDockLeft.Width = 24;
                this.chkDockLeft.FlatStyle = FlatStyle.System;

                this.chkDockRight.Appearance = Appearance.Button;
                this.chkDockRight.Dock = DockStyle.Right;
                this.chkDockRight.Width = 24;
                this.chkDockRight.FlatStyle = FlatStyle.System;

                this.chkDockTop.Appearance = Appearance.Button;
                this.chkDockTop.Dock = DockStyle.Top;
                this.chkDockTop.Height = 24;
                this.chkDockTop.FlatStyle = FlatStyle.System;

                this.chkDockBottom.Appearance = Appearance.Button;
                this.chkDockBottom.Dock = DockStyle.Bottom;
                this.chkDockBottom.Height = 24;
                this.chkDockBottom.FlatStyle = FlatStyle.System;

                this.chkDocument.Appearance = Appearance.Button;
                this.chkDocument.Dock = DockStyle.Fill;
                this.chkDocument.FlatStyle = FlatStyle.System;

                // Docking is applied from the last control in the collection to the first.
                // chkFloat therefore takes the full-width top strip first, then left, right, top
                // and bottom take the edges of what is left, and chkDocument fills the centre;
                // reordering this array changes the layout.
                this.Controls.AddRange(new Control[]{
                    this.chkDocument,
                    this.chkDockBottom,
                    this.chkDockTop,
                    this.chkDockRight,
                    this.chkDockLeft,
                    this.chkFloat});
                
                // With this size the float strip is 160x24, the left and right columns are 24x120,
                // the top and bottom bars are 112x24, and the document button fills the remaining
                // 112x72 in the middle.
                this.Size = new System.Drawing.Size(160, 144);
                this.BackColor = System.Drawing.SystemColors.Control;

                this.ResumeLayout();
            }

            /// <summary>
            /// 设置值
            /// </summary>
            /// <param name="value"></param>
            public void SetSelectedAreas(DockAreas value)
            {
                // The stored value is the fallback that GetSelectedAreas returns when every button
                // ends up unchecked.
                this.value = value;

                // All buttons are cleared first because the picker is reused, so flags absent from
                // value must not stay checked from a previous edit.
                this.chkDockLeft.Checked = false;
                this.chkDockRight.Checked = false;
                this.chkDockTop.Checked = false;
                this.chkDockBottom.Checked = false;
                this.chkDocument.Checked = false;
                this.chkFloat.Checked = false;

                // Each flag is tested on its own, so any combination of bits checks the matching
                // buttons; bits that have no button here are not shown.
                if ((value & DockAreas.DockLeft) != 0)
                    this.chkDockLeft.Checked = true;

                if ((value & DockAreas.DockRight) != 0)
                    this.chkDockRight.Checked = true;

                if ((value & DockAreas.DockTop) != 0)
                    this.chkDockTop.Checked = true;

                if ((value & DockAreas.DockTop) != 0)
                    this.chkDockTop.Checked = true;

                if ((value & DockAreas.DockBottom) != 0)
                    this.chkDockBottom.Checked = true;

                if ((value & DockAreas.Document) != 0)
                    this.chkDocument.Checked = true;

                if ((value & DockAreas.Float) != 0)
                    this.chkFloat.Checked = true;
            }

            /// <summary>
            /// 获取值
            /// </summary>
            /// <returns></returns>
            public DockAreas GetSelectedAreas()
            {
                // Starts from no flags and ORs in one bit per checked button; for example, Float
                // and Document checked gives Float | Document.
                DockAreas da = (DockAreas)0;

                if (this.chkFloat.Checked)
                    da |= DockAreas.Float;
                if (this.chkDockLeft.Checked)
                    da |= DockAreas.DockLeft;
                if (this.chkDockRight.Checked)
                    da |= DockAreas.DockRight;
                if (this.chkDockTop.Checked)
                    da |= DockAreas.DockTop;
                if (this.chkDockBottom.Checked)
                    da |= DockAreas.DockBottom;
                if (this.chkDocument.Checked)
                    da |= DockAreas.Document;

                // An empty selection falls back to the value passed to SetSelectedAreas, so the
                // editor never hands back zero; for example, loading DockLeft and then unchecking
                // it returns DockLeft unchanged.
                if (da == 0)
                    return this.value;
                else
                    return da;
            }
        }

        #endregion
    }
}
