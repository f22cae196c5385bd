/*
 * Checks that the decimal places field holds a whole number from 0 through 10. An empty field and
 * text that does not parse as an int each get their own message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace AlveRio.RPNCalculatorNet {
   public class DecimalPlacesValidationRule : ValidationRule {
      public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
         string strValue = (string)value;
         if (String.IsNullOrEmpty(strValue)) {
            return new ValidationResult(false, "The field can't be empty.");
         } else {
            int x;
            // Text that int.TryParse rejects, such as "1.5" or a value beyond int's range, fails
            // the same way as a number outside 0..10. For example, "11" parses but fails the
            // bound, while "10" passes.
            if (!int.TryParse(strValue, out x) || x < 0 || x > 10) {
               return new ValidationResult(false, "The decimal places value must be between 0 and 10.");
            }
         }

         return new ValidationResult(true, null);
      }
   }
}
