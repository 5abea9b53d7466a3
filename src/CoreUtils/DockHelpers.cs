/*
 * Static helpers for the docking code. They log exceptions through one shared logger set up in the
 * static constructor, test type ancestry, map a DockDirection to a DockAlignment or DockState, and
 * detect auto-hide states. They also read and write key/value entries in the running application's
 * configuration file. ReadConfigValue and WriteConfigValue use the same section and entry element
 * names from the lookup table, so a value written by one can be read back by the other.
 */
using TORREBEX.Core;
using TORREBEX.Log;
using System;
using System.Linq;
using System.Xml;

namespace CoreUtils {

    internal static class DockHelpers {

        #region Fields

        /// <summary>
        /// Shared by every LogException call and created once in the static constructor, before any
        /// member of the class is used.
        /// </summary>
        private static HsLogger logger = null;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="DockHelpers"/> class.
        /// </summary>
        static DockHelpers() {
            //log sys
            logger = new HsLogger(HSLogType.Ex);
            // The log directory and user name come from lookup-table entries and are fixed for the
            // life of the process.
            logger.SetLogDir(Literals.LookupTable.yW8UFEMuF0(2480));
            logger.SetUserName(Literals.LookupTable.yW8UFEMuF0(2506));
        }

        #endregion Constructors

        #region Methods

        internal static void LogException(Exception ex, string location = null) {
            // Always logs in the detailed format; location is passed through unchanged and may be
            // null.
            logger.LogException(ex, location, HSLogFormat.Detail);
        }

        /// <summary>
        /// Example: for Button against Control, Button is not Control, so its base ButtonBase is
        /// checked, and ButtonBase's base is Control, giving true. Interfaces are matched by simple
        /// Name only, so same-named interfaces in different namespaces also match.
        /// </summary>
        internal static bool InheritsFrom(Type type, Type baseType) {
            // A null type inherits from nothing. A null baseType is not checked and throws at
            // baseType.IsInterface.
            if(type == null)
                return false;
            else if(baseType.IsInterface && type.GetInterfaces().Any(s => s.Name == baseType.Name))
                return true;
            else if(type == baseType)
                return true;
            else if(type.BaseType == null)
                return false;

            // Walks up the base-type chain recursively until it finds baseType or reaches a type
            // with no base.
            Type tmpType = type.BaseType;

            if(tmpType == baseType)
                return true;
            else if(InheritsFrom(tmpType, baseType))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Each plain side and its Out counterpart give the same alignment, e.g. Left and OutLeft
        /// both give Left; any value not listed stays None.
        /// </summary>
        internal static DockAlignment ToDockAlignment(this DockDirection direction) {
            DockAlignment alignment = DockAlignment.None;

            switch(direction) {
                case DockDirection.None:
                    alignment = DockAlignment.None;
                    break;

                case DockDirection.Left:
                case DockDirection.OutLeft:
                    alignment = DockAlignment.Left;
                    break;

                case DockDirection.Right:
                case DockDirection.OutRight:
                    alignment = DockAlignment.Right;
                    break;

                case DockDirection.Top:
                case DockDirection.OutTop:
                    alignment = DockAlignment.Top;
                    break;

                case DockDirection.Bottom:
                case DockDirection.OutBottom:
                    alignment = DockAlignment.Bottom;
                    break;

                default:
                    break;
            }

            return alignment;
        }

        /// <summary>
        /// Only None and the four Out directions are mapped; plain Left, Right, Top and Bottom fall
        /// to the default and return Document, so Left gives Document while OutLeft gives DockLeft.
        /// </summary>
        internal static DockState ToDockState(this DockDirection direction) {
            DockState state = DockState.Document;

            switch(direction) {
                case DockDirection.None:
                    state = DockState.Document;
                    break;

                case DockDirection.OutLeft:
                    state = DockState.DockLeft;
                    break;

                case DockDirection.OutRight:
                    state = DockState.DockRight;
                    break;

                case DockDirection.OutTop:
                    state = DockState.DockTop;
                    break;

                case DockDirection.OutBottom:
                    state = DockState.DockBottom;
                    break;

                default:
                    break;
            }

            return state;
        }

        /// <summary>
        /// True for the four auto-hide states only; docked states such as DockLeft return false.
        /// </summary>
        internal static bool IsAutoHide(DockState state) {
            return state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide || state == DockState.DockTopAutoHide || state == DockState.DockBottomAutoHide;
        }

        //get settings from app.config
        internal static string ReadConfigValue(string key) {
            try {
                //open config file of consumer
                XmlDocument xdoc = new XmlDocument();
                // With no resolver, the load fetches no external DTDs or entities named in the
                // file.
                xdoc.XmlResolver = null;
                xdoc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

                //read config file
                foreach(XmlNode xe in xdoc.DocumentElement) {
                    // Only the first top-level element with the section name is searched; the
                    // break below ends the scan even when no entry in it matched.
                    if(xe.Name.Equals(Literals.LookupTable.yW8UFEMuF0(2532))) {
                        // Entries are matched by position: the first attribute must equal key and
                        // the second is returned, so attribute order in the file matters.
                        foreach(XmlNode xn in xe.ChildNodes) {
                            //if node is 'add' and 'key' attribute value is the one we look for
                            if(xn.Name.Equals(Literals.LookupTable.yW8UFEMuF0(2558)) && xn.Attributes[0].Value.Equals(key)) {
                                //return value of 'value' attribute
                                return xn.Attributes[1].Value;
                            }
                        }
                        break;
                    }
                }
                // Returned both when the section is absent and when it holds no matching entry.
                return string.Empty;
            } catch(Exception ex) {
                // Load and parse errors, such as a missing configuration file, reach the caller.
                throw ex;
            }
        }

        //save a setting into app.config, in the section ReadConfigValue reads
        internal static void WriteConfigValue(string key, string value) {
            string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            string section = Literals.LookupTable.yW8UFEMuF0(2532);
            string entry = Literals.LookupTable.yW8UFEMuF0(2558);
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            // A missing file starts as a bare configuration root, so the first write creates the
            // file.
            if(System.IO.File.Exists(file))
                xdoc.Load(file);
            else
                xdoc.AppendChild(xdoc.CreateElement("configuration"));

            XmlElement xs = xdoc.DocumentElement[section];
            if(xs == null) {
                // the runtime's own configuration reader needs the section declared
                XmlElement decl = xdoc.DocumentElement["configSections"];
                if(decl == null)
                    decl = (XmlElement)xdoc.DocumentElement.PrependChild(xdoc.CreateElement("configSections"));
                XmlElement sd = xdoc.CreateElement("section");
                sd.SetAttribute("name", section);
                // IgnoreSection lets the runtime accept the section without trying to parse its
                // contents.
                sd.SetAttribute("type", "System.Configuration.IgnoreSection, System.Configuration, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
                decl.AppendChild(sd);
                xs = (XmlElement)xdoc.DocumentElement.AppendChild(xdoc.CreateElement(section));
            }

            // Uses the same positional match as ReadConfigValue: first attribute equals key.
            XmlNode xn = xs.ChildNodes.Cast<XmlNode>().FirstOrDefault(s => s.Name.Equals(entry) && s.Attributes[0].Value.Equals(key));
            if(xn == null) {
                XmlElement add = xdoc.CreateElement(entry);
                // key is set before value so the positional reads at indexes 0 and 1 find them in
                // that order.
                add.SetAttribute("key", key);
                add.SetAttribute("value", value);
                xs.AppendChild(add);
            } else
                xn.Attributes[1].Value = value;
            // Every call rewrites the whole file, even when the stored value is unchanged.
            xdoc.Save(file);
        }

        #endregion Methods
    }
}
