/*
 * Code-behind for the provisioning view. It binds to MainViewModel.Provisioning and filters
 * keyboard input in its text handlers, so that only text parsing as an integer is accepted and
 * anything rejected beeps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Media;
using System.Windows.Threading;
using Torritix.Command.vProOutOfBand.GUI.Controls;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;
using Torritix.Command.vProOutOfBand.GUI.Data;

namespace Torritix.Command.vProOutOfBand.GUI.Views
{
    /// <summary>
    /// Interaction logic for ProvisioningView.xaml
    /// </summary>
    public partial class ProvisioningView : UserControl
    {
        #region constructor

        #region ProvisioningView

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProvisioningView()
        {
            InitializeComponent();

            DataContext = MainViewModel.Provisioning;
        }

        #endregion

        #endregion

        #region event handlers

        #region TextBox_PreviewTextInput
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                string str = e.Text;

                // The result is discarded: the call only tests the text, since non-numeric text
                // throws and falls to the catch. Typing 7 passes, while typing a is blocked.
                Convert.ToInt32(str);

                e.Handled = false;
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }
        #endregion
        #region TextBox_PreviewKeyDown
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Space is blocked at key-down with the same beep, and every other key passes on
                // to the text input check.
                case Key.Space:
                    {
                        System.Media.SystemSounds.Beep.Play();
                        e.Handled = true;
                        break;
                    }
                default:
                    {
                        e.Handled = false;
                        break;
                    }
            }
        }
        #endregion

        #endregion
    }
}
