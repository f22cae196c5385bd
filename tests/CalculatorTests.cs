/*
 * Checks a reverse Polish calculator by driving it the way a window would: set CurrentInput, then
 * call ExecuteCommand with a command name. Each test builds its own Calculator, pushes values
 * through ENTER, runs one command and compares the stack, listed bottom first, with the expected
 * values. The Error and SetInputField events are captured into fields so tests can check which
 * message was reported and what value was handed back to the input field. Typed input that is
 * pending when a command runs counts as the topmost operand.
 */
using System;
using Xunit;

namespace AlveRio.RPNCalculatorNet.Tests
{
    /// <summary>
    /// Drives Calculator as MainWindow does: CurrentInput holds what was typed (NaN for nothing),
    /// then ExecuteCommand runs the named command.
    /// </summary>
    public class CalculatorTests
    {
        private readonly Calculator _calc = new Calculator();
        private string _error;
        /// <summary>
        /// Nullable so a test can tell "never raised" (null) apart from "raised with NaN" (an
        /// emptied input field).
        /// </summary>
        private double? _inputField;

        public CalculatorTests()
        {
            // Only the last message is kept, so checks on _error must follow the command that is
            // expected to report it.
            _calc.Error += message => _error = message;
            _calc.SetInputField += value => _inputField = value;
        }

        private void Run(double input, string command)
        {
            // NaN stands for an empty input field, so the command works only on the stack.
            _calc.CurrentInput = input;
            _calc.ExecuteCommand(command);
        }

        private void Push(params double[] values)
        {
            foreach (var value in values)
            {
                // ENTER with a number pushes it; Push(1, 9, 2) leaves the stack as 1, 9, 2 with 2
                // on top.
                Run(value, "ENTER");
            }
        }

        [Fact]
        public void Enter_PushesInputThenDuplicatesTop()
        {
            Run(3, "ENTER");
            // ENTER with nothing typed copies the top, so 3 becomes 3, 3.
            Run(double.NaN, "ENTER");

            Assert.Equal(new[] { 3.0, 3.0 }, _calc.Stack);
            Assert.True(double.IsNaN(_calc.CurrentInput));
        }

        [Theory]
        [InlineData("ADD", 11)]
        [InlineData("SUBTRACT", 7)]
        [InlineData("MULTIPLY", 18)]
        [InlineData("DIVIDE", 4.5)]
        [InlineData("POWER", 81)]
        [InlineData("XROOT", 3)]
        public void BinaryOperator_TakesBothOperandsFromStack(string op, double expected)
        {
            // The top (2) is the right operand and the one below (9) the left, so 9 − 2 = 7, 9 / 2
            // = 4.5, 9^2 = 81 and the square root of 9 is 3; the bottom 1 is left alone.
            Push(1, 9, 2);
            Run(double.NaN, op);

            Assert.Equal(new[] { 1.0, expected }, _calc.Stack);
        }

        [Fact]
        public void BinaryOperator_TakesPendingInputAsRightOperand()
        {
            Push(5);
            // 5 is on the stack and 2 is pending, so the result is 5 − 2 = 3.
            Run(2, "SUBTRACT");

            Assert.Equal(new[] { 3.0 }, _calc.Stack);
        }

        [Fact]
        public void BinaryOperator_WithTooFewOperands_ReportsAndKeepsStack()
        {
            Push(5);
            Run(double.NaN, "ADD");

            Assert.Equal("Insufficient arguments.", _error);
            Assert.Equal(new[] { 5.0 }, _calc.Stack);
        }

        [Theory]
        [InlineData("NEG", 4, -4)]
        [InlineData("INV", 4, 0.25)]
        [InlineData("POWER10", 3, 1000)]
        [InlineData("POWER2", 5, 32)]
        [InlineData("POWERE", 1, Math.E)]
        [InlineData("LOG10", 1000, 3)]
        [InlineData("LOG2", 8, 3)]
        [InlineData("LN", Math.E, 1)]
        [InlineData("SQUARE", 4, 16)]
        [InlineData("SQRT", 16, 4)]
        [InlineData("FACTORIAL", 5, 120)]
        public void UnaryOperator_AppliesToPendingInput(string op, double input, double expected)
        {
            Run(input, op);

            Assert.Single(_calc.Stack);
            // Compared to 12 decimal places, because results such as LN(e) and the log functions
            // may carry rounding error.
            Assert.Equal(expected, _calc.Stack[0], 12);
        }

        [Fact]
        public void UnaryOperator_TakesStackTopAndDropsInvalidResult()
        {
            Run(double.NaN, "SQRT");
            Assert.Equal("Insufficient arguments.", _error);

            // The square root of −1 has no real result, so the error is reported and −1 stays on
            // the stack.
            Push(7, -1);
            Run(double.NaN, "SQRT");

            Assert.Equal("Invalid input.", _error);
            Assert.Equal(new[] { 7.0, -1.0 }, _calc.Stack);
        }

        [Theory]
        [InlineData("SIN", 1.1752011936438)]
        [InlineData("COS", 1.5430806348152)]
        [InlineData("TAN", 0.7615941559558)]
        public void Hyperbolic_TakesPlainNumberAndAppliesOnce(string op, double expected)
        {
            // The flag turns SIN, COS and TAN into sinh, cosh and tanh; for example, sinh(1) ≈
            // 1.1752. It is cleared after one use.
            _calc.IsHyperbolic = true;
            Run(1, op);

            Assert.Equal(expected, _calc.Stack[0], 12);
            Assert.False(_calc.IsHyperbolic);
        }

        [Fact]
        public void Constants_PushAbovePendingInput()
        {
            // The pending 2 is pushed first, and PI goes above it.
            Run(2, "PI");
            Run(double.NaN, "E");
            Run(double.NaN, "RAND");

            var stack = _calc.Stack;
            Assert.Equal(new[] { 2.0, Math.PI, Math.E }, new[] { stack[0], stack[1], stack[2] });
            Assert.InRange(stack[3], 0.0, 1.0);
        }

        [Fact]
        public void ClrDropsTopAndClaClearsAll()
        {
            Push(1, 2, 3);
            Run(double.NaN, "CLR");
            Assert.Equal(new[] { 1.0, 2.0 }, _calc.Stack);

            Run(double.NaN, "CLA");
            Assert.Empty(_calc.Stack);
        }

        [Fact]
        public void Swap_ExchangesTopTwoOrReports()
        {
            Push(1);
            Run(double.NaN, "SWAP");
            Assert.Equal("Insufficient elements in stack.", _error);

            Push(2);
            Run(double.NaN, "SWAP");
            Assert.Equal(new[] { 2.0, 1.0 }, _calc.Stack);
            // After SWAP, the input field is emptied to NaN.
            Assert.True(double.IsNaN(_inputField.Value));
        }

        [Fact]
        public void RotateUpThenDown_HandsValuesToInputField()
        {
            Push(1, 2, 3);
            Run(double.NaN, "ROTATEUP");
            Assert.Equal(new[] { 2.0, 3.0 }, _calc.Stack);
            Assert.Equal(1.0, _inputField);

            // From 2, 3 with 1 pending, the assertions expect 1, 2 on the stack and 3 in the input
            // field.
            Run(1, "ROTATEDOWN");
            Assert.Equal(new[] { 1.0, 2.0 }, _calc.Stack);
            Assert.Equal(3.0, _inputField);
        }

        [Fact]
        public void Undo_RestoresStackAndInput_SecondUndoRedoes()
        {
            Push(5);
            // Stack 5 with 2 pending gives 3; UNDO then brings back both the stack and the typed
            // 2.
            Run(2, "SUBTRACT");

            Run(double.NaN, "UNDO");
            Assert.Equal(new[] { 5.0 }, _calc.Stack);
            Assert.Equal(2.0, _inputField);

            // A second UNDO reapplies the subtraction, giving 3 again and an empty input field.
            Run(2, "UNDO");
            Assert.Equal(new[] { 3.0 }, _calc.Stack);
            Assert.True(double.IsNaN(_inputField.Value));
        }
    }
}
