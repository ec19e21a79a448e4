using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Wired_In.model;

namespace Wired_In
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// AppController.Instance is first touched here, on the UI thread, so that its
        /// ShortcutService belongs to this thread.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            AppController.Instance.ConnectionAvailable += connectionAvailable;
            AppController.Instance.ShortcutService.ButtonHotKeyPress += selectButton;
            addButtonControl.ButtonAdded += buttonAdded;
            addButtonControl.Cancelled += hideAddButtonControl;
            showButtons();
        }

        private void showButtons()
        {
            presetsPanel.Children.Clear();
            foreach (SignButton button in SettingsDialog.getButtons())
            {
                SignButtonControl control = new SignButtonControl(button);
                control.ButtonAction += signButtonAction;
                presetsPanel.Children.Add(control);
            }
        }

        private void signButtonAction(object sender, SignButton button, int action)
        {
            if (action == SignButtonControl.BUTTON_ACTION_SELECT)
            {
                selectButton(button);
                AppController.Instance.signChanged(button);
            }
            else if (action == SignButtonControl.BUTTON_ACTION_EDIT)
            {
                showAddButtonControl(button);
            }
            else if (action == SignButtonControl.BUTTON_ACTION_DELETE)
            {
                AppController.Instance.deleteButton(button);
                showButtons();
            }
        }

        /// <summary>
        /// Sends the preset's colour to the sign and marks it, only when a sign is connected.
        /// A hot key lands here too; AppController already calls signChanged for it.
        /// </summary>
        private void selectButton(SignButton button)
        {
            Connection connection = Connection.CurrentConnection;
            if (connection != null)
            {
                connection.Color = button.Color;
                setSignColor(button.Color);
            }
        }

        /// <summary>
        /// Marks each preset whose colour equals the given one and clears the others.
        /// </summary>
        public void setSignColor(Color color)
        {
            foreach (SignButtonControl control in presetsPanel.Children)
            {
                control.Selected = control.SignButton.Color.Equals(color);
            }
        }

        /// <summary>
        /// Raised on the serial port's thread.
        /// </summary>
        private void connectionAvailable(Connection connection, AbstractResponse resp)
        {
            Dispatcher.BeginInvoke(new Action(() => connectionText.Text = "Connected: " + resp));
        }

        private void showAddButtonControl(SignButton button)
        {
            addButtonControl.reset(button);
            addButtonControl.Visibility = Visibility.Visible;
        }

        private void hideAddButtonControl()
        {
            addButtonControl.Visibility = Visibility.Collapsed;
        }

        private void buttonAdded(SignButton button, bool isNew)
        {
            AppController.Instance.addButton(button);
            hideAddButtonControl();
            showButtons();
        }

        private void addButtonClick(object sender, RoutedEventArgs e)
        {
            showAddButtonControl(null);
        }

        private void settingsButtonClick(object sender, RoutedEventArgs e)
        {
            SettingsDialog dialog = new SettingsDialog();
            dialog.SettingsDialogClosed += settingsDialogClosed;
            dialog.ShowDialog();
        }

        private void settingsDialogClosed(bool refreshShortcuts, List<SignButton> buttons)
        {
            if (refreshShortcuts)
            {
                AppController.Instance.ShortcutService.initShortcuts(buttons);
            }
        }

        /// <summary>
        /// Closing only hides the window; the tray's Open shows it again and its Exit ends the
        /// program.
        /// </summary>
        private void windowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
