/*
 * Edits the sign presets and their keyboard shortcuts, the brightness, auto-start and the webhook
 * settings. The dialog works on copies of the stored buttons and keeps the originals, so on OK it
 * can tell whether any shortcut changed; it then raises SettingsDialogClosed, writes the settings
 * and saves the buttons. While the dialog is open it listens on the current connection for info
 * replies and lists them as connected signs, and it detaches that listener when it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Wired_In.model;
using Wired_In.services;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Wired_In
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog : Window
    {

        /// <summary>
        /// Used with map type 2 to turn a virtual-key code into the character it produces, for keys
        /// whose Key name is not the printed symbol.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int MapVirtualKey(uint uCode, uint uMapType);
        public event SettingsDialogClosedDelegate SettingsDialogClosed;
        public ObservableCollection<SignButton> SignPresets { get; private set; } = new ObservableCollection<SignButton>();
        /// <summary>
        /// The buttons as loaded, compared against the edited copies in dialogClosed.
        /// </summary>
        private List<SignButton> currentSignButtons;

        public SettingsDialog()
        {
            Owner = Application.Current.MainWindow;
            addSignButtons(getButtons());
            InitializeComponent();
            populateValues();
            this.Closed += new EventHandler(settingsDialogClosed);
        }

        /// <summary>
        /// Falls back to the default buttons when the controller returns null or throws, so callers
        /// get a list even when loading fails.
        /// </summary>
        internal static List<SignButton> getButtons()
        {
            try
            {
                List<SignButton> buttons = AppController.Instance.getButtons();
                if (buttons == null)
                {
                    buttons = AppController.getDefaultButtons();
                }
                return buttons;
            }
            catch (Exception)
            {
                return AppController.getDefaultButtons();
            }
        }

        /// <summary>
        /// Each button is copied into SignPresets, so edits made in the dialog change only the
        /// copies and currentSignButtons keeps the original values for comparison.
        /// </summary>
        private void addSignButtons(List<SignButton> buttons)
        {
            currentSignButtons = buttons;
            foreach (SignButton s in buttons)
            {
                SignPresets.Add(new SignButton
                {
                    Id = s.Id,
                    Color = s.Color,
                    Emoji = s.Emoji,
                    Name = s.Name,
                    Shortcut = s.Shortcut,
                    ShortcutModifiers = s.ShortcutModifiers,
                    ShortcutVirtualKey = s.ShortcutVirtualKey
                });
            }
        }

        /// <summary>
        /// Runs from the Closed event, so the listener is removed however the dialog is closed,
        /// Cancel included.
        /// </summary>
        private void settingsDialogClosed(object sender, EventArgs e)
        {
            Connection connection = Connection.CurrentConnection;
            if (connection != null)
            {
                connection.DataReceived -= new DataReceivedDelegate(connectionDataReceived);
            }
        }

        private void populateValues()
        {
            Connection connection = Connection.CurrentConnection;
            Properties.Settings settings = Properties.Settings.Default;

            if (connection != null)
            {
                brightnesSlider.Value = connection.Brightness;
                // Replies to the version request arrive through this handler and fill the
                // connected signs list; closing the dialog detaches it again.
                connection.DataReceived += new DataReceivedDelegate(connectionDataReceived);
                connection.requestVersion();
            }

            autoStart.IsChecked = settings.autoStart;
            webHookURLTextBox.Text = settings.webHookURL != null ? settings.webHookURL : "";
            displayNameTextBox.Text = settings.webHookDisplayName != null ? settings.webHookDisplayName : "";
        }

        private void connectionDataReceived(AbstractResponse response, Connection connection)
        {
            if (response is Info)
            {
                // Runs on the serial port's thread, so the list is filled through the dispatcher.
                Dispatcher.Invoke(() => connectedSignsList.Items.Add(response));
            }
        }

        private void shortcutPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Marks the key as handled so it is not typed into the box; the text is written below
            // instead.
            e.Handled = true;

            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            // A modifier pressed alone changes nothing, so the box waits for the key that
            // completes the combination.
            if (key == Key.LeftShift || key == Key.RightShift
                || key == Key.LeftCtrl || key == Key.RightCtrl
                || key == Key.LeftAlt || key == Key.RightAlt
                || key == Key.LWin || key == Key.RWin)
            {
                return;
            }

            TextBox senderTextBox = (TextBox)sender;
            SignButton signButton = (SignButton)senderTextBox.DataContext;

            // Delete or Backspace with no modifier held clears the shortcut; with a modifier held,
            // it is recorded like any other key.
            if (key == Key.Delete || key == Key.Back) {
                if (Keyboard.IsKeyUp(Key.RWin) && Keyboard.IsKeyUp(Key.LWin)
                    && Keyboard.IsKeyUp(Key.LeftCtrl) && Keyboard.IsKeyUp(Key.RightCtrl)
                    && Keyboard.IsKeyUp(Key.LeftShift) && Keyboard.IsKeyUp(Key.RightShift)
                    && Keyboard.IsKeyUp(Key.LeftAlt) && Keyboard.IsKeyUp(Key.RightAlt))
                {
                    senderTextBox.Text = "";
                    if (signButton != null)
                    {
                        signButton.Shortcut = null;
                        signButton.ShortcutModifiers = 0;
                        signButton.ShortcutVirtualKey = 0;
                    }
                    return;
                }
            }

            // Text is built in the order Win, Ctrl, Shift, Alt, so holding Ctrl and Shift while
            // pressing F5 gives "Ctrl+Shift+F5".
            System.Windows.Forms.Keys modifier = System.Windows.Forms.Keys.None;
            StringBuilder shortcut = new StringBuilder();
            if (Keyboard.IsKeyDown(Key.LWin) || Keyboard.IsKeyDown(Key.RWin))
            {
                shortcut.Append("Win+");
                modifier |= System.Windows.Forms.Keys.LWin;
            }
            if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) != 0)
            {
                shortcut.Append("Ctrl+");
                modifier |= System.Windows.Forms.Keys.LControlKey;
            }
            if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0)
            {
                shortcut.Append("Shift+");
                modifier |= System.Windows.Forms.Keys.Shift;
            }
            if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) != 0)
            {
                shortcut.Append("Alt+");
                modifier |= System.Windows.Forms.Keys.Alt;
            }

            // The key name is appended only when at least one modifier is held; a bare key leaves
            // the text empty.
            if (shortcut.Length != 0)
            {
                // Fix virtual key for numpad operators, OEM keys, etc.
                if ((key >= Key.Multiply && key <= Key.Divide) || key >= Key.Oem1)
                {
                    // For example, the comma key is Key.OemComma and would print as "OemComma";
                    // mapping its virtual key gives the character "," instead.
                    char ch = Convert.ToChar(MapVirtualKey((uint)KeyInterop.VirtualKeyFromKey(key), 2));
                    shortcut.Append(ch);
                }
                else
                {
                    shortcut.Append(key.ToString());
                }


            }
            senderTextBox.Text = shortcut.ToString();

            if (signButton != null) {
                // The stored modifiers come from the shortcut service rather than from the flags
                // built above, and the key is stored as its Win32 virtual-key code.
                signButton.ShortcutModifiers = ShortcutService.getWinModifiers();
                signButton.ShortcutVirtualKey = (uint)KeyInterop.VirtualKeyFromKey(key);
            }
        }

        private void dialogClosing(object sender, CancelEventArgs e)
        {
        }

        private void dialogClosed() {

            Connection connection = Connection.CurrentConnection;
            if (connection != null)
            {
                // The slider value reaches the connection only through OK, since only
                // okButtonClick calls this method.
                connection.Brightness = (short)brightnesSlider.Value;
                connection.DataReceived -= new DataReceivedDelegate(connectionDataReceived);
            }

            List<SignButton> currentList = new List<SignButton>();
            foreach (SignButton sb in SignPresets)
            {
                currentList.Add(sb);
            }

            // A different count sets the flag. Otherwise each original is matched to the edited
            // copies by Equals, and any change of modifiers or virtual key counts as a change.
            // Edits to name, colour or emoji alone leave the flag false.
            bool presetChanged = currentSignButtons.Count != currentList.Count;
            if (!presetChanged)
            {
                foreach (SignButton oldButton in currentSignButtons)
                {
                    foreach (SignButton newButton in currentList)
                    {
                        if (oldButton.Equals(newButton))
                        {
                            if (oldButton.ShortcutModifiers != newButton.ShortcutModifiers || oldButton.ShortcutVirtualKey != newButton.ShortcutVirtualKey)
                            {
                                presetChanged = true;
                                break;
                            }
                        }
                    }

                    if (presetChanged)
                    {
                        break;
                    }
                }
            }

            if (SettingsDialogClosed != null)
            {
                // Listeners receive the change flag and the edited list before the settings are
                // written.
                SettingsDialogClosed(presetChanged, currentList);
            }

            Properties.Settings settings = Properties.Settings.Default;
            settings.webHookURL = webHookURLTextBox.Text;
            settings.webHookDisplayName = displayNameTextBox.Text;
            settings.autoStart = autoStart.IsChecked == true;

            // If saving throws, a message is shown and the dialog stays open with the edits
            // intact.
            try
            {
                AppController.Instance.saveButtons(currentList);
                Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to save settings!");

            }

        }

        /// <summary>
        /// Every pair of distinct presets is compared; the first non-null shortcut text found twice
        /// is reported and the dialog stays open. Null shortcuts never count as duplicates.
        /// </summary>
        private void okButtonClick(object sender, RoutedEventArgs e)
        {
            bool shortcutsValid = true;
            String offender = null;
            foreach (SignButton sb1 in SignPresets)
            {
                foreach (SignButton sb2 in SignPresets)
                {
                    if (sb1.Shortcut != null && sb1 != sb2 && String.Equals(sb1.Shortcut, sb2.Shortcut))
                    {
                        offender = sb1.Shortcut;
                        shortcutsValid = false;
                        break;
                    }
                }

                if (!shortcutsValid) {
                    break;
                }
            }

            if (!shortcutsValid)
            {
                System.Windows.MessageBox.Show(offender + " shortcut is duplicated! ", "WiredIn");
                return;
            }

            dialogClosed();
        }

        private void cancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
