/*
 * Switches the application skin by name, choosing among four theme classes by their ThemeName, and
 * keeps the chosen name in the config file through DockHelpers. ChangeAppTheme records the name
 * and raises EventThemeChanged with the matching theme. Load and SaveAppTheme only move
 * LastThemeStyle to and from the AppTheme config key.
 */
using System;
using System.Linq;
using Resources.Properties;
using TORREBEX.Core.ThemeForm.Theme;

namespace TORREBEX.Core
{
    /// <summary>
    /// 应用皮肤切换：皮肤名称为四个主题的ThemeName
    /// </summary>
    public class HsTheme : IHsTheme
    {
        /// <summary>
        /// 可选的主题
        /// </summary>
        private static readonly Func<ThemeBase>[] themes =
        {
            () => new ThemeBase(), () => new ThemeNew(), () => new ThemeVS2013(), () => new ThemeDevExpress()
        };

        /// <summary>
        /// Holds whatever Load read, even a name that no theme matches, until ChangeAppTheme
        /// succeeds.
        /// </summary>
        public string LastThemeStyle { get; set; }

        public event Action<ControlTheme> EventThemeChanged;

        /// <summary>
        /// 保存当前皮肤到配置文件
        /// </summary>
        public void SaveAppTheme()
        {
            CoreUtils.DockHelpers.WriteConfigValue(ConfigKey.AppTheme, LastThemeStyle);
        }

        /// <summary>
        /// 从配置文件读取保存的皮肤
        /// </summary>
        public void Load()
        {
            LastThemeStyle = CoreUtils.DockHelpers.ReadConfigValue(ConfigKey.AppTheme);
        }

        /// <summary>
        /// 切换皮肤，没有该名称的主题时返回false
        /// </summary>
        public bool ChangeAppTheme(string themeStyle)
        {
            // Every call builds a new instance of each theme and compares names with
            // case-sensitive equality; the first match wins, so listeners always receive a fresh
            // theme object.
            ThemeBase theme = themes.Select(t => t()).FirstOrDefault(t => t.ThemeName == themeStyle);
            if (theme == null)
                return false;
            // An unknown name has already returned false, leaving LastThemeStyle unchanged and
            // raising no event.
            LastThemeStyle = themeStyle;
            if (EventThemeChanged != null)
                EventThemeChanged(new ControlTheme(themeStyle, theme));
            return true;
        }
    }

    /// <summary>
    /// 皮肤切换事件的参数
    /// </summary>
    public class ControlTheme
    {
        public ControlTheme(string themeStyle, ThemeBase theme)
        {
            ThemeStyle = themeStyle;
            Theme = theme;
        }

        /// <summary>
        /// 皮肤名称
        /// </summary>
        public string ThemeStyle { get; private set; }

        /// <summary>
        /// 该皮肤的主题
        /// </summary>
        public ThemeBase Theme { get; private set; }
    }
}
