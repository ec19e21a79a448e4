/*
 * Drives a form for creating or editing a sign button. reset either loads an existing button or
 * clears the fields, and the emoji popup fills in the symbol text. The add handler then builds or
 * updates a SignButton from the name field, the color strip and the symbol, and passes it to
 * ButtonAdded. The cancel handler only raises Cancelled. The button being edited is kept between
 * reset and add, so reset must run before each use to choose new or edit mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Wired_In.model;

namespace Wired_In
{
    /// <summary>
    /// Interaction logic for AddButtonControl.xaml
    /// </summary>
    public partial class AddButtonControl : UserControl
    {
        public event CancelDelegate Cancelled;
        public event AddDelegate ButtonAdded;
    
        /// <summary>
        /// Button under edit, or null in create mode; only reset sets it.
        /// </summary>
        private model.SignButton signButton = null;

        public AddButtonControl()
        {
            InitializeComponent();
            emojiSelectorControl.EmojiSelected += emojiSelectorControlEmojiSelected;
        }

        private void emojiSelectorControlEmojiSelected(String emoji)
        {
            this.emojiPopup.IsOpen = false;
            emojiSymbol.Text = emoji;
        }

        private void cancelButtonClick(object sender, RoutedEventArgs e)
        {
            if (Cancelled != null)
            {
                Cancelled();
            }
        }

        private void addButtonClick(object sender, RoutedEventArgs e)
        {
            String name = buttonNameTextField.Text.Trim();
            // An empty or all-whitespace name, such as "  ", trims to length 0 and is stored as
            // "Untitled".
            if (name.Length == 0)
            {
                name = "Untitled";
            }
            // With no ButtonAdded subscriber nothing is built, and a button under edit is left
            // unchanged.
            if (ButtonAdded != null)
            {
                SignButton btn;
                if (signButton == null)
                {
                    btn = new SignButton();
                    btn.Color = colorStripPanel.getSelectedColor();
                    btn.Name = name;
                    btn.Emoji = emojiSymbol.Text;
                }
                else
                {
                    // In edit mode the existing object is changed in place, so anyone holding it
                    // sees the new name, color and emoji before the event is handled.
                    btn = signButton;
                    btn.Name = name;
                    btn.Color = colorStripPanel.getSelectedColor();
                    btn.Emoji = emojiSymbol.Text;
                }
                // The second argument is true for a new button and false for an edit.
                ButtonAdded(btn, signButton == null);
            }
        }

        private void symbolButtonClick(object sender, RoutedEventArgs e)
        {
            this.emojiPopup.PlacementTarget = this.emojiSymbol;
            this.emojiPopup.IsOpen = true;
        }
        public void reset(model.SignButton signButton)
        {
            if (signButton != null)
            {
                this.signButton = signButton;
                buttonNameTextField.Text = signButton.Name;
                // A null emoji is shown as an empty symbol.
                emojiSymbol.Text = signButton.Emoji == null ? "" : signButton.Emoji;
                colorStripPanel.reset(signButton.Color);
            }
            else
            {
                this.signButton = null;
                buttonNameTextField.Text = "";
                emojiSymbol.Text = "";
                colorStripPanel.reset();
            }
        }
    }
}
