/*
 * Theme contract that loads themes, switches them by style name, saves them, and raises an event
 * with a ControlTheme.
 */
namespace TORREBEX.Core
{
    using System;

    public interface IHsTheme
    {
        string LastThemeStyle { get; set; }
        event Action<ControlTheme> EventThemeChanged;
        void SaveAppTheme();
        void Load();
        bool ChangeAppTheme(string themeStyle);
    }
}
