/*
 * Declares the shared routed commands that WPF elements can bind to, one for each kind of action,
 * each created once as a static field, named after that field and owned by this type. The command
 * objects carry no behavior of their own: what each one does comes from the handlers a window
 * binds to it.
 */
using System.Windows.Input;

namespace AlveRio.RPNCalculatorNet
{
    class CustomCommands
    {
        public static readonly RoutedCommand DigitCommand = new RoutedCommand("DigitCommand", typeof(CustomCommands));

        public static readonly RoutedCommand BaseCommand = new RoutedCommand("BaseCommand", typeof(CustomCommands));

        public static readonly RoutedCommand OperationCommand = new RoutedCommand("OperationCommand", typeof(CustomCommands));

        public static readonly RoutedCommand StackCommand = new RoutedCommand("StackCommand", typeof(CustomCommands));

        public static readonly RoutedCommand ExponentCommand = new RoutedCommand("ExponentCommand", typeof(CustomCommands));

        public static readonly RoutedCommand FormatCommand = new RoutedCommand("FormatCommand", typeof(CustomCommands));

        public static readonly RoutedCommand AngleUnitCommand = new RoutedCommand("AngleUnitCommand", typeof(CustomCommands));

        public static readonly RoutedCommand CopyStackCommand = new RoutedCommand("CopyStackCommand", typeof(CustomCommands));
        public static readonly RoutedCommand CopyLastCommand = new RoutedCommand("CopyLastCommand", typeof(CustomCommands));
    }
}
