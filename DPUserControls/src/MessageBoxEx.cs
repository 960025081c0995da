using System.Windows;
using System.Windows.Controls;

namespace Net.DalbeTor.SOLLETIX.Datapage.DPUserControls
{
    /// <summary>
    /// A question box with a Prompt and OK/Cancel buttons; ShowDialog returns true for OK.
    /// </summary>
    public class MessageBoxEx : Window
    {
        private readonly TextBlock _prompt = new TextBlock();

        public MessageBoxEx()
        {
            Button ok = new Button();
            ok.Content = "OK";
            ok.IsDefault = true;
            ok.MinWidth = 75;
            ok.Margin = new Thickness(4);
            // Setting DialogResult closes a window opened with ShowDialog. Cancel needs no handler
            // because IsCancel closes it with false, and so does Escape.
            ok.Click += (s, e) => this.DialogResult = true;
            Button cancel = new Button();
            cancel.Content = "Cancel";
            cancel.IsCancel = true;
            cancel.MinWidth = 75;
            cancel.Margin = new Thickness(4);

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            _prompt.Margin = new Thickness(8);
            _prompt.TextWrapping = TextWrapping.Wrap;
            StackPanel panel = new StackPanel();
            panel.Children.Add(_prompt);
            panel.Children.Add(buttons);

            this.Content = panel;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Prompt reads and writes the text block directly, so it can be set before or after the
        /// window is shown.
        /// </summary>
        public string Prompt
        {
            get { return _prompt.Text; }
            set { _prompt.Text = value; }
        }
    }
}
