/*
 * Bit flags for dock areas; each member owns one bit, so values combine with OR, as in DockLeft |
 * Document giving 0x22.
 */
namespace TORREBEX.Core
{
    using DesignEditors;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;

    [Serializable]
    [Editor(typeof(DockAreasEditor), typeof(UITypeEditor)), Flags]
    public enum DockAreas
    {
        Float = 1,
        DockLeft = 2,
        DockRight = 4,
        DockTop = 8,
        DockBottom = 0x10,
        Document = 0x20
    }
}
