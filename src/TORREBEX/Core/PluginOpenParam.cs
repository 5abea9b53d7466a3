/*
 * Carries the settings for opening a plugin: assembly and class name, ID, extra parameters,
 * activation, docking direction and floating. The resolved Type is held privately and reached only
 * through internal methods.
 */
using System;

namespace TORREBEX.Core
{
    public class PluginOpenParam
    {
        private Type _pluginType;

        /// <summary>
        /// Leaves every reference property null.
        /// </summary>
        public PluginOpenParam() { }

        public PluginOpenParam(string dllName, string classFullName, string pluginID, params object[] innerParams)
        {
            DllName = dllName;
            ClassFullName = classFullName;
            PluginID = pluginID;
            // With no extra arguments, params gives an empty array here, not null.
            InnerParams = innerParams;
        }

        public string DllName { get; set; }

        public string ClassFullName { get; set; }

        public string PluginID { get; set; }

        public object[] InnerParams { get; set; }

        public bool IsOpenNoActive { get; set; }

        public string PrecPluginID { get; set; }

        public DockDirection Direction { get; set; }

        public bool IsFloat { get; set; }

        internal Type GetPluginType()
        {
            return _pluginType;
        }

        internal void SetPluginType(Type value)
        {
            _pluginType = value;
        }
    }
}
