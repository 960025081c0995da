using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Enables a settings dialog's Save/Default/OK buttons: Save is off until something changes
    /// (Activate turns every button on), off again after Save or OK, and on after Default, whose
    /// values are not saved yet. It also checks number text boxes and reports whether all are valid.
    /// </summary>
    public class DialogButtonsStatusManager
    {
        public enum FunctionName
        {
            Save,
            Default,
            OK
        }

        public class DialogButton
        {
            public DialogButton(Button button, FunctionName function)
            {
                Button = button;
                Function = function;
            }

            public Button Button { get; private set; }

            public FunctionName Function { get; private set; }
        }

        private readonly DialogButton[] _buttons;
        private readonly List<TextBox> _textBoxes = new List<TextBox>();
        private readonly HashSet<TextBox> _invalidTextBoxes = new HashSet<TextBox>();

        public DialogButtonsStatusManager(params DialogButton[] buttons)
        {
            _buttons = buttons;
            EnableButtons(FunctionName.Save, false);
        }

        /// <summary>
        /// Something in the dialog changed: every button is enabled.
        /// </summary>
        public void Activate()
        {
            foreach (DialogButton b in _buttons)
            {
                b.Button.IsEnabled = true;
            }
        }

        /// <summary>
        /// Sets the buttons after the given action was taken.
        /// </summary>
        public void SetStatus(FunctionName lastAction)
        {
            EnableButtons(FunctionName.Save, lastAction == FunctionName.Default);
        }

        public void SetToBeValidatedTextBoxObjects(params TextBox[] textBoxes)
        {
            _textBoxes.AddRange(textBoxes);
        }

        /// <summary>
        /// Checks that the box holds a value of the given type between min and max (an empty box
        /// passes when allowEmpty); a box that fails is shown in pink. The last argument is not used.
        /// </summary>
        public void Validate(TextBox textBox, Type type, bool allowEmpty, double min, double max, object tag)
        {
            bool valid;
            string text = textBox.Text.Trim();
            if (text.Length == 0)
            {
                valid = allowEmpty;
            }
            else
            {
                try
                {
                    double value = Convert.ToDouble(TypeDescriptor.GetConverter(type).ConvertFromString(text));
                    valid = value >= min && value <= max;
                }
                catch (Exception)
                {
                    valid = false;
                }
            }

            if (valid)
            {
                _invalidTextBoxes.Remove(textBox);
                textBox.ClearValue(Control.BackgroundProperty);
            }
            else
            {
                _invalidTextBoxes.Add(textBox);
                textBox.Background = Brushes.Pink;
            }
        }

        /// <summary>
        /// False while any box given to SetToBeValidatedTextBoxObjects failed its last Validate.
        /// </summary>
        public bool IsAllValid
        {
            get { return !_textBoxes.Any(p => _invalidTextBoxes.Contains(p)); }
        }

        private void EnableButtons(FunctionName function, bool isEnabled)
        {
            foreach (DialogButton b in _buttons.Where(p => p.Function == function))
            {
                b.Button.IsEnabled = isEnabled;
            }
        }
    }
}
