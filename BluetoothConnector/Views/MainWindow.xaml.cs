/*
 * Hosts the main window, extending glass over the whole client area when desktop composition is
 * on, or falling back to a solid background with a padded panel. The panel margin follows the
 * maximize state, and hyperlinks open through the shell.
 */
using BluetoothConnector.ViewModels;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;

namespace BluetoothConnector.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            StateChanged += Window_StateChanged;
        }

        /// <summary>
        /// The window handle exists from this point, and ExtendGlassFrame throws if there is none
        /// yet.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Thickness(-1) becomes all -1 margins, which DWM treats as glass over the entire
            // client area.
            if (!WpfGlassHelper.ExtendGlassFrame(this, new Thickness(-1)))
            {
                Background = Brushes.WhiteSmoke;
                mainPanel.Margin = new Thickness(5);
            }
        }

        void Window_StateChanged(object sender, EventArgs e)
        {
            // Maximized gives a margin of 5; otherwise the margin drops to 0 only while glass is
            // on, so without glass it keeps the 5 set at startup.
            if (WindowState == WindowState.Maximized)
                mainPanel.Margin = new Thickness(5);
            else if (WpfGlassHelper.IsGlassEnabled())
                mainPanel.Margin = new Thickness(0);
        }
         
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Marking the event handled stops the Hyperlink's own navigation after the shell opens
            // the URI.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
