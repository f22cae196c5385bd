/*
 * Shows the about window: once it has loaded, its title field shows the running assembly's
 * version, and clicking the mail field opens that field's context menu. One menu item copies the
 * field's text to the clipboard and the other starts the system's handler for a mailto link.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlveRio.RPNCalculatorNet
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();

            // The title is filled in on Loaded rather than in the constructor, after
            // InitializeComponent has created TitleField.
            Loaded += new RoutedEventHandler(AboutBox_Loaded);
        }

        void AboutBox_Loaded(object sender, RoutedEventArgs e)
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string versionString = String.Format("{0}.{1}.{2}-{3}",
                version.Major,
                version.Minor,
                version.Build,
                version.Revision);

            TitleField.Text = String.Format("RPNCalculator v{0}", versionString);
        }

        private void MailLinkField_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MailLinkField.ContextMenu.IsOpen = true;
        }

        private void MenuItem_CopyAddress_Click(object sender, RoutedEventArgs e)
        {
            try
            {                
                Clipboard.SetText(MailLinkField.Text);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // The clipboard can raise a COMException while another process holds it open, so
                // the thread yields once and then tries a second time; only a second failure
                // reaches the user as a message box.
                System.Threading.Thread.Sleep(0);
                try
                {
                    Clipboard.SetText(MailLinkField.Text);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    MessageBox.Show("Can't Access Clipboard");
                }
            }
        }

        private void MenuItem_DefaultEmailApp_Click(object sender, RoutedEventArgs e)
        {            
            Process.Start("mailto:support@mail.example");
        }
    }
}
