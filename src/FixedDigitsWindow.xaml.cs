/*
 * Dialog that edits the number of decimal places used by the fixed format. On load it copies
 * Config.DecimalPlaces into a dependency property and focuses the field. OK writes the property
 * back to Config, while Cancel leaves Config untouched. Either button sets DialogResult, and that
 * closes the dialog.
 */
using System.Windows.Input;
using AlveRio.Utilities;
using System.ComponentModel;
using System.Windows;
using System;

namespace AlveRio.RPNCalculatorNet {
   public partial class FixedDigitsWindow : Window {
      public static readonly DependencyProperty DecimalPlacesProperty =
        DependencyProperty.Register("DecimalPlacesProperty", typeof(int), typeof(FixedDigitsWindow));
      public int DecimalPlaces {
         get { return (int)GetValue(DecimalPlacesProperty); }
         set { SetValue(DecimalPlacesProperty, value); }
      }

      public FixedDigitsWindow() {
         InitializeComponent();
         Loaded += FixedDigitsWindow_Loaded;
      }

      void FixedDigitsWindow_Loaded(object sender, RoutedEventArgs e) {
         // The value is set before DataContext, so anything bound to this window reads the stored
         // count when the window first shows.
         DecimalPlaces = Config.DecimalPlaces;
         DataContext = this;
         DecimalPlacesField.SelectAll();
         DecimalPlacesField.Focus();
      }

      private void CancelButton_Click(object sender, RoutedEventArgs e) {
         this.DialogResult = false;
      }

      private void OkButton_Click(object sender, RoutedEventArgs e) {
         // Config changes only on OK. The caller sees DialogResult true and switches to the fixed
         // format.
         Config.DecimalPlaces = DecimalPlaces;
         this.DialogResult = true;
      }

      protected override void OnClosing(CancelEventArgs e) {
         base.OnClosing(e);
      }

      private void DecimalPlacesField_PreviewTextInput(object sender, TextCompositionEventArgs e) {
         // Any typed text whose first character is not a digit is swallowed, so a sign or a
         // decimal point never reaches the field.
         if (!Char.IsDigit(e.Text, 0)) {
            e.Handled = true;
         }
      }
   }
}
