/*
 * Dialog that asks for a firmware version number and returns it in fVersion when OK is accepted.
 * PreviewTextInput checks typed text key by key, and the Pasting handler checks pasted text. Both
 * handlers show or hide textError and enable or disable bnOK. ButtonClick checks the final text
 * again with its own, stricter rule before it sets DialogResult. Every parse uses en-US rules
 * after commas are turned into periods.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using System.Windows.Media.Effects;

namespace EltaNia.Views
{
	/// <summary>
	/// Interaction logic for MaskedTextBox.xaml
	/// </summary>
    public partial class MaskedTextBox : Window
    {
        NumberStyles style;
        /// <summary>
        /// With NumberStyles.Any and en-US, '.' is the decimal point; every parse first replaces
        /// ',' with '.', so 1,5 reads as 1.5.
        /// </summary>
        CultureInfo culture;
        /// <summary>
        /// Row index into resLang.message: 0 holds the German texts and 1 the English ones; any
        /// other value makes the constructor throw.
        /// </summary>
        int ilang;

        public MaskedTextBox(int _ilang)
        {
            InitializeComponent();
            style = NumberStyles.Any;
            culture = CultureInfo.CreateSpecificCulture("en-US");
            ilang = _ilang;
            // Columns 25 to 27 hold the format hint, the prompt and the error text.
            textBlock1.Text = resLang.message[ilang, 25];
            textBlock2.Text = resLang.message[ilang, 26];
            textError.Text = resLang.message[ilang, 27];
        }

        /// <summary>
        /// Space is blocked at key level as well as in PreviewTextInput.
        /// </summary>
        private void text_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Refuses typed input unless the text stays a version from 1 to 12 with at most one
        /// separator and no leading separator or zero. The candidate is the text the input would
        /// leave, in place of any selection: 1 then 3 gives 13, which is refused.
        /// </summary>
        private void textBoxValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox inputBox = sender as TextBox;
            bool isCorrect = TextBoxTextAllowed(e.Text);
            if (isCorrect)
            {
                if (e.Text == " ")
                    isCorrect = false;

                if (e.Text.Contains('.') || e.Text.Contains(','))
                {
                    if (inputBox.Text.Contains('.') || inputBox.Text.Contains(','))
                        isCorrect = false;
                }

                // Once the text starts with a separator or a zero, every further character is
                // refused.
                if (inputBox.Text.Length > 0)
                {
                    if (inputBox.Text[0] == '.' || inputBox.Text[0] == ',' || inputBox.Text[0] == '0')
                        isCorrect = false;
                }
                if (inputBox.Text.Length == 0)
                {
                    if (e.Text == "." || e.Text == "," || e.Text == "0")
                        isCorrect = false;
                }


                float fout = 0;
                // The range check runs only when the candidate parses; otherwise the earlier
                // checks decide alone.
                if (float.TryParse(inputBox.Text.Remove(inputBox.SelectionStart, inputBox.SelectionLength).Insert(inputBox.SelectionStart, e.Text).Replace(",", "."), style, culture, out fout))
                {
                    if (fout < 1 || fout > 12)
                    {
                        isCorrect = false;
                    }
                }

            }
            textError.Visibility = isCorrect ? Visibility.Hidden : Visibility.Visible;
            bnOK.IsEnabled = isCorrect;
            // Setting Handled refuses the character, so the text box keeps its previous content.
            e.Handled = !isCorrect;
        }

        /// <summary>
        /// Set only by an accepted OK; otherwise it keeps its default of 0.
        /// </summary>
        public float fVersion
        {
            get;
            set;
        }

        private void textBoxValue_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Checks the pasted text on its own, not combined with what the box already holds; any
            // data that is not text is refused.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                // Get the text that is being pasted.
                String pastedText = (String)e.DataObject.GetData(typeof(String));

                // Check if it is numeric.
                if (!(TextBoxTextAllowed(pastedText)))
                {
                    e.CancelCommand();
                }
                float fout = -1;
                if (!float.TryParse(pastedText.Replace(",", "."), style, culture, out fout))
                {
                    e.CancelCommand();
                    textError.Visibility = Visibility.Visible;
                    bnOK.IsEnabled = false;
                    return;
                }
                if (fout < 1 || fout > 12)
                {
                    e.CancelCommand();
                    textError.Visibility = Visibility.Visible;
                    bnOK.IsEnabled = false;
                }
                else
                {
                    textError.Visibility = Visibility.Hidden;
                    bnOK.IsEnabled = true;
                }
            }
            else
            {
                e.CancelCommand();
                textError.Visibility = Visibility.Visible;
                bnOK.IsEnabled = false;
            }
        }

        /// <summary>
        /// Allows digits, control characters, ',' and '.'; empty text passes.
        /// </summary>
        private bool TextBoxTextAllowed(String text)
        {
            return Array.TrueForAll<Char>(text.ToCharArray(), (c => Char.IsDigit(c) || Char.IsControl(c) || c == ',' || c == '.'));
        }

        /// <summary>
        /// Called when OK is pressed.
        /// </summary>
        public void ButtonClick(object sender, RoutedEventArgs e)
        {
            // After checking the data, then set the DialogResult to 
            // true and close the dialog box.
            float fout = 0;
            // Accepts only text that contains a separator and lies strictly between 1 and 12, so 5
            // or 12.0 keep the dialog open.
            if (textBoxValue.Text.IndexOf('.') >= 0 || textBoxValue.Text.IndexOf(',') >= 0)
            {
                if (float.TryParse(textBoxValue.Text.Replace(",", "."), style, culture, out fout) && fout > 1 && fout < 12)
                {
                    // Close the dialog and return OK (true).
                    this.DialogResult = true;
                    this.fVersion = fout;
                    
                    this.Close();
                }
            }
            // Also runs after a successful Close; for a refused value it shows the error and
            // leaves the dialog open.
            textError.Visibility = Visibility.Visible;
        }
    }
}
