/*
 * Draws one sign preset as a coloured circle with its name and an optional emoji. It reports
 * select, edit and delete requests through the ButtonAction event, passing one of the three
 * BUTTON_ACTION constants. A left click or the context menu's Select raises select, while Edit and
 * Delete come only from the context menu. Setting Selected adds a white ring inside the circle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Wired_In.model;


namespace Wired_In
{
    /// <summary>
    /// Interaction logic for SignButtonControl.xaml
    /// </summary>
    public partial class SignButtonControl : UserControl
    {
        public const int BUTTON_ACTION_SELECT = 0;
        public const int BUTTON_ACTION_EDIT = 1;
        public const int BUTTON_ACTION_DELETE = 2;
        static Pen WHITE_PEN = new Pen(Brushes.White, 2);
        /// <summary>
        /// True only between a left press on this control and the next button release, so a press
        /// that started elsewhere does not select.
        /// </summary>
        bool mouseDown = false;
        SignButton signButton;
        bool selected = false;
        SolidColorBrush circleColor;

        public event ButtonAction ButtonAction;

        /// <summary>
        /// Redraws only when the value actually changes.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set {
                if (selected != value)
                {
                    this.selected = value;
                    this.InvalidateVisual();
                }
            }
        }


        public SignButton SignButton
        {
            get
            {
                return signButton;
            }
        }


        public SignButtonControl(SignButton signButton)
        {
            this.signButton = signButton;

            InitializeComponent();
            update(signButton);
            this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(signButtonControlMouseDown);
            this.MouseUp += new System.Windows.Input.MouseButtonEventHandler(signButtonControlMouseUp);


            ContextMenu = new ContextMenu();
            // menuItemClick dispatches on each item's Name, so these names and the comparisons
            // there must match.
            MenuItem item = new MenuItem() { Header = "Select", Name = "select" };
            item.Click += new RoutedEventHandler(menuItemClick);
            ContextMenu.Items.Add(item);

            item = new MenuItem() { Header = "Edit", Name = "edit" };
            item.Click += new RoutedEventHandler(menuItemClick);
            ContextMenu.Items.Add(item);

            item = new MenuItem() { Header = "Delete", Name = "delete" };
            item.Click += new RoutedEventHandler(menuItemClick);
            ContextMenu.Items.Add(item);
        }

        /// <summary>
        /// Can be called again to show changed preset values. The emoji block is hidden rather than
        /// collapsed, so it keeps its layout space.
        /// </summary>
        public void update(SignButton signButton)
        {
            signName.Text = signButton.Name;
            if (String.IsNullOrEmpty(signButton.Emoji))
            {
                signEmoji.Visibility = Visibility.Hidden;
            }
            else {
                signEmoji.Text = signButton.Emoji;
                signEmoji.Visibility = Visibility.Visible;
            }

            // A new brush is made from the colour, and the control is invalidated so OnRender
            // repaints the circle.
            circleColor = new SolidColorBrush(signButton.Color);
            InvalidateVisual();
        }

        private void menuItemClick(object sender, RoutedEventArgs e) {
            string clickedName = ((MenuItem)sender).Name;
            if(clickedName == "select")
            {
                if (ButtonAction != null) {
                    ButtonAction(this, signButton, BUTTON_ACTION_SELECT);
                }
            } else if(clickedName == "edit") {
                if (ButtonAction != null)
                {
                    ButtonAction(this, signButton, BUTTON_ACTION_EDIT);
                }
            }
            else if (clickedName == "delete")
            {
                if (ButtonAction != null)
                {
                    ButtonAction(this, signButton, BUTTON_ACTION_DELETE);
                }
            }
        }
        private void signButtonControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing any other button, or a left release with no matching press, only resets
            // the flag.
            if (mouseDown && e.ChangedButton == MouseButton.Left && ButtonAction != null) {
                ButtonAction(this, signButton, BUTTON_ACTION_SELECT);
            }
            mouseDown = false;
        }

        private void signButtonControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                mouseDown = true;
            }
            else
            {
                mouseDown = false;
            }
        }

        /// <summary>
        /// The fill circle has radius 40 and is centred at (50,45), so it spans 10 to 90 across and
        /// 5 to 85 down. The selection ring has radius 34 and a 2-pixel white pen, so it sits 6
        /// pixels inside the circle's edge.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Point centrePoint = new Point(50, 45);
            drawingContext.DrawEllipse(circleColor, null, centrePoint, 40, 40);
            if (selected) {
                drawingContext.DrawEllipse(Brushes.Transparent, WHITE_PEN, centrePoint, 34, 34);
            }
        }

    }
}
