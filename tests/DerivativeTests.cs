/*
 * Checks with xUnit that Derivative computes a function's value and its first and second
 * derivative, rejects malformed text with an ArgumentException carrying a non-empty message,
 * follows precedence, grouping and the named functions, and returns results lying very near an
 * integer as that integer.
 */
using System;
using Xunit;

namespace Lanriro.NumericalLibraries.Derivative.Tests
{
    public class DerivativeTests
    {
        [Fact]
        public void ComputesTheValue()
        {
            Assert.Equal(5, new Derivative("x^3-2*x+1").ComputeFunctionValueAtPoint(2));
        }

        [Fact]
        public void ComputesTheFirstDerivative()
        {
            // The derivative of x/(x+1) is 1/(x+1)^2, so 0.25 at x=1; comparing to 6 decimal
            // places lets an approximate result pass.
            Assert.Equal(0.25, new Derivative("x/(x+1)").ComputeDerivative(1), 6);
        }

        [Fact]
        public void ComputesTheSecondDerivative()
        {
            Assert.Equal(12, new Derivative("x^3-2*x+1").ComputeDerivativeBis(2));
        }

        /// <summary>
        /// Each case breaks one parser rule: an unknown name or character, a malformed number,
        /// unbalanced parentheses, a missing operand or operator, or a function without
        /// parentheses.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("  ")]
        [InlineData("y+1")]
        [InlineData("x$2")]
        [InlineData("foo(x)")]
        [InlineData("1.2.3")]
        [InlineData("(x+1")]
        [InlineData("x+1)")]
        [InlineData("x+")]
        [InlineData("*x")]
        [InlineData("x*/2")]
        [InlineData("()")]
        [InlineData("2x")]
        [InlineData("sin x")]
        public void RejectsInvalidText(String function)
        {
            Assert.NotEmpty(Assert.Throws<ArgumentException>(() => new Derivative(function)).Message);
        }

        /// <summary>
        /// 2^3^2 is 2^9=512 because ^ groups from the right, while 8/4/2 groups from the left to 1;
        /// -x^2 gives -9 because ^ binds tighter than unary minus.
        /// </summary>
        [Theory]
        [InlineData("2^3^2", 0, 512)]
        [InlineData("8/4/2", 0, 1)]
        [InlineData(" 1 + 2*x ", 3, 7)]
        [InlineData("(1+2)*x", 3, 9)]
        [InlineData("-x^2", 3, -9)]
        [InlineData("(-x)^2", 3, 9)]
        [InlineData("2^-x", 1, 0.5)]
        [InlineData("0.5*sqrt(x+5)", 4, 1.5)]
        [InlineData("ln(exp(x))^2", 3, 9)]
        [InlineData("sin(x)+cos(x)+tan(x)", 0, 1)]
        public void FollowsPrecedenceGroupingAndFunctions(String function, double x, double expected)
        {
            Assert.Equal(expected, new Derivative(function).ComputeFunctionValueAtPoint(x), 12);
        }

        /// <summary>
        /// An offset of 1e-10 is expected to vanish into the integer, while 1e-6 must survive;
        /// exact equality is used here.
        /// </summary>
        [Theory]
        [InlineData("x+0.0000000001", 2, 2)]
        [InlineData("x-0.0000000001", 3, 3)]
        [InlineData("x+0.000001", 2, 2.000001)]
        public void SnapsValuesNearAnInteger(String function, double x, double expected)
        {
            Assert.Equal(expected, new Derivative(function).ComputeFunctionValueAtPoint(x));
        }
    }
}
