/*
 * Connects the calculator window's keyboard, buttons and menus to a Calculator and shows its
 * stack. Typed or clicked characters build a number in the input box. Before a command runs, the
 * box text is parsed in the current base into the calculator's CurrentInput, and text that fails
 * to parse either blocks the command or is dropped. The calculator reports back through three
 * events, which redraw the stack, set the input box and show status errors. Base, angle unit,
 * number format and window placement come from Config and are saved back to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WindowsInput;

using AlveRio.Utilities;
using System.Xml.Linq;

namespace AlveRio.RPNCalculatorNet {
   public partial class MainWindow : Window {
      /// <summary>
      /// Holds the stack and the pending input, and runs every named command. It is also the
      /// DataContext once the window has loaded.
      /// </summary>
      private Calculator _calc = new Calculator();

      public MainWindow() {
         InitializeComponent();
         SetWindowPosition();
         // In debug mode an extra button is shown. Otherwise its visibility is left as the markup
         // sets it.
         if (((App)Application.Current).DebugMode) {
            ExceptionButton.Visibility = Visibility.Visible;
         }
         Loaded += MainWindow_Loaded;
         // These events are the calculator's only way to change this window. Without them the
         // stack and status bar would not refresh after a command.
         _calc.StackUpdated += Calculator_StackUpdated;
         _calc.Error += Calculator_Error;
         _calc.SetInputField += Calculator_SetInputField;
      }

      void MainWindow_Loaded(object sender, RoutedEventArgs e) {
         // The radio buttons and format menu checks are set from Config here, so the UI matches
         // the saved base, angle unit and format at startup.
         DataContext = _calc;

         if (Config.Base == NumberBase.Dec) {
            DecimalRadio.IsChecked = true;
         } else if (Config.Base == NumberBase.Hex) {
            HexRadio.IsChecked = true;
         } else if (Config.Base == NumberBase.Oct) {
            OctRadio.IsChecked = true;
         } else if (Config.Base == NumberBase.Bin) {
            BinRadio.IsChecked = true;
         }

         if (Config.AngleUnit == AngleUnit.Rad) {
            RadiansRadio.IsChecked = true;
         } else if (Config.AngleUnit == AngleUnit.Deg) {
            DegRadio.IsChecked = true;
         } else if (Config.AngleUnit == AngleUnit.Grad) {
            GradRadio.IsChecked = true;
         }

         Format_StandardMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.Standard;
         Format_FixedMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.FixedDecimal;
         Format_ScientificMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.Scientific;
         Format_GroupedMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.GroupedDigits;
      }

      /// <summary>
      /// A saved position is used only when the whole window fits on the primary screen. For
      /// example, an X of -5, or an X greater than screen width minus window width, puts the window
      /// at 10,10. A saved size larger than the screen in either dimension falls back to the
      /// minimum size.
      /// </summary>
      void SetWindowPosition() {
         if (Config.WindowPosition.X < 0 ||
            Config.WindowPosition.X > SystemParameters.FullPrimaryScreenWidth - Width ||
            Config.WindowPosition.Y < 0 ||
            Config.WindowPosition.Y > SystemParameters.FullPrimaryScreenHeight - Height) {
            Top = 10;
            Left = 10;
         } else {
            Left = Config.WindowPosition.X;
            Top = Config.WindowPosition.Y;
         }

         if (Config.WindowSize.Width > SystemParameters.FullPrimaryScreenWidth ||
             Config.WindowSize.Height > SystemParameters.FullPrimaryScreenHeight) {
            Width = MinWidth;
            Height = MinHeight;
         } else {
            Width = Config.WindowSize.Width;
            Height = Config.WindowSize.Height;
         }
      }

      /// <summary>
      /// An empty message clears the status bar without a sound. The input handlers call this with
      /// "" to wipe an old error as soon as a character is typed.
      /// </summary>
      void Calculator_Error(string message) {
         StatusBarTextBlock.Text = message;
         if (!string.IsNullOrEmpty(message)) {
            SystemSounds.Exclamation.Play();
         }
      }

      void Calculator_StackUpdated() {
         UpdateStack();
      }

      void Calculator_SetInputField(double value) {
         // NaN means there is no value to show, so the box is emptied instead of showing "NaN".
         if (double.IsNaN(value)) {
            InputTextBox.Clear();
         } else {
            InputTextBox.Text = Format(value);
         }
      }

      /// <summary>
      /// Renders every stack value with Format, one per line, joined by CRLF with no trailing line
      /// break. CopyLastCommand relies on that layout when it takes the last line. The view then
      /// scrolls to the end.
      /// </summary>
      private void UpdateStack() {
         var sb = new StringBuilder();

         foreach (double value in _calc.Stack) {
            if (sb.Length == 0) {
               sb.Append(Format(value));
            } else {
               sb.AppendFormat("\r\n{0}", Format(value));
            }
         }

         StackTextBox.Text = sb.ToString();
         StackTextBox.ScrollToEnd();
      }

      private bool IsValidChar(string c) {
         bool isValid = false;

         // A base that none of the cases names leaves the result false, so every character is
         // treated as a non-digit.
         switch (Config.Base) {
            case NumberBase.Dec:
               isValid = Helper.IsDecimalChar(c);
               break;
            case NumberBase.Hex:
               isValid = Helper.IsHexChar(c);
               break;
            case NumberBase.Bin:
               isValid = Helper.IsBinChar(c);
               break;
            case NumberBase.Oct:
               isValid = Helper.IsOctChar(c);
               break;
         }

         return isValid;
      }

      /// <summary>
      /// Turns a value into display text in the current base and format. NaN becomes an empty
      /// string. In decimal, the format letter and Config.DecimalPlaces pick the .NET format
      /// string, for example "F3" for three fixed places. In other bases, the integral part is
      /// converted directly and the fraction is built digit by digit. The result is upper-cased, so
      /// hex letters match what the input handlers type.
      /// </summary>
      private string Format(double value) {
         string formatted;

         if (double.IsNaN(value)) {
            formatted = "";
         } else {
            if (Config.Base == NumberBase.Dec) {
               switch (Config.NumberStringFormat) {
                  case NumberStringFormat.Standard:
                     formatted = value.ToString("G", CultureInfo.InvariantCulture);
                     break;

                  case NumberStringFormat.Scientific:
                     formatted = value.ToString("E" + Config.DecimalPlaces, CultureInfo.InvariantCulture);
                     break;

                  case NumberStringFormat.GroupedDigits:
                     formatted = value.ToString("N", CultureInfo.InvariantCulture);
                     break;

                  case NumberStringFormat.FixedDecimal:
                     formatted = value.ToString("F" + Config.DecimalPlaces, CultureInfo.InvariantCulture);
                     break;

                  default:
                     throw new ArgumentException("Invalid operation.");
               }
            } else if (Math.Abs(value) >= long.MaxValue) {
               // Beyond a long's range, infinity included, the digits below can't be built, so the
               // value is shown in decimal.
               formatted = value.ToString("G", CultureInfo.InvariantCulture);
            } else {
               StringBuilder sb = new StringBuilder();
               if (value < 0) {
                  value = -value;
                  sb.Append('-');
               }
               long integralPart = (long)value;
               // Negative values have already been made positive, so the integral part converts
               // without two's complement digits.
               sb.Append(Convert.ToString(integralPart, (int)Config.Base));
               double fractionalPart = value - integralPart;
               if (fractionalPart != 0) {
                  // If the sign and integral digits plus a point would already reach MaxDigits,
                  // the fraction is dropped and only the integral part is shown.
                  if (sb.Length + 1 >= Config.MaxDigits) {
                     return sb.ToString();
                  }
                  // This counts how many zeros follow the point before the first nonzero digit.
                  // When the log is exact, the fraction is a whole power of the base and has one
                  // zero fewer. For example, hex 1/256 gives a log of exactly 2, which is
                  // decremented to 1, and it is written as 0.01.
                  double numberOfZerosAfterFloatingPoint = -Math.Log(fractionalPart, (double)Config.Base);
                  int iNumberOfZerosAfterFloatingPoint = (int)numberOfZerosAfterFloatingPoint;
                  if (iNumberOfZerosAfterFloatingPoint == numberOfZerosAfterFloatingPoint) {
                     iNumberOfZerosAfterFloatingPoint--;
                  }
                  // 16^15 is 2^60, 8^20 and 16^15, a whole power of bases 2, 8 and 16. Multiplying
                  // by it, and by base^zeros, moves the fraction's digits into an integer without
                  // rounding in the base. For example, hex 2.5 has fraction 0.5 and zero leading
                  // zeros, giving 8×16^14, which is "8" followed by fourteen zeros.
                  string digits = Convert.ToString((long)(fractionalPart * Math.Pow(16, 15) * Math.Pow((double)Config.Base, iNumberOfZerosAfterFloatingPoint)), (int)Config.Base);
                  sb.Append('.');
                  sb.Append('0', iNumberOfZerosAfterFloatingPoint);
                  // don't show trailing zeros after floating point
                  int len = Math.Min(Config.MaxDigits, digits.Length);
                  // Trailing zeros of the scaled integer are trimmed. In the 2.5 example only "8"
                  // is left, so the text becomes "2.8".
                  while (digits[len - 1] == '0') {
                     --len;
                  }
                  sb.Append(digits, 0, len);
               }
               formatted = sb.ToString();
            }
         }
         return formatted.ToUpper();
      }

      /// <summary>
      /// Reverses Format for the current base. Empty text is NaN, which means there is no input.
      /// Decimal text uses invariant double parsing. Other bases parse the whole and fraction parts
      /// as integers. For example, hex "2.8" becomes 2 + 8/16 = 2.5.
      /// </summary>
      private double Parse(string text) {
         double result = double.NaN;

         if (string.IsNullOrEmpty(text)) {
            return double.NaN;
         }

         try {

            if (Config.Base == NumberBase.Dec) {
               result = double.Parse(text, CultureInfo.InvariantCulture);
            } else if (text[0] == '-') {
               // Format writes the sign of a negative value before its digits in every base.
               result = -Parse(text.Substring(1));
            } else {
               int fractionIndex = text.IndexOf('.');
               if (fractionIndex < 0) {
                  result = Convert.ToInt64(text, (int)Config.Base);
               } else {
                  if (fractionIndex == 0) {
                     // A leading point such as ".8" is read as "0.8", so the whole part is never
                     // an empty string.
                     text = '0' + text;
                     fractionIndex = 1;
                  }
                  string wholePart = text.Substring(0, fractionIndex);
                  // At most 13 digits after the point are read, and any further ones are ignored.
                  // For example, 13 hex digits carry 52 bits.
                  string fracPart = text.Substring(fractionIndex + 1, Math.Min(text.Length - fractionIndex - 1, 13));
                  if (fracPart.Length == 0) {
                     // Text ending in a point, such as "A.", reads as the whole part alone.
                     result = Convert.ToInt64(wholePart, (int)Config.Base);
                  } else {
                     result = Convert.ToInt64(wholePart, (int)Config.Base) + Convert.ToInt64(fracPart, (int)Config.Base) / Math.Pow((int)Config.Base, fracPart.Length);
                  }

               }



            }
         }
         catch (OverflowException) {
            // A number too large for a long becomes positive infinity. Under a leading minus, the
            // recursion returns its negation.
            result = double.PositiveInfinity;
         }
         catch (FormatException) {
            // Bad digits report an error and return NaN. With NaN and non-empty text,
            // IsInputMalformed is true, and that stops the commands that check it.
            Calculator_Error("Invalid format");
            result = double.NaN;
         }

         return result;
      }

      /// <summary>
      /// True when the input box holds text that Parse rejected: it is not "no input", so no
      /// command may take it as such.
      /// </summary>
      private bool IsInputMalformed() {
         return double.IsNaN(_calc.CurrentInput) && !string.IsNullOrEmpty(InputTextBox.Text);
      }

      private void ProcessDecimalSign() {
         // A second point is ignored, so the input never holds two. A comma arrives here too and
         // is stored as a point, which is the only separator Parse reads.
         if (InputTextBox.Text.IndexOf('.') < 0) {
            InputTextBox.Text += '.';
            EditingCommands.MoveToLineEnd.Execute(null, InputTextBox);
         }
      }


      /// <summary>
      /// Characters valid in the current base are appended to the input; all others are treated as
      /// operator or edit keys. Every key is marked handled, so the input box never receives typed
      /// text itself.
      /// </summary>
      private void Window_PreviewTextInput(object sender, TextCompositionEventArgs e) {
         if (!IsValidChar(e.Text)) {
            // Characters that neither fit the base nor match a case below are dropped silently.
            switch (e.Text) {
               case "+":
                  ExecuteOperation("ADD");
                  break;
               case "-":
                  ExecuteOperation("SUBTRACT");
                  break;
               case "*":
                  ExecuteOperation("MULTIPLY");
                  break;
               case "/":
                  ExecuteOperation("DIVIDE");
                  break;
               case "\r": // ENTER
                  ExecuteOperation("ENTER");
                  break;
               case ".":
               case ",":
                  ProcessDecimalSign();
                  break;
               case "e":
               case "E":
                  ProcessLetterE();
                  break;
            }
         } else {
            // Text is upper-cased, so typed hex letters match the upper-case digits that Format
            // produces.
            InputTextBox.Text += e.Text.ToUpper();
            EditingCommands.MoveToLineEnd.Execute(null, InputTextBox);
            InputTextBox.Focus();
            Calculator_Error("");
         }
         e.Handled = true;
      }

      private void ProcessLetterE() {
         // An exponent marker is added only in decimal, only after at least one character, and
         // only once.
         if (Config.Base == NumberBase.Dec &&
             !string.IsNullOrEmpty(InputTextBox.Text) &&
             InputTextBox.Text.IndexOf('E') < 0) {
            InputTextBox.Text += 'E';
            EditingCommands.MoveToLineEnd.Execute(null, InputTextBox);
         }
      }

      protected override void OnClosing(CancelEventArgs e) {
         // Placement is stored before the window closes. Escape reaches this through Close, so it
         // saves the same way.
         Config.WindowPosition = new Point(Left, Top);
         Config.WindowSize = new Size(Width, Height);
         Config.Save();
         base.OnClosing(e);
      }

      /// <summary>
      /// Pending input is handed to the calculator before the operation so it can use it as an
      /// operand; input that can't be parsed stops the operation and stays for correction.
      /// </summary>
      private void ExecuteOperation(string name) {
         _calc.CurrentInput = Parse(InputTextBox.Text);
         if (IsInputMalformed()) {
            return;
         }
         _calc.ExecuteCommand(name);
         // Input is cleared only after the command has run. When parsing fails, the early return
         // above keeps the text.
         InputTextBox.Clear();
      }


      private void DigitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         // With no parameter, CanExecute stays false, which is the event's default.
         if (e.Parameter != null) {
            // The point button is enabled in every base, even though it is not a digit character.
            e.CanExecute = IsValidChar(e.Parameter as string) || e.Parameter as string == ".";
         }
      }

      private void DigitCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         // The decimal point button keeps the one-point rule of the keyboard's decimal sign.
         if (e.Parameter as string == ".") {
            ProcessDecimalSign();
         } else {
            InputTextBox.Text += e.Parameter as string;
            EditingCommands.MoveToLineEnd.Execute(null, InputTextBox);
         }
         InputTextBox.Focus();
         Calculator_Error("");
      }

      private void StackCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         if ((string)e.Parameter == "FIX") {
            // FIX is enabled only while the fixed format is active.
            e.CanExecute = Config.NumberStringFormat == NumberStringFormat.FixedDecimal;
         } else {
            e.CanExecute = true;
         }
      }

      private void StackCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         string command = (string)e.Parameter;
         switch (command) {
            case "BACKSPACE":
               // A real Back key press is sent through InputSimulator, so the control with
               // keyboard focus deletes a character as if the key were typed.
               InputSimulator.SimulateKeyPress(VirtualKeyCode.BACK);
               break;
            case "UNDO":
               // UNDO receives the pending input as parsed, without an ENTER and without the
               // malformed check that other commands apply.
               _calc.CurrentInput = Parse(InputTextBox.Text);
               _calc.ExecuteCommand(command);
               break;
            default:
               // Other stack commands first push any pending input with ENTER, so they act on the
               // full stack. CLA takes no operand, so only it still runs on input that can't be
               // parsed.
               _calc.CurrentInput = Parse(InputTextBox.Text);
               if (IsInputMalformed() && command != "CLA") {
                  break;
               }
               // NaN here means empty input, so nothing is pushed.
               if (!double.IsNaN(_calc.CurrentInput)) {
                  _calc.ExecuteCommand("ENTER");
                  InputTextBox.Clear();
               }
               _calc.ExecuteCommand(command);
               break;
         }
      }

      /// <summary>
      /// Pending input is pushed before the base changes, because it was typed in the old base and
      /// could not be parsed in the new one; input that can't be parsed is dropped, not pushed.
      /// </summary>
      private void BaseCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         if (!string.IsNullOrEmpty(InputTextBox.Text)) {
            _calc.CurrentInput = Parse(InputTextBox.Text);
            if (!IsInputMalformed()) {
               _calc.ExecuteCommand("ENTER");
            }
            InputTextBox.Clear();
         }
         // The command parameter must match a NumberBase member name, or Enum.Parse throws.
         // Redrawing the stack shows the existing values in the new base.
         Config.Base = (NumberBase)Enum.Parse(typeof(NumberBase), (string)e.Parameter);
         UpdateStack();
      }

      private void OperationCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         string command = (string)e.Parameter;
         _calc.CurrentInput = Parse(InputTextBox.Text);
         if (IsInputMalformed()) {
            return;
         }
         // A plain trig operation turns hyperbolic mode off in the UI; the calculator's
         // IsHyperbolic flag is left for that operation and follows the button again after it,
         // also when the operation failed.
         if (command == "SIN" || command == "COS" || command == "TAN") {
            SinButton.Content = "sin";
            CosButton.Content = "cos";
            TanButton.Content = "tan";
            HyperbolicButton.IsChecked = false;
         }
         _calc.ExecuteCommand(command);
         _calc.IsHyperbolic = HyperbolicButton.IsChecked == true;
         InputTextBox.Clear();
      }

      private void ExponentCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         // Exponent entry is offered only in decimal, matching ProcessLetterE.
         e.CanExecute = Config.Base == NumberBase.Dec;
      }

      private void ExponentCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         // The check upper-cases the text, so a lower-case "e" also counts as an existing
         // exponent.
         if (!string.IsNullOrEmpty(InputTextBox.Text) && !InputTextBox.Text.ToUpper().Contains("E")) {
            InputTextBox.Focus();
            InputTextBox.Text += "E";
            EditingCommands.MoveToLineEnd.Execute(null, InputTextBox);
         }
      }

      private void FormatCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         switch ((string)e.Parameter) {
            case "Standard":
               Config.NumberStringFormat = NumberStringFormat.Standard;
               break;
            case "Fixed":
               // Fixed is selected only when the dialog returns true. On Cancel the format stays
               // as it was, and the menu checks below are reset to match it.
               if (ShowFixedDigitsWindow()) {
                  Config.NumberStringFormat = NumberStringFormat.FixedDecimal;
               }
               break;
            case "Scientific":
               Config.NumberStringFormat = NumberStringFormat.Scientific;
               break;
            case "Grouped":
               Config.NumberStringFormat = NumberStringFormat.GroupedDigits;
               break;
            default:
               // An unknown parameter falls back to Standard.
               Config.NumberStringFormat = NumberStringFormat.Standard;
               break;
         }

         Format_StandardMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.Standard;
         Format_FixedMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.FixedDecimal;
         Format_ScientificMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.Scientific;
         Format_GroupedMenuItem.IsChecked = Config.NumberStringFormat == NumberStringFormat.GroupedDigits;

         // Redrawing the stack applies the new format to the values already shown.
         UpdateStack();
      }

      private bool ShowFixedDigitsWindow() {
         var w = new FixedDigitsWindow() { Owner = this };
         // ShowDialog returns null if no result was set. That counts as cancelled.
         return w.ShowDialog() ?? false;
      }

      /// <summary>
      /// Pending input is pushed before the unit changes so it is read in the unit it was typed
      /// for; input that can't be parsed is dropped, not pushed.
      /// </summary>
      private void AngleUnitCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         if (!string.IsNullOrEmpty(InputTextBox.Text)) {
            _calc.CurrentInput = Parse(InputTextBox.Text);
            if (!IsInputMalformed()) {
               _calc.ExecuteCommand("ENTER");
            }
            InputTextBox.Clear();
         }
         // The parameter must match an AngleUnit member name. The stack is redrawn, but the stored
         // values themselves are not converted.
         Config.AngleUnit = (AngleUnit)Enum.Parse(typeof(AngleUnit), (string)e.Parameter);
         UpdateStack();
      }

      private void HyperbolicButton_Click(object sender, RoutedEventArgs e) {
         // Button labels and the calculator's flag are set together, so the trig buttons always
         // show which functions they run.
         if (HyperbolicButton.IsChecked == true) {
            SinButton.Content = "sinh";
            CosButton.Content = "cosh";
            TanButton.Content = "tanh";
            _calc.IsHyperbolic = true;
         } else {
            SinButton.Content = "sin";
            CosButton.Content = "cos";
            TanButton.Content = "tan";
            _calc.IsHyperbolic = false;
         }
      }


      private void CopyStackCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         Clipboard.SetText(StackTextBox.Text);
      }

      private void CopyStackCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         // The command is disabled while the stack is empty, so an empty string is never put on
         // the clipboard.
         e.CanExecute = !string.IsNullOrEmpty(StackTextBox.Text);
      }

      private void CopyLastCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         var lastNumber = string.Empty;
         // Pending input takes priority over the stack.
         if (!string.IsNullOrEmpty(InputTextBox.Text)) {
            lastNumber = InputTextBox.Text;
         }
         else {
            // Copy the contents of the last line from the result textbox
            lastNumber = StackTextBox.Text.Split('\n').Last();
         }
         Clipboard.SetText(lastNumber);
      }

      private void CopyLastCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         var canExecute = false;
         // The command is enabled whenever either source has text, matching the two sources
         // CopyLastCommand_Executed reads.
         if (!string.IsNullOrEmpty(InputTextBox.Text)) {
            canExecute = true;
         }
         else {
            if (!string.IsNullOrEmpty(StackTextBox.Text)) {
               canExecute = true;
            }
         }
         e.CanExecute = canExecute;
      }

      private void AboutMenuItem_Click(object sender, RoutedEventArgs e) {
         // The main window is dimmed while the About box is open. The about box is modal, so
         // opacity is restored only after it closes.
         Opacity = 0.4;
         var a = new AboutBox();
         a.Owner = this;
         a.ShowDialog();
         Opacity = 1.0;
      }

      private void Window_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
         // https://msdn.microsoft.com/en-us/library/system.windows.input.key(v=vs.110).aspx
         switch (e.Key)  {
            case System.Windows.Input.Key.Up:
               // Up and Down act on key release. Pending input is handed over first, and the
               // rotation is skipped while that input can't be parsed.
               _calc.CurrentInput = Parse(InputTextBox.Text);
               if (!IsInputMalformed()) {
                  _calc.ExecuteCommand("ROTATEUP");
               }
               break;
            case System.Windows.Input.Key.Down:
               _calc.CurrentInput = Parse(InputTextBox.Text);
               if (!IsInputMalformed()) {
                  _calc.ExecuteCommand("ROTATEDOWN");
               }
               break;
            case System.Windows.Input.Key.Escape:
               // Escape closes the window, and OnClosing then saves its placement.
               Close();
               break;
         }
      }
   }
}
