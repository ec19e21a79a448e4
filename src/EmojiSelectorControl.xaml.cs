/*
 * Shows a tabbed emoji picker meant to sit inside a Popup and reports the chosen symbol through
 * EmojiSelected. Each tab's header image carries a category key in its Tag. Selecting a tab swaps
 * the header to its selected image and fills the tab's ScrollViewer from EmojiService. Ordinary
 * categories are built once; the recent list is rebuilt whenever the service reports a change.
 * Once loaded, the control listens on the main window, so an outside click, Escape or the window
 * losing focus closes the enclosing popup, and picking a symbol also records it as recent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Wired_In.services;

namespace Wired_In
{
    /// <summary>
    /// Interaction logic for EmojiSelectorControl.xaml
    /// </summary>
    public partial class EmojiSelectorControl : UserControl
    {
        public event EmojiSelectedDelegate EmojiSelected;
        
        private EmojiService emojiService;
        
        /// <summary>
        /// Maps the tab Tag keys to the category names passed to EmojiService; "recent" is handled
        /// separately and isn't listed.
        /// </summary>
        private static Dictionary<String, String> CATEGORIES = new Dictionary<string, string> {
                { "face", "People" }, 
                { "bell", "Objects" }, 
                { "flower", "Nature" }, 
                { "car" , "Places"}, 
                { "characters", "Symbols"},
             };

        public EmojiSelectorControl()
        {
            InitializeComponent();
            emojiService = new EmojiService();
            this.Loaded += controlLoaded;
        }

        /// <summary>
        /// Handlers go on the application's main window so clicks, keys and deactivation outside
        /// the popup can close it, once. If there is no main window yet, none are attached.
        /// </summary>
        private void controlLoaded(object sender, RoutedEventArgs e)
        {
            Window window = Application.Current.MainWindow;
            if (window != null)
            {
                this.Loaded -= controlLoaded;
                window.PreviewMouseDown += mainWindowPreviewMouseDown;
                window.Deactivated += mainWindowDeactivated;
                window.PreviewKeyDown += mainWindowPreviewKeyDown;
            }
        }

        /// <summary>
        /// Replaces the scroller's content with a new 385-wide wrap panel of 50 by 50 symbols, each
        /// wired to the click handler; a null list leaves the current content in place.
        /// </summary>
        private void addEmoji(ScrollViewer scrollViewer, List<String> emojiList)
        {
            if (emojiList == null)
            {
                return;
            }
            WrapPanel panel = new WrapPanel();
            panel.Width = 385;
            panel.Margin = new Thickness(10, 10, 0, 5);
            Thickness margin = new Thickness(5);
            // The text style is looked up by key in this control's resources.
            Style symbolaFont = (Style)this.Resources["symbolaFont"];
            foreach (String s in emojiList)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = s;
                textBlock.Width = 50;
                textBlock.Height = 50;
                textBlock.Style = symbolaFont;
                textBlock.FontSize = 24;
                textBlock.Margin = margin;
                textBlock.MouseDown += emojiControlMouseDown;
                panel.Children.Add(textBlock);
            }
            scrollViewer.Content = panel;
        }

        private void emojiControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock block = (TextBlock)sender;
            // Without a subscriber the click is ignored and the symbol isn't added to the recent
            // list.
            if (EmojiSelected != null)
            {
                String text = block.Text;
                EmojiSelected(text);
                emojiService.addRecentEmoji(text);
            }
        }

        private void mainWindowDeactivated(object sender, EventArgs e)
        {
            // Walks up the visual tree from the parent to the nearest Popup; if there is none, the
            // handler does nothing. The Escape and mouse handlers use the same walk.
            DependencyObject target = this.Parent;
            while (target != null && !(target is System.Windows.Controls.Primitives.Popup))
            {
                target = VisualTreeHelper.GetParent(target);
            }
            if (target != null)
            {
                System.Windows.Controls.Primitives.Popup popup = (System.Windows.Controls.Primitives.Popup)target;
                if (popup.IsOpen)
                {
                    popup.IsOpen = false;
                }
            }        
        }

        private void mainWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DependencyObject target = this.Parent;
                while (target != null && !(target is System.Windows.Controls.Primitives.Popup))
                {
                    target = VisualTreeHelper.GetParent(target);
                }
                if (target != null)
                {
                    System.Windows.Controls.Primitives.Popup popup = (System.Windows.Controls.Primitives.Popup)target;
                    if (popup.IsOpen)
                    {
                        // Marking Escape handled keeps it from reaching the main window's
                        // controls.
                        e.Handled = true;
                        popup.IsOpen = false;
                    }
                }
            }
        }

        private void mainWindowPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject original = (DependencyObject)e.OriginalSource;
            // see if the original source was a child control of this one
            while (original != null)
            {
                // Any Popup or picker on the path counts as inside, so a click in this or any
                // other popup leaves it open.
                if (original is System.Windows.Controls.Primitives.Popup || original is EmojiSelectorControl)
                {
                    return;
                }
                original = VisualTreeHelper.GetParent(original);
            }
            
            // if the original source is not a child control, see if it's parent popup is open
            // and if so, close it
            DependencyObject target = this.Parent;
            while (target != null && !(target is System.Windows.Controls.Primitives.Popup))
            {
                target = VisualTreeHelper.GetParent(target);
            }
            if (target != null)
            {
                System.Windows.Controls.Primitives.Popup popup = (System.Windows.Controls.Primitives.Popup)target;
                if (popup.IsOpen)
                {
                    // The click that closes the popup is consumed and doesn't reach the element
                    // under the pointer.
                    e.Handled = true;
                    popup.IsOpen = false;
                }
            }
        }

        private void changeTabImage(TabItem newTab, String postfix)
        {
            // The Image Tag holds the base resource name, and the "_s" and "_n" suffixes pick the
            // selected and normal pictures. The GDI bitmap is disposed once it has been converted.
            Image image = (Image)newTab.Header;
            String originalResourceName = (String)image.Tag;
            using (System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap) Properties.Resources.ResourceManager.GetObject(originalResourceName + postfix))
            {
                image.Source = ImageUtilities.CreateBitmapSourceFromGdiBitmap(bitmap);
            }
        }

        private void tabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added and first removed tab are used, since the tab control selects
            // one tab at a time.
            TabItem newOpenedTab = (TabItem)e.AddedItems[0];
            changeTabImage(newOpenedTab, "_s");

            String category = (String) ((Image)newOpenedTab.Header).Tag;
            ScrollViewer scroller = (ScrollViewer)newOpenedTab.Content;
            if (category.Equals("recent"))
            {
                // The recent tab is rebuilt only when the service reports a change, so an
                // unchanged list keeps its panel.
                if (emojiService.recentEmojiChanged())
                {
                    addEmoji(scroller, emojiService.getRecentEmojiList());
                }
            }
            else
            {
                // Other tabs are filled on their first visit and then kept.
                if (scroller.Content == null)
                {
                    List<String> emojiList = emojiService.getEmojiForCategory(CATEGORIES[category]);
                    addEmoji(scroller, emojiList);
                }
            }
            if (e.RemovedItems.Count > 0)
            {
                TabItem oldSelected = (TabItem)e.RemovedItems[0];
                changeTabImage(oldSelected, "_n");
            }
        }
    }
}
