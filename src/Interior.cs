using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanriro.NumericalLibraries.Calculator
{
    /// <summary>
    /// For computing the value of a function of <c>x</c> given as text.
    /// </summary>
    /// The text is checked by <c>ErrorCheck()</c>, turned into a table of tokens by <c>ConvertToTable()</c>,
    /// then into ONP (reverse Polish notation) by <c>ConvertToONP()</c>, and <c>EvaluateInterior()</c>
    /// computes it at <c>x</c>. Syntax: numbers, <c>x</c>, <c>+ - * / ^</c>, parentheses and
    /// <c>sin cos tan exp ln sqrt</c>.
    public class Interior
    {
        private static readonly String[] Functions = { "sin", "cos", "tan", "exp", "ln", "sqrt" };

        private String function;
        private List<String> table;
        private List<String> onp;

        /// <summary>
        /// <c>a</c> and <c>b</c> are the ends of the interval.
        /// </summary>
        protected double a, b;

        /// <summary>
        /// <c>x</c> is the input variable, <c>h</c> the step.
        /// </summary>
        protected double x, h;

        /// <summary>
        /// <c>Interior</c> keeps the function, the ends of the interval and the input variable.
        /// </summary>
        public Interior(String function, double a, double b, double x)
        {
            this.function = function;
            this.a = a;
            this.b = b;
            this.x = x;
        }

        /// <summary>
        /// <c>ErrorCheck</c> checks the text of the function and throws <c>ArgumentException</c> if it is not valid.
        /// </summary>
        protected void ErrorCheck()
        {
            bool operand = true;
            int depth = 0;
            String previous = null;

            if (String.IsNullOrWhiteSpace(function))
            {
                throw new ArgumentException("The function is empty.");
            }

            // Checking each token against the one before it (operand tells that an operand is expected):
            foreach (String t in Tokens())
            {
                if (IsFunction(previous) && t != "(")
                {
                    throw new ArgumentException("The function " + previous + " needs its argument in parentheses.");
                }
                if (t == ")" && --depth < 0)
                {
                    throw new ArgumentException("A ) has no matching (.");
                }
                if (operand && (t == ")" || Priority(t) > 0 && t != "-"))
                {
                    throw new ArgumentException("An operand is missing before " + t + ".");
                }
                if (!operand && t != ")" && Priority(t) == 0)
                {
                    throw new ArgumentException("An operator is missing before " + t + ".");
                }
                if (t == "(")
                {
                    depth++;
                }
                operand = t == "(" || Priority(t) > 0 || IsFunction(t);
                previous = t;
            }

            if (operand)
            {
                throw new ArgumentException("An operand is missing at the end.");
            }
            if (depth > 0)
            {
                throw new ArgumentException("A ( has no matching ).");
            }
        }

        /// <summary>
        /// <c>ConvertToTable</c> turns the text of the function into a table of tokens.
        /// </summary>
        /// A unary minus is kept in the table as <c>~</c>.
        protected void ConvertToTable()
        {
            table = new List<String>();
            foreach (String t in Tokens())
            {
                // A minus is unary at the start, after ( and after another operator:
                if (t == "-" && (table.Count == 0 || table[^1] == "(" || Priority(table[^1]) > 0))
                {
                    table.Add("~");
                }
                else
                {
                    table.Add(t);
                }
            }
        }

        /// <summary>
        /// <c>ConvertToONP</c> turns the table of tokens into ONP (reverse Polish notation).
        /// </summary>
        protected void ConvertToONP()
        {
            Stack<String> stack = new Stack<String>();
            onp = new List<String>();
            foreach (String t in table)
            {
                if (t == ")")
                {
                    // Moving what is inside the parentheses, and the function before them, to the output:
                    while (stack.Peek() != "(")
                    {
                        onp.Add(stack.Pop());
                    }
                    stack.Pop();
                    if (stack.Count > 0 && IsFunction(stack.Peek()))
                    {
                        onp.Add(stack.Pop());
                    }
                }
                else if (t == "(" || t == "~" || IsFunction(t))
                {
                    stack.Push(t);
                }
                else if (Priority(t) > 0)
                {
                    // Moving the operators that bind tighter, or as tight and group from the left, to the output:
                    while (stack.Count > 0 && (Priority(stack.Peek()) > Priority(t) || Priority(stack.Peek()) == Priority(t) && t != "^"))
                    {
                        onp.Add(stack.Pop());
                    }
                    stack.Push(t);
                }
                else
                {
                    onp.Add(t);
                }
            }
            while (stack.Count > 0)
            {
                onp.Add(stack.Pop());
            }
        }

        /// <summary>
        /// <c>EvaluateInterior</c> computes the value of the function at <c>x</c>.
        /// </summary>
        protected double EvaluateInterior()
        {
            Stack<double> stack = new Stack<double>();
            double right;
            foreach (String t in onp)
            {
                if (t == "x")
                {
                    stack.Push(x);
                }
                else if (Char.IsDigit(t[0]) || t[0] == '.')
                {
                    stack.Push(Double.Parse(t, CultureInfo.InvariantCulture));
                }
                else
                {
                    // Computing the operator or the function on the top of the stack:
                    right = stack.Pop();
                    stack.Push(t switch
                    {
                        "~" => -right,
                        "+" => stack.Pop() + right,
                        "-" => stack.Pop() - right,
                        "*" => stack.Pop() * right,
                        "/" => stack.Pop() / right,
                        "^" => Math.Pow(stack.Pop(), right),
                        "sin" => Math.Sin(right),
                        "cos" => Math.Cos(right),
                        "tan" => Math.Tan(right),
                        "exp" => Math.Exp(right),
                        "ln" => Math.Log(right),
                        _ => Math.Sqrt(right)
                    });
                }
            }
            return stack.Pop();
        }

        /// <summary>
        /// <c>Tokens</c> reads the tokens of the text and throws <c>ArgumentException</c> for an unknown one.
        /// </summary>
        private IEnumerable<String> Tokens()
        {
            int i = 0, start;
            while (i < function.Length)
            {
                start = i;
                if (Char.IsWhiteSpace(function[i]))
                {
                    i++;
                    continue;
                }
                if (Char.IsDigit(function[i]) || function[i] == '.')
                {
                    while (i < function.Length && (Char.IsDigit(function[i]) || function[i] == '.'))
                    {
                        i++;
                    }
                    if (!Double.TryParse(function[start..i], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _))
                    {
                        throw new ArgumentException("Not a number: " + function[start..i]);
                    }
                }
                else if (Char.IsLetter(function[i]))
                {
                    while (i < function.Length && Char.IsLetter(function[i]))
                    {
                        i++;
                    }
                    if (function[start..i] != "x" && !IsFunction(function[start..i]))
                    {
                        throw new ArgumentException("Unknown name: " + function[start..i]);
                    }
                }
                else if ("+-*/^()".IndexOf(function[i]) < 0)
                {
                    throw new ArgumentException("Unknown character: " + function[i]);
                }
                else
                {
                    i++;
                }
                yield return function[start..i];
            }
        }

        private static bool IsFunction(String t)
        {
            return Array.IndexOf(Functions, t) >= 0;
        }

        private static int Priority(String t)
        {
            return t switch
            {
                "+" or "-" => 1,
                "*" or "/" => 2,
                "~" => 3,
                "^" => 4,
                _ => 0
            };
        }
    }
}
