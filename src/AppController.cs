/*
 * Ties together button storage, global shortcuts, outgoing hooks and the device scan behind one
 * shared instance. Buttons are stored as a JSON list in application settings and cached in memory
 * after the first load; add, delete and save all write back through saveButtons. A hotkey press
 * from ShortcutService and a direct signChanged call both end in HookService.sendHook. init is
 * meant to run at startup: it starts the scan, which reports through ConnectionAvailable, and
 * registers shortcuts for the stored buttons.
 */
using System;
using System.Collections.Generic;
using Wired_In.model;
using Wired_In.services;
using Wired_In.Properties;
using System.Windows.Media;
using Newtonsoft.Json;

namespace Wired_In
{
    public class AppController
    {
        public event ConnectionAvailableDelegate ConnectionAvailable;

        /// <summary>
        /// Created on first access; because the constructor is private, this property is the only
        /// way to get the controller.
        /// </summary>
        public static AppController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AppController();
                }
                return instance;
            }
        }
        
        private static AppController instance = null;
        private ShortcutService shortcutService = null;
        private HookService hookService = null;
        private List<SignButton> buttons = null;
        
        private AppController()
        {
            shortcutService = new ShortcutService();
            shortcutService.ButtonHotKeyPress += buttonHotKeyPress;
            hookService = new HookService();
        }

        /// <summary>
        /// Hotkeys take the same path as a manual sign change.
        /// </summary>
        private void buttonHotKeyPress(SignButton button)
        {
            signChanged(button);
        }

        private void scanForConnection()
        {
            // A failure to create or start the scanner is swallowed.
            try
            {
                WiredInScanner scanner = new WiredInScanner();
                scanner.ConnectionAvailable += wiredInConnectionAvailable;
                scanner.scanForConnection();
            }
            catch (Exception)
            {
            }
        }

        private void wiredInConnectionAvailable(Connection connection, AbstractResponse resp)
        {
            // Subscribers are notified for a null connection too; only a non-null one gets the
            // data handler and a status request.
            if (ConnectionAvailable != null)
            {
                ConnectionAvailable(connection, resp);
            }
            if (connection != null)
            {
                connection.DataReceived += signDataReceived;
                connection.requestStatus();
            }
        }

        private void signDataReceived(AbstractResponse response, Connection connection)
        {
        }

        public ShortcutService ShortcutService
        {
            get { return shortcutService; }
        }

        public List<SignButton> getButtons()
        {
            // Once loaded, the cached list is returned, including any in-place changes to it. When
            // the setting is empty the cache stays null, so each call reads settings again.
            // Deserialization errors reach the caller; init, addButton and deleteButton catch
            // them.
            if (buttons != null)
            {
                return buttons;
            }
            String data = Settings.Default.signButtons;
            if (String.IsNullOrEmpty(data))
            {
                buttons = null;
                return null;
            }
            buttons = JsonConvert.DeserializeObject<List<SignButton>>(data);
            return buttons;
        }

        public void init()
        {
            scanForConnection();
            try
            {
                List<SignButton> buttons = getButtons();
                if (buttons != null)
                {
                    shortcutService.initShortcuts(buttons);
                }
            }
            catch (Exception)
            {
            }
        }

        public void saveButtons(List<SignButton> buttons)
        {
            // The given list becomes the cache, so later changes the caller makes to it also
            // change what getButtons returns.
            this.buttons = buttons;
            Settings.Default.signButtons = JsonConvert.SerializeObject(buttons);
            Settings.Default.Save();
        }

        public void addButton(SignButton button)
        {
            List<SignButton> buttons = null;
            try
            {
                buttons = getButtons();
            }
            catch (Exception)
            {
            }
            // With nothing stored, or a failed load, the three defaults become the base list and
            // are persisted together with this change.
            if (buttons == null || buttons.Count == 0)
            {
                buttons = getDefaultButtons();
            }

            // Id 0 marks a new button. Example: with lastButtonID 3 the button gets Id 4 and the
            // counter becomes 4; the Settings.Default.Save call in saveButtons stores the counter
            // along with the list.
            if (button.Id == 0)
            {
                button.Id = Settings.Default.lastButtonID + 1;
                buttons.Add(button);
                Settings.Default.lastButtonID += 1;
            }
            else
            {
                foreach (SignButton b in buttons)
                {
                    // Matching relies on SignButton.Equals. The stored entry stays in the list and
                    // only name, color and emoji are copied; if nothing matches, the list is saved
                    // unchanged.
                    if (b.Equals(button))
                    {
                        b.Name = button.Name;
                        b.Color = button.Color;
                        b.Emoji = button.Emoji;
                        break;
                    }
                }
            }
            saveButtons(buttons);
        }

        public static List<SignButton> getDefaultButtons()
        {
            List<SignButton> list = new List<SignButton>();
            list.Add(new SignButton { Color = Color.FromRgb(25, 255, 0), Name = "Available", Emoji = "👤", Id = 1 });
            list.Add(new SignButton { Color = Color.FromRgb(255, 204, 0), Name = "Meeting", Emoji = "📆", Id = 2 });
            list.Add(new SignButton { Color = Color.FromRgb(255, 0, 0), Name = "Wired In", Emoji = "🎧", Id = 3 });
            return list;
        }

        public void deleteButton(SignButton button)
        {
            List<SignButton> buttons = null;
            try
            {
                buttons = getButtons();
            }
            catch (Exception)
            {
            }
            if (buttons == null || buttons.Count == 0)
            {
                buttons = getDefaultButtons();
            }
            int i = 0;
            foreach (SignButton b in buttons)
            {
                // Only the first match is removed. The break is required because continuing a
                // foreach over a List after RemoveAt throws InvalidOperationException.
                if (b.Equals(button))
                {
                    buttons.RemoveAt(i);
                    break;
                }
                i += 1;
            }
            saveButtons(buttons);
        }

        public void signChanged(SignButton button)
        {
            try
            {
                // Hook failures are swallowed, so a hotkey or click never surfaces an error.
                hookService.sendHook(button);
            }
            catch (Exception)
            {
            }
        }
    }
}
