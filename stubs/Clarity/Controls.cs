// STAND-IN for the maker's WPF control library (assembly Clarity, namespace
// Torritix.Clarity.Controls), which can't be had: the controls the console uses, as plain
// subclasses of the WPF controls, with the members the console calls.
namespace Torritix.Clarity.Controls
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class Torritix_Window : Window
    {
        public string WindowStackId { get; set; }

        /// <summary>
        /// Closes every open window of this kind.
        /// </summary>
        public static void CloseAll()
        {
            foreach (Torritix_Window window in Application.Current.Windows.OfType<Torritix_Window>().ToList())
            {
                window.Close();
            }
        }

        /// <summary>
        /// Dims the window while another one is shown over it.
        /// </summary>
        public void ShadeDown()
        {
            this.Opacity = 0.5;
        }

        public void ShadeUp()
        {
            this.Opacity = 1.0;
        }
    }

    public class Torritix_WindowHeader : ContentControl
    {
    }

    public class Torritix_TabControl : TabControl
    {
    }

    public class Torritix_TextBox : TextBox
    {
    }

    public class Torritix_RadioButton : RadioButton
    {
    }

    public class Torritix_CheckBox : CheckBox
    {
    }

    public class Torritix_Button : Button
    {
    }

    public class Torritix_ListView : ListView
    {
    }

    public class Torritix_IconRepeatButton : RepeatButton
    {
    }

    public class ExtendedHitAreaButton : Button
    {
    }

    /// <summary>
    /// A message box with the console's default title and button texts.
    /// </summary>
    public static class Torritix_MessageBox
    {
        public static string DefaultTitle { get; set; }
        public static ImageSource DefaultIcon { get; set; }
        public static string OkText { get; set; }
        public static string CancelText { get; set; }
        public static string YesText { get; set; }
        public static string NoText { get; set; }

        public static MessageBoxResult Show(string title, string message, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.None, bool topmost = false)
        {
            return MessageBox.Show(message, string.IsNullOrEmpty(title) ? DefaultTitle : title, button, icon, defaultResult);
        }
    }
}
