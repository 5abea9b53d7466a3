/*
 * Test plugins that record each lifecycle event and each string message they receive in a shared
 * List<string> stored in the AppDomain under a fixed key. Tests can then check the order of events
 * for each plugin ID. OtherPlugin records the same way under a different type.
 */
using System;
using System.Collections.Generic;
using TORREBEX.Core;

namespace TestPlugins
{
    /// <summary>
    /// 记录自己的事件和收到的消息
    /// </summary>
    public class RecordingPlugin : PluginBase, IHandle<string>
    {
        public RecordingPlugin()
        {
            // Handlers are attached in the constructor, so every event the plugin raises is
            // recorded, tagged with the PluginID it has when the event fires.
            PluginOpening += (s, e) => Record("Opening");
            PluginOpened += (s, e) => Record("Opened");
            PluginActived += (s, e) => Record("Actived");
            PluginDeactiving += (p, e) => Record("Deactiving");
            PluginDeactived += (s, e) => Record("Deactived");
            PluginFloated += (s, e) => Record("Floated");
            PluginClosing += (p, e) => Record("Closing");
            PluginClosed += (s, e) => Record("Closed");
        }

        public void MsgHandle(string value, string srcHandlID = null)
        {
            // srcHandlID may be null, which gives an entry ending in "from ".
            Record("Msg " + value + " from " + srcHandlID);
        }

        private void Record(string what)
        {
            // Entries have the form "ID:what". When no List<string> is stored under the key,
            // nothing is recorded and no error is raised.
            List<string> events = AppDomain.CurrentDomain.GetData("TORREBEX.PluginEvents") as List<string>;
            if (events != null)
                events.Add(PluginID + ":" + what);
        }
    }

    /// <summary>
    /// 另一个插件类
    /// </summary>
    public class OtherPlugin : RecordingPlugin
    {
    }
}
