/*
 * Puts the application icon in the notification area with Open, Select and Exit entries. The
 * Select submenu is rebuilt from the stored presets each time the menu opens, and the entry whose
 * colour matches the current sign colour is ticked. Choosing an entry sets the sign colour,
 * updates the main window and notifies the controller. Clicking the icon shows the main window,
 * creating one if none exists, and Exit tears the application down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Wired_In.model;

namespace Wired_In
{
    public class TrayIconUtils
    {
        /// <summary>
        /// A single shared icon that addTrayIcon replaces on each call; hideTrayIcon must run only
        /// after addTrayIcon has created it.
        /// </summary>
        static System.Windows.Forms.NotifyIcon notifyIcon;

        public static void addTrayIcon()
        {
            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.Click += new EventHandler(notifyIconClick);
            notifyIcon.DoubleClick += new EventHandler(notifyIconDoubleClick);
            notifyIcon.Icon = global::Wired_In.Properties.Resources.WiredInIcon;

            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu();
            notifyIcon.ContextMenu.Popup += new EventHandler(notifyContextMenuPopup);
            System.Windows.Forms.Menu.MenuItemCollection menuItems = notifyIcon.ContextMenu.MenuItems;
            EventHandler handler = new EventHandler(itemClick);
            menuItems.Add(new System.Windows.Forms.MenuItem("Open", handler));
            // This item has no click handler because it only opens the submenu filled in
            // notifyContextMenuPopup. The popup finds the item by its text, so the two strings
            // must match.
            menuItems.Add(new System.Windows.Forms.MenuItem("Select"));
            menuItems.Add(new System.Windows.Forms.MenuItem("Exit", handler));

            notifyIcon.Visible = true;
        }

        private static void notifyContextMenuPopup(object sender, EventArgs e)
        {
            System.Windows.Forms.ContextMenu contextMenu = (System.Windows.Forms.ContextMenu)sender;
            Connection connection = Connection.CurrentConnection;
            // Without a connection, the colour stays null and addSignButtons ticks no entry.
            Color? currentColor = null;
            if (connection != null) {
                currentColor = connection.Color;
            }
            foreach (System.Windows.Forms.MenuItem item in contextMenu.MenuItems)
            {
                if (item.Text == "Select")
                {
                    System.Windows.Forms.Menu.MenuItemCollection subItems = item.MenuItems;
                    // Old entries are cleared first so that repeated opens do not stack
                    // duplicates.
                    subItems.Clear();

                    try
                    {
                        List<SignButton> list = AppController.Instance.getButtons();
                        if (list == null)
                        {
                            list = AppController.getDefaultButtons();
                        }
                        subItems.AddRange(addSignButtons(list, currentColor));
                    }
                    catch (Exception)
                    {
                        subItems.AddRange(addSignButtons(AppController.getDefaultButtons(), currentColor));
                    }

                    break;
                }
            }
        }

        private static System.Windows.Forms.MenuItem[] addSignButtons(List<SignButton> list, Color? selectedColor)
        {
            System.Windows.Forms.MenuItem[] menuItems = new System.Windows.Forms.MenuItem[list.Count];
            EventHandler handler = new EventHandler(itemClick);

            for (var i = 0; i < list.Count; i++)
            {
                menuItems[i] = new System.Windows.Forms.MenuItem(list[i].Name, handler);
                // A colour match ticks the entry, so presets that share the current colour are all
                // ticked.
                if (selectedColor.HasValue && selectedColor.Equals(list[i].Color))
                {
                    menuItems[i].Checked = true;
                }
                // The preset is kept in Tag so itemClick can tell preset entries apart from Open
                // and Exit, which have no tag.
                menuItems[i].Tag = list[i];
            }

            return menuItems;
        }

        private static void itemClick(object sender, EventArgs e)
        {
            System.Windows.Forms.MenuItem menuItem = (System.Windows.Forms.MenuItem)sender;
            object tag = menuItem.Tag;
            if(tag is SignButton)
            {
                SignButton sb = (SignButton)tag;
                Connection connection = Connection.CurrentConnection;
                if (connection != null)
                {
                    // The sign colour and the tick change only when there is a connection, but the
                    // controller is told about the chosen preset either way.
                    menuItem.Checked = true;
                    connection.Color = sb.Color;
                    MainWindow window = (MainWindow)Application.Current.MainWindow;
                    if (window != null) {
                        window.setSignColor(sb.Color);
                    }
                }
                AppController.Instance.signChanged(sb);
            }
            else
            {
                String text = menuItem.Text;
                if (text == "Open")
                {
                    showMainWindow();
                }
                else if (text == "Exit")
                {
                    // Shutdown order: global shortcuts are released, the tray icon is removed, the
                    // updater is cleaned up, and then the application exits with code 0.
                    AppController.Instance.ShortcutService.destroy();
                    hideTrayIcon();
                    services.WinSparkle.Instance.cleanup();
                    Application.Current.Shutdown(0);
                }
            }
        }

        public static void hideTrayIcon() {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }

        static void showMainWindow() {
            // If no main window is registered, a new one is made and registered before it is
            // shown.
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow == null)
            {
                mainWindow = new MainWindow();
                Application.Current.MainWindow = mainWindow;
            }

            mainWindow.Visibility = Visibility.Visible;
        }


        private static void notifyIconDoubleClick(object sender, EventArgs e)
        {
            showMainWindow();
        }

        private static void notifyIconClick(object sender, EventArgs e)
        {
            showMainWindow(); 
        }

    }
}
