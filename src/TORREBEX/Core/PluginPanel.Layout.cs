/*
 * Writes the panel's layout to an XML file and rebuilds it from one. SaveAsXml flattens contents,
 * panes and containers into lists and stores every cross-reference as a position in those lists.
 * LoadFromXml replays the same positions in the same order, so the Contents list has to be rebuilt
 * before Panes, and float windows have to be created before any pane refers to them. Content
 * objects are never serialized: only their identifying attributes are written, and a
 * caller-supplied DeserializeDockContent turns them back into live contents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace TORREBEX.Core
{
    /// <summary>
    /// 布局文件：保存和恢复内容、窗格、停靠窗口和浮动窗口
    /// </summary>
    public partial class PluginPanel
    {
        /// <summary>
        /// These element names belong only to this layout format, and Strings supplies the rest, so
        /// both methods must use the same name for every element and attribute.
        /// </summary>
        private const string PANES = "Panes";
        private const string PANE = "Pane";
        private const string CONTENT = "Content";
        private const string INDEX = "Index";
        private const string DOCKWINDOWS = "DockWindows";
        private const string DOCKWINDOW = "DockWindow";
        private const string FLOATWINDOWS = "FloatWindows";
        private const string FLOATWINDOW = "FloatWindow";

        /// <summary>
        /// 保存布局：先是内容（插件的Dll、类全名、ID和标题），然后是窗格、停靠窗口大小和浮动窗口位置
        /// </summary>
        public void SaveAsXml(string path, Encoding encoding)
        {
            // These three snapshots come first because every later reference is an index into one
            // of them. IndexOf gives -1 when an item is not found, for example for a null
            // PreviousPane or for an active content that is not in contents.
            List<IDockContent> saved = contents.ToList();
            // Dock windows come before float windows, and LoadFromXml rebuilds the list in that
            // same order. With two dock windows and one float window, a pane inside the float
            // window is written as Container 2.
            List<INestedPanesContainer> containers = dockWindows.Cast<INestedPanesContainer>().Concat(floatWindows).ToList();
            List<DockPane> savedPanes = containers.SelectMany(c => c.NestedPanes).ToList();
            XmlWriterSettings settings = new XmlWriterSettings() { Encoding = encoding, Indent = true };
            using (XmlWriter xml = XmlWriter.Create(path, settings))
            {
                xml.WriteStartDocument();
                xml.WriteStartElement(Strings.DOCKPANEL);
                xml.WriteAttributeString(Strings.FormatVersion, Strings.FormatVersionValue);

                xml.WriteStartElement(Strings.CONTENTS);
                // Count is informational only: LoadFromXml walks the child elements and never
                // reads it.
                xml.WriteAttributeString(Strings.COUNT, saved.Count.ToString(CultureInfo.InvariantCulture));
                foreach (IDockContent content in saved)
                {
                    PluginBase plugin = content as PluginBase;
                    xml.WriteStartElement(CONTENT);
                    // A content that is not a PluginBase gets empty Dll and class names, and the
                    // deserializer decides whether it can rebuild such an entry.
                    xml.WriteAttributeString(Strings.DLLNAME, plugin == null ? "" : plugin.DllName);
                    xml.WriteAttributeString(Strings.CLASS_FULL_NAME, plugin == null ? "" : plugin.ClassFullName);
                    xml.WriteAttributeString(Strings.ID, content.ContentID ?? "");
                    xml.WriteAttributeString(Strings.TITLE, content.DockHandler.TabText ?? "");
                    // bool.ToString gives "True" or "False", and LoadFromXml compares this value
                    // with bool.TrueString.
                    xml.WriteAttributeString("IsHidden", content.DockHandler.IsHidden.ToString());
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                xml.WriteStartElement(PANES);
                foreach (DockPane pane in savedPanes)
                {
                    NestedDockingStatus status = pane.NestedDockingStatus;
                    xml.WriteStartElement(PANE);
                    xml.WriteAttributeString("DockState", pane.DockState.ToString());
                    xml.WriteAttributeString("Container", containers.IndexOf(pane.NestedPanesContainer).ToString(CultureInfo.InvariantCulture));
                    // LoadFromXml resolves this index against the panes it has already created, so
                    // it must point to an earlier Pane element.
                    xml.WriteAttributeString("PreviousPane", savedPanes.IndexOf(status.PreviousPane).ToString(CultureInfo.InvariantCulture));
                    xml.WriteAttributeString("Alignment", status.Alignment.ToString());
                    // The round-trip "R" format and the invariant culture let double.Parse restore
                    // exactly the same proportion under any machine locale.
                    xml.WriteAttributeString("Proportion", status.Proportion.ToString("R", CultureInfo.InvariantCulture));
                    xml.WriteAttributeString("ActiveContent", saved.IndexOf(pane.ActiveContent).ToString(CultureInfo.InvariantCulture));
                    // Content children keep the pane's tab order and refer to the Contents list by
                    // position.
                    foreach (IDockContent content in pane.Contents)
                    {
                        xml.WriteStartElement(CONTENT);
                        xml.WriteAttributeString(INDEX, saved.IndexOf(content).ToString(CultureInfo.InvariantCulture));
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                xml.WriteStartElement(DOCKWINDOWS);
                foreach (KeyValuePair<DockState, double> size in dockWindowSizes)
                {
                    xml.WriteStartElement(DOCKWINDOW);
                    xml.WriteAttributeString("DockState", size.Key.ToString());
                    xml.WriteAttributeString("Size", size.Value.ToString("R", CultureInfo.InvariantCulture));
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                xml.WriteStartElement(FLOATWINDOWS);
                foreach (FloatWindow window in floatWindows)
                {
                    xml.WriteStartElement(FLOATWINDOW);
                    // The invariant string form of RectangleConverter avoids locale-specific
                    // separators, and LoadFromXml parses it with the matching invariant call.
                    xml.WriteAttributeString("Bounds", new RectangleConverter().ConvertToInvariantString(window.Bounds));
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                xml.WriteEndElement();
                xml.WriteEndDocument();
            }
        }

        /// <summary>
        /// 恢复布局：每个保存的内容由deserialize创建，再按保存的位置放入窗格（不触发插件的打开事件）
        /// </summary>
        public void LoadFromXml(string path, DeserializeDockContent deserialize)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch any DTD or external entity that the file
            // names.
            doc.XmlResolver = null;
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            // The root name and the format version are checked before anything on the panel
            // changes, and a mismatch throws ArgumentException.
            if (root.Name != Strings.DOCKPANEL || root.GetAttribute(Strings.FormatVersion) != Strings.FormatVersionValue)
                throw new ArgumentException(Strings.Plugin_PluginOper_GetLayoutInfos_FileFormatInvalid);

            List<IDockContent> loaded = new List<IDockContent>();
            // Contents, DockWindows, FloatWindows and Panes are all required, because XmlElement's
            // indexer returns null for a missing child.
            foreach (XmlElement item in root[Strings.CONTENTS].ChildNodes.OfType<XmlElement>())
            {
                IDockContent content = deserialize(new ExtenInfo()
                {
                    DllName = item.GetAttribute(Strings.DLLNAME),
                    ClassFullName = item.GetAttribute(Strings.CLASS_FULL_NAME),
                    ContentID = item.GetAttribute(Strings.ID),
                    FormTitle = item.GetAttribute(Strings.TITLE)
                });
                // A null result is still added, so list positions stay aligned with the saved
                // Index values; the pane loop skips nulls.
                if (content != null)
                    content.DockHandler.IsHidden = item.GetAttribute("IsHidden") == bool.TrueString;
                loaded.Add(content);
            }

            // Sizes for the states present in the file overwrite the current entries, and every
            // other state keeps its present size.
            foreach (XmlElement item in root[DOCKWINDOWS].ChildNodes.OfType<XmlElement>())
                dockWindowSizes[(DockState)Enum.Parse(typeof(DockState), item.GetAttribute("DockState"))] = double.Parse(item.GetAttribute("Size"), CultureInfo.InvariantCulture);

            // The list is rebuilt in the same order as SaveAsXml: existing dock windows first,
            // then one new float window per saved Bounds. This way every Container index resolves
            // before any pane is created.
            List<INestedPanesContainer> containers = dockWindows.Cast<INestedPanesContainer>().ToList();
            foreach (XmlElement item in root[FLOATWINDOWS].ChildNodes.OfType<XmlElement>())
                containers.Add(CreateFloatWindow((Rectangle)new RectangleConverter().ConvertFromInvariantString(item.GetAttribute("Bounds"))));

            List<DockPane> loadedPanes = new List<DockPane>();
            foreach (XmlElement item in root[PANES].ChildNodes.OfType<XmlElement>())
            {
                // Enum names come from ToString when saving and are parsed case-sensitively, so
                // renaming a DockState or DockAlignment member makes older files fail to load.
                DockPane pane = new DockPane(this, (DockState)Enum.Parse(typeof(DockState), item.GetAttribute("DockState")));
                // A negative value means the pane has no previous pane. Otherwise the value
                // indexes loadedPanes, which only holds panes from earlier elements.
                int previous = int.Parse(item.GetAttribute("PreviousPane"), CultureInfo.InvariantCulture);
                pane.SetContainer(containers[int.Parse(item.GetAttribute("Container"), CultureInfo.InvariantCulture)],
                    previous < 0 ? null : loadedPanes[previous],
                    (DockAlignment)Enum.Parse(typeof(DockAlignment), item.GetAttribute("Alignment")),
                    double.Parse(item.GetAttribute("Proportion"), CultureInfo.InvariantCulture));
                loadedPanes.Add(pane);
                // Contents whose deserialization returned null are skipped, so a pane can end up
                // with fewer contents than were saved, or none at all.
                foreach (XmlElement contentItem in item.ChildNodes.OfType<XmlElement>())
                {
                    IDockContent content = loaded[int.Parse(contentItem.GetAttribute(INDEX), CultureInfo.InvariantCulture)];
                    if (content != null)
                        content.DockHandler.ShowInLayout(pane);
                }
                // The saved active content is used if it loaded. Otherwise the first displaying
                // content is used, and if there is neither, no active content is set.
                int active = int.Parse(item.GetAttribute("ActiveContent"), CultureInfo.InvariantCulture);
                if (active >= 0 && loaded[active] != null)
                    pane.SetActiveContent(loaded[active]);
                else if (pane.DisplayingContents.Count > 0)
                    pane.SetActiveContent(pane.DisplayingContents[0]);
                // RemoveEmpty runs after placement and activation, so it sees the pane's final set
                // of contents.
                pane.RemoveEmpty();
            }

            // Float windows are shown only after every pane is placed, and any window already
            // disposed by then is skipped.
            foreach (FloatWindow window in containers.OfType<FloatWindow>())
            {
                if (!window.IsDisposed)
                    window.Show();
            }
            RefreshAutoHideStrip();
        }
    }
}
