using System.Globalization;

namespace AlveRio.RPNCalculatorNet;

/// <summary>
/// The angle unit used when evaluating trigonometric functions.
/// </summary>
public enum AngleUnit
{
    /// <summary>Radians.</summary>
    Rad,
    /// <summary>Degrees.</summary>
    Deg,
    /// <summary>Gradians.</summary>
    Grad
}

/// <summary>
/// Handles errors.
/// </summary>
public delegate void ErrorHandler(string message);

/// <summary>
/// Defines a general method invoker.
/// </summary>
public delegate void MethodInvoker();

/// <summary>
/// Defines a value/base.
/// </summary>
public enum NumberBase
{
    /// <summary>
    /// Each member's value is its radix, so casting gives the base directly, for example
    /// (int)NumberBase.Hex is 16. Changing a value changes the base used wherever the enum is cast
    /// to a number.
    /// </summary>
    Bin = 2,
    Dec = 10,
    Hex = 16,
    /// <summary>
    /// Oct comes last in declaration order but has the value 8, so Enum.GetValues yields Bin, Oct,
    /// Dec, Hex.
    /// </summary>
    Oct = 8
}

/// <summary>
/// Defines number formats for string representations.
/// </summary>
public enum NumberStringFormat
{
    /// <summary>
    /// General format. Fixed point or scientific, as necessary.
    /// </summary>
    Standard,
    /// <summary>
    /// Scientific ("e" or "E") format.
    /// </summary>
    Scientific,
    /// <summary>
    /// Grouped format with <see cref="NumberFormatInfo"/> separators. It enables strings like "1,234,567.891".
    /// </summary>
    GroupedDigits,
    /// <summary>
    /// Fixed ("f" or "F") format.
    /// </summary>
    FixedDecimal
}

/// <summary>
/// Handles setting a new input value.
/// </summary>
/// <param name="value">Value to use.</param>
public delegate void SetInputFieldHandler(double value);
