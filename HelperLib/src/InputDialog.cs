/*
 * Builds a small modal text prompt in code, with a prompt line, a text box and an OK/Cancel row.
 * The caller sets Prompt and Text, attaches validators to CheckInputWithSameNameEvent and shows
 * the window. OK runs each validator in turn over one shared InputBoxValidatingArgs and sets
 * DialogResult to true only when all of them accept. Cancel closes through IsCancel without
 * running any check.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Text of an InputDialog being checked; a handler sets Cancel and Message to refuse it.
    /// </summary>
    public class InputBoxValidatingArgs : EventArgs
    {
        public string Text { get; set; }

        public bool Cancel { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Asks for one line of text under a Prompt. OK first asks every CheckInputWithSameNameEvent
    /// handler; a handler returning false or setting Cancel keeps the dialog open and shows its
    /// Message.
    /// </summary>
    public class InputDialog : Window
    {
        public delegate bool CheckInputWithSameName(object sender, InputBoxValidatingArgs e);

        public event CheckInputWithSameName CheckInputWithSameNameEvent;

        private readonly TextBlock _prompt = new TextBlock();
        private readonly TextBox _text = new TextBox();

        public InputDialog()
        {
            Button ok = new Button();
            ok.Content = "OK";
            // IsDefault lets Enter press OK, so pressing Enter also goes through the validators.
            ok.IsDefault = true;
            ok.MinWidth = 75;
            ok.Margin = new Thickness(4);
            ok.Click += OK_Click;
            Button cancel = new Button();
            cancel.Content = "Cancel";
            // IsCancel makes Escape and this button close the dialog with a false result, so no
            // click handler is needed.
            cancel.IsCancel = true;
            cancel.MinWidth = 75;
            cancel.Margin = new Thickness(4);

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            _prompt.Margin = new Thickness(4);
            _text.Margin = new Thickness(4);
            _text.MinWidth = 250;
            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(4);
            panel.Children.Add(_prompt);
            panel.Children.Add(_text);
            panel.Children.Add(buttons);

            this.Content = panel;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Focus is set on Loaded because the text box cannot take focus before it is part of a
            // shown window.
            this.Loaded += (s, e) => _text.Focus();
        }

        public string Prompt
        {
            get { return _prompt.Text; }
            set { _prompt.Text = value; }
        }

        public string Text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInputWithSameNameEvent != null)
            {
                InputBoxValidatingArgs args = new InputBoxValidatingArgs();
                args.Text = this.Text;
                // Each handler is called on its own because invoking the multicast delegate
                // directly would return only the last handler's result. The same args object goes
                // to every handler, so a Cancel set by one handler stops the loop at that handler.
                foreach (CheckInputWithSameName check in CheckInputWithSameNameEvent.GetInvocationList())
                {
                    if (!check(this, args) || args.Cancel)
                    {
                        // The first refusal wins: later handlers are not asked, and focus returns
                        // to the text box so the user can edit the text.
                        MessageBox.Show(this, args.Message, this.Title);
                        _text.Focus();
                        return;
                    }
                }
            }
            // Setting DialogResult closes the window and makes ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
