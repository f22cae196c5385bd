/*
 * Holds an RPN stack and a pending input, and applies named commands to them. ExecuteCommand
 * routes each name to an operator, constant or stack routine and then raises StackUpdated, so
 * listeners can redraw from Stack. A pending input counts as the top operand unless it is NaN,
 * which marks an empty input. Operations that call SaveUndo first keep one snapshot of the stack
 * and input, which UNDO swaps with the live ones. Errors and new input values go out through the
 * Error and SetInputField events, while the number base, angle unit and decimal places are read
 * from and written to Config.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlveRio.RPNCalculatorNet
{
    public class Calculator
    {

        /// <summary>
        /// True if the next trigonometric operation is hyperbolic.
        /// </summary>
        public bool IsHyperbolic { get; set; }

        /// <summary>
        /// The input which has not entered into the stack yet.
        /// </summary>
        public double CurrentInput { get; set; }

        /// <summary>
        /// Raised after each command routed through ExecuteCommand, including unknown names that
        /// change nothing.
        /// </summary>
        public event MethodInvoker StackUpdated;

        public event SetInputFieldHandler SetInputField;

        public event ErrorHandler Error;

        public Calculator()
        {
            CurrentInput = double.NaN;
            _stack = new Stack<double>();
            _undoStack = new Stack<double>();
        }

        /// <summary>
        /// The calculator's stack.
        /// </summary>        
        public ObservableCollection<double> Stack
        {
            get
            {
                // A Stack enumerates from the top, so reversing it lists the bottom first and the
                // top last; each get builds a new collection, so changes made to it never reach
                // the calculator.
                return new ObservableCollection<double>(_stack.Reverse<double>());
            }
        }

        /// <summary>
        /// The number base.
        /// </summary>
        public NumberBase Base
        {
            // There is no field of its own: the base is shared through Config and outlives this
            // instance.
            get { return Config.Base; }
            set { Config.Base = value; }
        }

        public virtual void OnStackUpdated()
        {
           // With no subscribers the event is null, so the check skips the call instead of
           // throwing.
           if(StackUpdated != null)
               StackUpdated();            
        }

        public virtual void OnError(string message)
        {
            if (Error != null)
                Error(message);
        }

        public virtual void OnSetInputField(double value)
        {
            if(SetInputField != null)
                SetInputField(value);
        }

        public void ExecuteCommand(string operatorName)
        {
            switch (operatorName)
            {
                case "ENTER":
                    ExecuteEnter();                    
                    break;
                case "ADD":                    
                case "SUBTRACT":                    
                case "MULTIPLY":                    
                case "DIVIDE":                    
                case "XROOT":
                case "POWER":
                    ExecuteBinaryOperator(operatorName);                    
                    break;
                case "NEG":                    
                case "INV":                    
                case "SIN":                    
                case "COS":                    
                case "TAN":                    
                case "ASIN":                    
                case "ACOS":                    
                case "ATAN":
                case "POWER10":
                case "POWER2":
                case "POWERE":                    
                case "LOG10":                    
                case "LOG2":                    
                case "LN":                    
                case "SQUARE":
                case "SQRT":
                case "FACTORIAL":
                    ExecuteUnaryOperator(operatorName);                    
                    break;
                case "PI":
                case "E":
                case "RAND":
                    ExecuteConstant(operatorName);                    
                    break;
                case "CLA" :
                case "CLR" :
                case "SWAP" :
                case "ROTATEUP" :
                case "ROTATEDOWN" :
                case "UNDO" :
                case "FIX":
                    ManipulateStack(operatorName);                    
                    break;
                // This throws before OnStackUpdated, so it reaches the dispatcher's
                // unhandled-exception handler.
                case "EXCEPTION":
                    ExecuteException();
                    break;
                default:
                    break;
            }
            OnStackUpdated();
        }        

        private void ExecuteException()
        {
            throw new SystemException("This is a test.");
        }

        /// <summary>
        /// With no pending input, ENTER duplicates the top (stack 5 becomes 5 5) and does nothing
        /// on an empty stack; with input 7 it pushes 7 and empties the input.
        /// </summary>
        private void ExecuteEnter()
        {
            SaveUndo();

            if (double.IsNaN(CurrentInput))
            {
                if (_stack.Count > 0)
                {
                    _stack.Push(_stack.Peek());
                }                
            }
            else
            {
                _stack.Push(CurrentInput);
                CurrentInput = double.NaN;
                
            }
        }

        private void ExecuteConstant(string constantName)
        {
            double value = double.NaN;
            switch (constantName)
            {
                case "PI" :
                    value = Math.PI;
                    break;
                case "E" :
                    value = Math.E;
                    break;
                case "RAND" :
                    // A new Random is created on each call and draws a value in [0, 1).
                    Random rand = new Random();
                    value = rand.NextDouble();
                    break;
            }

            SaveUndo();

            // A pending input is pushed first so it is kept below the constant, which ends up on
            // top.
            if (!double.IsNaN(CurrentInput))
            {
                _stack.Push(CurrentInput);
            }

            _stack.Push(value);            
        }

        /// <summary>
        /// The single saved snapshot. UNDO swaps it with the live stack, so a second UNDO brings
        /// the undone state back.
        /// </summary>
        private Stack<double> _undoStack;
        private double _undoInput;

        public void SaveUndo()
        {         
            _undoInput = CurrentInput;
            // new Stack(items) pushes items in the order given, and a Stack enumerates top first,
            // so copying it directly would flip it; reversing first gives a copy in the same
            // order.
            _undoStack = new Stack<double>(_stack.Reverse<double>());
        }

        /// <summary>
        /// A pending input is the right operand and the stack top is the left one; with no input,
        /// both come from the stack.
        /// </summary>
        private void ExecuteBinaryOperator(string operatorName)
        {
            int requiredArgCount = 1;           
            if( double.IsNaN(CurrentInput) )
                requiredArgCount = 2;                

            if (_stack.Count < requiredArgCount)
            {
                OnError("Insufficient arguments.");
                return;
            }

            SaveUndo();

            // With stack 2 8 (8 on top) and no input: left = ElementAt(1) = 2, right = Pop() = 8,
            // then the next Pop drops 2, and SUBTRACT pushes -6. With input 3 over 8: left = 8,
            // right = 3, and the Pop drops 8.
            double leftOperand = _stack.ElementAt<double>(requiredArgCount - 1);
            double rightOperand = (requiredArgCount == 2) ? _stack.Pop() : CurrentInput;            
            _stack.Pop();

            double output = double.NaN;

            switch (operatorName)
            {
                case "ADD" :
                    output = leftOperand + rightOperand;
                    break;
                case "SUBTRACT":
                    output = leftOperand - rightOperand;
                    break;
                case "MULTIPLY" :
                    output = leftOperand * rightOperand;
                    break;
                case "DIVIDE" :
                    output = leftOperand / rightOperand;
                    break;
                case "POWER":
                    output = Math.Pow(leftOperand, rightOperand);
                    break;
                case "XROOT":
                    // The x-th root of y, as y raised to 1/x: 27 then 3 gives 27^(1/3), about 3.
                    output = Math.Pow(leftOperand, 1 / rightOperand);
                    break;
                default :
                    break;
            }

            _stack.Push(output);
            // An empty message clears any error shown earlier. Unlike the unary path, NaN or
            // infinite results here are pushed as they are.
            OnError("");
        }      
  
        private void ExecuteUnaryOperator(string operatorName)
        {
            // No operand is taken from the stack when an input is pending, so an empty stack is
            // then enough.
            int requiredArgCount = double.IsNaN(CurrentInput) ? 1 : 0;
            if (_stack.Count < requiredArgCount)
            {
                OnError("Insufficient arguments.");
                return;
            }

            SaveUndo();

            double value = (requiredArgCount == 1) ? _stack.Pop() : CurrentInput;
            double result = double.NaN;

            switch (operatorName)
            {
                case "NEG":
                    result = -value;
                    break;
                case "INV":
                    result = 1.0 / value;
                    break;
                case "SIN":
                    // Only the circular forms take an angle, so only they convert it to radians;
                    // the hyperbolic flag applies to one operation only.
                    if (!IsHyperbolic)
                    {
                        result = Math.Sin(ToRadians(value));
                    }
                    else
                    {
                        result = Math.Sinh(value);
                        IsHyperbolic = false;
                    }
                    // Rounding to 14 places turns residue such as sin(π), about 1.2e-16, into 0.
                    result = Math.Round(result, 14);
                    break;
                case "COS":
                    if (!IsHyperbolic)
                    {
                        result = Math.Cos(ToRadians(value));
                    }
                    else
                    {
                        result = Math.Cosh(value);
                        IsHyperbolic = false;
                    }
                    result = Math.Round(result, 14);
                    break;
                case "TAN":
                    if (!IsHyperbolic)
                    {
                        result = Math.Tan(ToRadians(value));
                    }
                    else
                    {
                        result = Math.Tanh(value);
                        IsHyperbolic = false;
                    }
                    result = Math.Round(result, 14);
                    break;
                case "ASIN":
                    result = Math.Asin(value);
                    // The arc functions return radians, so the result is converted to the
                    // configured unit; an argument outside [-1, 1] gives NaN and takes the
                    // invalid-input path.
                    result = FromRadians(result);
                    break;
                case "ACOS":
                    result = Math.Acos(value);
                    result = FromRadians(result);
                    break;
                case "ATAN":
                    result = Math.Atan(value);
                    result = FromRadians(result);
                    break;
                case "POWER10":
                    result = Math.Pow(10, value);
                    break;
                case "POWER2":
                    result = Math.Pow(2.0, value);
                    break;
                case "POWERE":
                    result = Math.Exp(value);
                    break;
                case "FACTORIAL":
                    // The cast truncates, so 4.7 gives 4! = 24; 0, 1 and negatives give 1, and
                    // anything above 170 overflows to infinity and is rejected.
                    result = Factorial((int)value);                    
                    break;
                case "LOG10":
                    result = Math.Log10(value);
                    break;
                case "LOG2":
                    result = Math.Log(value, 2.0);
                    break;
                case "LN":
                    result = Math.Log(value);
                    break;
                case "SQUARE":
                    result = value * value;
                    break;
                case "SQRT":
                    result = Math.Sqrt(value);
                    break;
                default :
                    break;
            }

            // On NaN or infinity the result is dropped and an operand popped from the stack goes
            // back onto it.
            if (double.IsNaN(result) || double.IsInfinity(result))
            {
                if (requiredArgCount == 1)
                {
                    _stack.Push(value);
                }
                OnError("Invalid input.");
                return;
            }

            _stack.Push(result);                
            OnError("");
        }        

        /// <summary>
        /// CLA, CLR and FIX don't call SaveUndo, so an UNDO after them restores the snapshot from
        /// the operation before.
        /// </summary>
        private void ManipulateStack(string name)
        {
            switch (name)
            {
                case "CLA" :
                    _stack.Clear();
                    break;
                case "CLR" :
                    ExecuteCLR();
                    break;
                case "SWAP" :
                    ExecuteSwap();
                    break;
                case "ROTATEUP" :                
                case "ROTATEDOWN" :                        
                    ExecuteRotate(name);
                    break;
                case "UNDO" :
                    ExecuteUndo();
                    break;
                case "FIX":
                    ExecuteFix();
                    break;
                default :
                    break;
            }
        }

        private void ExecuteCLR()
        {
            if (_stack.Count > 0)
            {
                _stack.Pop();
            }
        }

        private void ExecuteSwap()
        {
            if (_stack.Count < 2)
            {
                OnError("Insufficient elements in stack.");
                return;
            }

            // The pending input is not involved; only the two top stack values trade places.
            SaveUndo();

            double first = _stack.Pop();
            double second = _stack.Pop();            
            _stack.Push(first);
            _stack.Push(second);
            
            // NaN clears the input field after the swap.
            OnSetInputField(double.NaN);
        }

        /// <summary>
        /// The element that rotation lands on top is taken off the stack and handed to
        /// SetInputField. Bottom-to-top 1 2 3 with no input: ROTATEUP leaves 2 3 with 1 passed on,
        /// and ROTATEDOWN leaves 3 1 with 2 passed on.
        /// </summary>
        private void ExecuteRotate(string name)
        {
            if (_stack.Count > 0)
            {
                SaveUndo();

                double value;
                if (name == "ROTATEUP")
                {
                    if (!double.IsNaN(CurrentInput))
                    {
                        _stack.Push(CurrentInput);
                    }
                    // Building a Stack from another Stack reverses it, because it enumerates top
                    // first and pushes in that order; the Pop between two reversals therefore
                    // takes the bottom element.
                    _stack = new Stack<double>(_stack);
                    value = _stack.Pop();
                    _stack = new Stack<double>(_stack);
                }
                else
                {
                    if (!double.IsNaN(CurrentInput))
                    {
                        value = CurrentInput;
                    }
                    else
                    {
                        value = _stack.Pop();
                    }
                    // After reversing, the pushed value is at the bottom once the stack is
                    // reversed back; the final Pop then takes the new top.
                    _stack = new Stack<double>(_stack);
                    _stack.Push(value);
                    _stack = new Stack<double>(_stack);
                    value = _stack.Pop();
                }
                OnSetInputField(value);
            }
        }

        /// <summary>
        /// Swapping instead of copying makes UNDO its own inverse. The current input goes into
        /// _undoInput and the saved one is sent out through SetInputField.
        /// </summary>
        private void ExecuteUndo()
        {
            var temp = _stack;
            
            _stack = _undoStack;
            _undoStack = temp;

            double tempInput = CurrentInput;
            OnSetInputField(_undoInput);
            _undoInput = tempInput;
        }

        /// <summary>
        /// The top value is popped and truncated, then clamped to 0..9: 12.7 gives 9 and -3 gives
        /// 0. On an empty stack only the existing setting is clamped.
        /// </summary>
        private void ExecuteFix()
        {
            if (_stack.Count > 0)
            {
                Config.DecimalPlaces = (int)_stack.Pop();
            }

            if (Config.DecimalPlaces > 9)
            {
                Config.DecimalPlaces = 9;
            }
            else if (Config.DecimalPlaces < 0)
            {
                Config.DecimalPlaces = 0;
            }
        }


        private double Factorial(int n)
        {
            double result = 1;
            // The counter is a long, and the product is kept as a double, so large n reaches
            // infinity instead of wrapping around.
            for (long k = 2; k <= n; k++)
            {
                result *= k;
            }
            return result;
        }
        
        private double ToRadians(double value)
        {
            double result = double.NaN;

            switch (Config.AngleUnit)
            {
                case AngleUnit.Deg:
                    // 180 degrees and 200 grads each equal π: 90° gives π/2, as does 100 grad.
                    result = (value / 180.0 * Math.PI);
                    break;
                case AngleUnit.Grad:
                    result = (value / 200.0 * Math.PI);
                    break;
                case AngleUnit.Rad:
                default:
                    result = value;
                    break;
            }

            return result;
        }

        private double FromRadians(double value)
        {
            double result = double.NaN;

            switch (Config.AngleUnit)
            {
                case AngleUnit.Deg:
                    result = (value / Math.PI * 180.0);
                    break;
                case AngleUnit.Grad :
                    result = (value / Math.PI * 200.0);
                    break;
                case AngleUnit.Rad :
                default :
                    result = value;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The top is the last value pushed. Rotate and undo replace this object rather than change
        /// it, so a reference kept to an earlier stack goes stale.
        /// </summary>
        private Stack<double> _stack;

        /// <summary>
        /// Commits a pending input to the stack and marks the input empty; nothing happens when no
        /// input is pending.
        /// </summary>
        internal void UpdateStack()
        {
            if (!double.IsNaN(CurrentInput))
            {
                _stack.Push(CurrentInput);

                CurrentInput = double.NaN;
            }
        }
    }
}
