/*
 * Message window owned by another window and shown modally one at a time. Show sets isShow and
 * blocks in ShowDialog, close hides the window, and Message changes the text of a window that is
 * already open.
 */
using System.Windows;
using System.Windows.Controls;

namespace EltaNia.Views
{
    /// <summary>
    /// Interaction logic for RestartApp.xaml
    /// </summary>
    public partial class RestartApp : Window
    {
        /// <summary>
        /// Keeps Show from opening the window again while it is already showing.
        /// </summary>
        public bool isShow;
        public string Meesage = "test";

        public RestartApp(Window _owner)
        {
            InitializeComponent();
            Owner = _owner;
        }

        public void Show(string Title, string message)
        {
            if (!isShow)
            {
                this.Title = Title;
                lbMessage.Content = message;
                isShow = true;
                ShowDialog();
            }
        }

        public void Message(string Title, string message)
        {
            this.Title = Title;
            lbMessage.Content = message;
        }

        public void close()
        {
            if (isShow)
            {
                isShow = false;
                this.Hide();
            }
        }
    }
}
