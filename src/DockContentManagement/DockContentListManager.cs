namespace DockContentManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TORREBEX.Core;

    /// <summary>
    /// 激活历史：记录每个内容最近一次激活的时间，关闭或隐藏活动内容时激活此前最近的内容
    /// </summary>
    internal class DockContentListManager : IDockContentListManager
    {
        private readonly PluginPanel dockPanel;
        private readonly List<ActiveInfo> list = new List<ActiveInfo>();
        private DateTime lastTime;

        public DockContentListManager(PluginPanel dockPanel)
        {
            this.dockPanel = dockPanel;
        }

        public void AddToList(IDockContent content)
        {
            if (!list.Any(i => i.Content == content))
                list.Add(new ActiveInfo() { Content = content, UpdateTime = DateTime.MinValue });
        }

        public void RemoveFromList(IDockContent content)
        {
            list.RemoveAll(i => i.Content == content);
        }

        /// <summary>
        /// 记录激活时间：连续激活时间相同时后者加一个刻度，保证先后次序
        /// </summary>
        public void Activate(IDockContent content)
        {
            AddToList(content);
            DateTime now = DateTime.Now;
            lastTime = now > lastTime ? now : lastTime.AddTicks(1);
            list.First(i => i.Content == content).UpdateTime = lastTime;
        }

        /// <summary>
        /// 内容放弃激活：激活此前最近激活过的其他显示中的内容
        /// </summary>
        public void GiveUpFocus(IDockContent content)
        {
            IDockContent next = MostRecent(dockPanel.Contents.Where(c => c != content && !c.DockHandler.IsHidden && c.DockHandler.Pane != null));
            if (next != null)
                dockPanel.ActivateContent(next);
        }

        /// <summary>
        /// 候选内容中最近激活过的一个
        /// </summary>
        public IDockContent MostRecent(IEnumerable<IDockContent> candidates)
        {
            List<IDockContent> items = candidates.ToList();
            ActiveInfo info = list.Where(i => items.Contains(i.Content)).OrderByDescending(i => i.UpdateTime).FirstOrDefault();
            if (info != null)
                return info.Content;
            return items.FirstOrDefault();
        }
    }
}
