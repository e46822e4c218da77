// Stand-in for DevExpress.LookAndFeel (DevExpress is not served by NuGet). Written from the calls in
// Ixrozo.Cyvelix ConfigApp.ApplyStyle: the application's look and feel is a style, or a skin
// chosen by name. The stand-in keeps what it is set to; it draws nothing.
namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// Ways the application can be drawn; ConfigApp parses a stored style name into this enum.
    /// </summary>
    public enum LookAndFeelStyle
    {
        Flat,
        UltraFlat,
        Style3D,
        Skin
    }

    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();

        /// <summary>
        /// The look and feel shared by the whole application.
        /// </summary>
        public static UserLookAndFeel Default
        {
            get { return defaultLookAndFeel; }
        }

        public LookAndFeelStyle Style { get; private set; }

        public bool UseWindowsXPTheme { get; private set; }

        public bool UseDefaultLookAndFeel { get; private set; }

        public string SkinName { get; private set; }

        public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel)
        {
            SetStyle(style, useWindowsXPTheme, useDefaultLookAndFeel, SkinName);
        }

        public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel, string skinName)
        {
            Style = style;
            UseWindowsXPTheme = useWindowsXPTheme;
            UseDefaultLookAndFeel = useDefaultLookAndFeel;
            SkinName = skinName;
        }
    }
}
