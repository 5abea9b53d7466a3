/*
 * Tests the building blocks under the docking code without a panel: the event aggregator that
 * delivers typed messages to subscribers by ID, the DockHelpers utilities for settings, type
 * checks, direction mapping and exception logging, the thread recorded by PluginException, the
 * type converter for the four-flag context menu object, and the DockAreas drop-down editor.
 * Receiver records every message it gets as "value@source" and can run a callback while it is
 * handling one. EditorService stands in for the Windows Forms editor service, so the editor's
 * drop-down runs synchronously inside the test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CoreUtils;
using TORREBEX.Core;
using Xunit;

namespace TORREBEX.Core.Tests
{
    public class FoundationTests
    {
        class Receiver : IHandle<string>
        {
            /// <summary>
            /// Every message handled is recorded as value + "@" + source, so a null source leaves a
            /// trailing "@".
            /// </summary>
            public readonly List<string> Got = new List<string>();
            public Action OnMsg;

            public void MsgHandle(string value, string srcHandlID = null)
            {
                Got.Add(value + "@" + srcHandlID);
                // The callback runs after the message is recorded, so a hook that subscribes a new
                // receiver fires while the hub is still delivering.
                if (OnMsg != null) OnMsg();
            }
        }

        [Fact]
        public void EventAggregator_DeliversToTargetsOrToAll()
        {
            var hub = new EventAggregator();
            var a = new Receiver();
            var b = new Receiver();
            hub.Subscribe(a, "A");
            hub.Subscribe(b, "B");

            // The third argument sends the message only to the subscriber registered as "B";
            // without it every string handler receives it.
            hub.Publish("one", "src", "B");
            hub.Publish("all", "src");
            // An int message has no IHandle<int> subscriber, so neither receiver records anything.
            hub.Publish(5, "src");
            // 处理中订阅新的接收者，后面的订阅者照样收到
            a.OnMsg = () => hub.Subscribe(new Receiver(), "C");
            hub.Publish("late", "src");

            Assert.Equal(new[] { "all@src", "late@src" }, a.Got);
            Assert.Equal(new[] { "one@src", "all@src", "late@src" }, b.Got);
        }

        [Fact]
        public void EventAggregator_RepeatedSubscribeKeepsFirstId()
        {
            var hub = new EventAggregator();
            var a = new Receiver();
            int raised = 0;
            hub.EventSubscribed += s => raised++;
            hub.Subscribe(a, "first");
            // The second Subscribe of the same receiver keeps its first ID, so "x" addressed to
            // "second" is lost, yet EventSubscribed fires both times.
            hub.Subscribe(a, "second");

            hub.Publish("x", null, "second");
            hub.Publish("y", null, "first");

            Assert.Equal(new[] { "y@" }, a.Got);
            Assert.Equal(2, raised);
        }

        /// <summary>
        /// NoInlining keeps the receiver local in its own stack frame, so nothing in the test
        /// method keeps the object reachable once this returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference SubscribeTemporary(EventAggregator hub)
        {
            var r = new Receiver();
            hub.Subscribe(r, "gone");
            return new WeakReference(r);
        }

        [Fact]
        public void EventAggregator_DoesNotKeepSubscribersAlive()
        {
            var hub = new EventAggregator();
            var live = new Receiver();
            hub.Subscribe(live, "live");
            WeakReference gone = SubscribeTemporary(hub);
            // Collecting, running finalizers and collecting again lets the weakly held receiver be
            // reclaimed before the next publish.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            hub.Publish("after");

            Assert.False(gone.IsAlive);
            Assert.Equal(new[] { "after@" }, live.Got);
        }

        [Fact]
        public void DockHelpers_ReadsSettingsFile()
        {
            Assert.Equal("plugins", DockHelpers.ReadConfigValue("PluginDir"));
            // A missing key yields an empty string rather than null or an exception.
            Assert.Equal(string.Empty, DockHelpers.ReadConfigValue("NoSuchKey"));
        }

        interface IShape { }
        class Shape : IShape { }
        class Square : Shape { }

        [Fact]
        public void DockHelpers_InheritsFrom()
        {
            Assert.True(DockHelpers.InheritsFrom(typeof(Square), typeof(Shape)));
            Assert.True(DockHelpers.InheritsFrom(typeof(Square), typeof(object)));
            Assert.True(DockHelpers.InheritsFrom(typeof(Square), typeof(IShape)));
            // A type counts as inheriting from itself, as well as from its base classes, object
            // and its interfaces; a null type never does.
            Assert.True(DockHelpers.InheritsFrom(typeof(Shape), typeof(Shape)));
            Assert.False(DockHelpers.InheritsFrom(typeof(Shape), typeof(Square)));
            Assert.False(DockHelpers.InheritsFrom(null, typeof(Shape)));
        }

        [Fact]
        public void DockHelpers_MapsDirections()
        {
            // The Out prefix does not affect the alignment, which only gives the side; None maps
            // to None.
            Assert.Equal(DockAlignment.Left, DockDirection.OutLeft.ToDockAlignment());
            Assert.Equal(DockAlignment.Bottom, DockDirection.Bottom.ToDockAlignment());
            Assert.Equal(DockAlignment.None, DockDirection.None.ToDockAlignment());
            // A plain direction stays inside the document area, while an Out direction maps to the
            // matching dock state at the panel's edge.
            Assert.Equal(DockState.Document, DockDirection.Right.ToDockState());
            Assert.Equal(DockState.DockRight, DockDirection.OutRight.ToDockState());
            Assert.Equal(DockState.DockTop, DockDirection.OutTop.ToDockState());
        }

        [Fact]
        public void DockHelpers_LogExceptionWritesExLogInDetail()
        {
            Exception ex;
            try { throw new InvalidOperationException("outer-fault", new FormatException("inner-fault")); }
            catch (Exception e) { ex = e; }

            DockHelpers.LogException(ex, "here");

            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "L2480");
            // All *_Ex.log files in the fixed log folder under the base directory are read
            // together, so entries from earlier runs do not hide this one.
            string text = string.Concat(Directory.GetFiles(dir, "*_Ex.log").Select(File.ReadAllText));
            Assert.Contains("[L2506] [here] outer-fault", text);
            Assert.Contains("System.InvalidOperationException", text);
            Assert.Contains("inner-fault", text);
            Assert.Contains("System.FormatException", text);
            // The test method's name appears because the logged detail includes the stack trace,
            // not only the messages of the outer and inner exceptions.
            Assert.Contains(nameof(DockHelpers_LogExceptionWritesExLogInDetail), text);
        }

        [Fact]
        public void PluginException_KeepsTheThreadThatThrew()
        {
            PluginException e = null;
            System.Threading.Thread worker = new System.Threading.Thread(() => e = new PluginException("x"));
            worker.Start();
            worker.Join();

            // ThreadID is taken when the exception is constructed, here on the worker thread, not
            // on the thread that later reads it.
            Assert.NotEqual(System.Threading.Thread.CurrentThread.ManagedThreadId, e.ThreadID);
        }

        [Fact]
        public void ContextMenuVisibleConverter_RoundTripsAndRejectsWrongCount()
        {
            var converter = TypeDescriptor.GetConverter(typeof(PluginContextMenuVisibleObject));
            var value = new PluginContextMenuVisibleObject(true, false, true, false);

            string text = converter.ConvertToString(value);
            var back = (PluginContextMenuVisibleObject)converter.ConvertFromString(text);

            // The four flags are written in constructor order as comma-separated Boolean text.
            Assert.Equal("True,False,True,False", text);
            Assert.True(back == value);
            // Finding the round-tripped copy in a HashSet requires its hash code to agree with the
            // == equality asserted just before.
            Assert.Contains(back, new HashSet<PluginContextMenuVisibleObject> { value });
            // A string with the wrong number of parts is rejected with ArgumentException rather
            // than being padded.
            Assert.Throws<ArgumentException>(() => converter.ConvertFromString("True,False"));
            // The InstanceDescriptor lets a designer rebuild the value through its constructor;
            // invoking it must give an equal object.
            var descriptor = (InstanceDescriptor)converter.ConvertTo(value, typeof(InstanceDescriptor));
            Assert.True((PluginContextMenuVisibleObject)descriptor.Invoke() == value);
        }

        class EditorService : IWindowsFormsEditorService, IServiceProvider
        {
            public Func<Control, DockAreas> Edit;
            public DockAreas Shown;

            /// <summary>
            /// Returns itself for any requested service, so the editor always receives this fake as
            /// its IWindowsFormsEditorService.
            /// </summary>
            public object GetService(Type serviceType) { return this; }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return DialogResult.OK; }

            public void DropDownControl(Control control)
            {
                // Runs the test's callback on the picker at once and keeps what it returns as the
                // areas the picker showed on opening.
                Shown = Edit(control);
            }
        }

        private static DockAreas Checked(Control picker)
        {
            var boxes = picker.Controls.OfType<CheckBox>().ToList();
            // Check boxes are matched to flags by their position, so this order must follow the
            // order the picker adds its boxes.
            DockAreas[] flags = { DockAreas.Document, DockAreas.DockBottom, DockAreas.DockTop, DockAreas.DockRight, DockAreas.DockLeft, DockAreas.Float };
            DockAreas result = 0;
            for (int i = 0; i < boxes.Count; i++)
                if (boxes[i].Checked) result |= flags[i];
            return result;
        }

        [Fact]
        public void DockAreasEditor_PicksAreas()
        {
            UiThread.Run(() =>
            {
                var editor = new DesignEditors.DockAreasEditor();
                var service = new EditorService();
                Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(null));

                service.Edit = picker =>
                {
                    DockAreas shown = Checked(picker);
                    picker.Controls.OfType<CheckBox>().First(c => c.Dock == DockStyle.Right).Checked = true;
                    picker.Controls.OfType<CheckBox>().First(c => c.Dock == DockStyle.Left).Checked = false;
                    return shown;
                };
                // Starting from DockLeft|DockTop|Float, the callback checks the right-docked box
                // and clears the left-docked one, so DockRight|DockTop|Float comes back.
                object picked = editor.EditValue(null, service, DockAreas.DockLeft | DockAreas.DockTop | DockAreas.Float);
                Assert.Equal(DockAreas.DockLeft | DockAreas.DockTop | DockAreas.Float, service.Shown);
                Assert.Equal(DockAreas.DockRight | DockAreas.DockTop | DockAreas.Float, picked);

                // 全部取消时返回原值
                service.Edit = picker =>
                {
                    foreach (CheckBox c in picker.Controls) c.Checked = false;
                    return Checked(picker);
                };
                // When every box is cleared, the editor keeps the value it was given, here
                // Document, instead of returning no areas.
                Assert.Equal(DockAreas.Document, editor.EditValue(null, service, DockAreas.Document));
            });
        }
    }
}
