using System;
using Lanriro.NumericalLibraries.Calculator;

namespace Lanriro.NumericalLibraries.Derivative
{
    /// <summary>
    /// For computing the value of the function's derivative.
    /// Computations use the fourth-order method.
    /// </summary>
    /// Class <c>Derivative</c> inherits from <c>Interior</c> so it can use the computing methods from there. 
    /// Specifically it uses the <c>EvaluateInterior()</c> method that computes the numerical value of the function
    /// which is being processed on the given interval with the given input variable.
    /// <see cref="Lanriro.NumericalLibraries.Calculator.Interior.EvaluateInterior()"/>
    public class Derivative : Interior
    {
        /// <summary>
        /// <c>ComputeFunctionValueAtPoint</c> computes the value of the function at the given point.
        /// </summary>
        /// <returns>
        /// <c>ComputeFunctionValueAtPoint</c> returns the value of the function <c>left - a</c> which is the
        /// computed value of the function at <c>left - b</c> point. Before returning it does check whether
        /// the computed value goes very close to an integer (-9 places) and makes it equal to that integer if so.
        /// </returns>
        /// <see cref="Lanriro.NumericalLibraries.Derivative.Derivative.ComputeFunctionValueAtPoint(double)"/>
        protected double ComputeFunctionValueAtPoint()
        {
            double a;
            // Computing the value of the function:
            a = EvaluateInterior();

            // If the function value is very close to an integer (-9 places) then adjust:
            if (Math.Abs(a - Math.Floor(a)) < 1E-9)
            {
                // Floor is tested first, so a value just above an integer snaps down. For example,
                // 2.0000000003 becomes 2. Negative values behave the same way: -2.9999999999 has
                // floor -3, which is 1E-10 below it, so it snaps down here too and becomes -3.
                a = Math.Floor(a);
            }
            else if (Math.Abs(a - Math.Ceiling(a)) < 1E-9)
            {
                a = Math.Ceiling(a);
            }

            // Returning the computed value:
            return a;
        }

        /// <summary>
        /// <c>ComputeDerivative</c> computes the value of the derivative at the given point.
        /// </summary>
        /// <returns>
        /// <c>ComputeDerivative</c> returns the value of the derivative <c>left - a</c> which is the
        /// computed value of the derivative at <c>left - b</c> point. Before returning it does check whether
        /// the computed value goes very close to an integer (-9 places) and makes it equal to that integer if so.
        /// </returns>
        /// <see cref="Lanriro.NumericalLibraries.Derivative.Derivative.ComputeDerivative(double)"/>
        protected double ComputeDerivative()
        {
            double a, b, c, d;
            double m;

            // Making a two step backup copy of x so it can be restored later:
            m = this.x;

            // Computing the function value at x - 2h:
            this.x = m - 2 * h;
            b = EvaluateInterior();

            // Computing the function value at x - h:
            this.x = m - h;
            a = EvaluateInterior();

            // Computing the function value at x + h:
            this.x = m + h;
            c = EvaluateInterior();

            // Computing the function value at x + 2h:
            this.x = m + 2 * h;
            d = EvaluateInterior();

            // Computing the derivative at point x:
            a = (b - 8 * a + 8 * c - d) / (12 * h);

            // Restoring the backup copy of x:
            this.x = m;

            // If the derivative value is very close to an integer (-9 places) then adjust:
            if (Math.Abs(a - Math.Floor(a)) < 1E-9)
            {
                // The snap applies only within 1E-9 of an integer, so a true derivative such as
                // 6.0000000005 is reported as exactly 6.
                a = Math.Floor(a);
            }
            else if (Math.Abs(a - Math.Ceiling(a)) < 1E-9)
            {
                a = Math.Ceiling(a);
            }

            // Returning the computed derivative value:
            return a;
        }

        /// <summary>
        /// <c>ComputeDerivativeBis</c> computes the value of the second derivative at the given point.
        /// </summary>
        /// <returns>
        /// <c>ComputeDerivativeBis</c> returns the value of the derivative <c>left - a</c> which is the
        /// computed value of the second derivative at <c>left - b</c> point. Before returning it does check whether
        /// the computed value goes very close to an integer (-6 places) and makes it equal to that integer if so.
        /// </returns>
        /// <see cref="Lanriro.NumericalLibraries.Derivative.Derivative.ComputeDerivativeBis(double)"/>
        protected double ComputeDerivativeBis()
        {
            double a, b, c, d, e;
            double m;

            // Making a two step backup copy of x so it can be restored later:
            m = this.x;

            // Computing the function value at x:
            b = EvaluateInterior();

            // Computing the function value at x - 2h:
            this.x = m - 2 * h;
            c = EvaluateInterior();

            // Computing the function value at x - h:
            this.x = m - h;
            d = EvaluateInterior();

            // Computing the function value at x + h:
            this.x = m + h;
            e = EvaluateInterior();

            // Computing the function value at x + 2h:
            this.x = m + 2 * h;
            // a is reused here for f(x+2h) because the final formula reads it before overwriting
            // it with the result.
            a = EvaluateInterior();

            // Computing the second derivative at point x:
            a = (-c + 16 * d - 30 * b + 16 * e - a) / (12 * h * h);

            // Restoring the backup copy of x:
            this.x = m;

            // If the second derivative value is very close to an integer (-6 places) then adjust:
            if (Math.Abs(a - Math.Floor(a)) < 1E-6)
            {
                // The tolerance here is 1E-6, wider than the 1E-9 used for the value and the first
                // derivative, to absorb the larger noise of the second-difference formula.
                a = Math.Floor(a);
            }
            else if (Math.Abs(a - Math.Ceiling(a)) < 1E-6)
            {
                a = Math.Ceiling(a);
            }

            // Returning the computed second derivative value:
            return a;
        }

        /// <summary>
        /// <c>ComputeFunctionValueAtPoint(double)</c> computes the value of the function at the given point.
        /// </summary>
        /// <param name="x">
        /// <c>x</c> is the point for which the function value is going to be computed.
        /// </param>
        /// <returns>
        /// <c>ComputeFunctionValueAtPoint(double)</c> returns the value of the function <c>left - a</c> which is the
        /// computed value of the function at <c>left - b</c> point.
        /// Before returning it does check whether the computed value goes very close to an integer
        /// (-9 places) and makes it equal to that integer if so.
        /// </returns>
        /// <see cref="Lanriro.NumericalLibraries.Derivative.Derivative.ComputeFunctionValueAtPoint()"/>
        public double ComputeFunctionValueAtPoint(double x)
        {
            // The public overloads store x on the instance before evaluating, so the object holds
            // the last point used and concurrent calls on one instance would interfere.
            this.x = x;
            return ComputeFunctionValueAtPoint();
        }

        /// <summary>
        /// <c>ComputeDerivative(double)</c> computes the value of the derivative at the given point.
        /// </summary>
        /// <param name="x">
        /// <c>x</c> is the point for which the derivative value is going to be computed.
        /// </param>
        /// <returns>
        /// <c>ComputeDerivative(double)</c> returns the value of the derivative <c>left - a</c> which is the
        /// computed value of the derivative at <c>left - b</c> point.
        /// Before returning it does check whether the computed value goes very close to an integer
        /// (-9 places) and makes it equal to that integer if so.
        /// </returns>
        /// <see cref="Lanriro.NumericalLibraries.Derivative.Derivative.ComputeDerivative()"/>
        public double ComputeDerivative(double x)
        {
            this.x = x;
            return ComputeDerivative();
        }

        /// <summary>
        /// <c>ComputeDerivativeBis(double)</c> computes the value of the second derivative at the given point.
        /// </summary>
        /// <param name="x">
        /// <c>x</c> is the point for which the second derivative value is going to be computed.
        /// </param>
        /// <returns>
        /// <c>ComputeDerivativeBis(double)</c> returns the value of the derivative <c>left - a</c> which is the
        /// computed value of the second derivative at <c>left - b</c> point. Before returning it does check whether
        /// the computed value goes very close to an integer (-6 places) and makes it equal to that integer if so.
        /// </returns>
        /// <see cref="Lanriro.NumericalLibraries.Derivative.Derivative.ComputeDerivativeBis()"/>
        public double ComputeDerivativeBis(double x)
        {
            this.x = x;
            return ComputeDerivativeBis();
        }

        /// <summary>
        /// <c>Derivative</c> is the constructor of the <c>Derivative</c> class objects.
        /// </summary>
        /// <param name="function">
        /// <c>Function</c> is the function from which the derivative is going to be computed.
        /// </param>
        /// <see cref="Lanriro.NumericalLibraries.Calculator.Interior.ErrorCheck"/>
        /// <see cref="Lanriro.NumericalLibraries.Calculator.Interior.ConvertToTable"/>
        /// <see cref="Lanriro.NumericalLibraries.Calculator.Interior.ConvertToONP"/>
        public Derivative(String function) : base(function, 0, 0, 0)
        {
            // h sets the spacing of the difference stencils. A smaller h cuts truncation error but
            // raises cancellation error, which hurts the second derivative most because it divides
            // by h squared.
            h = 1E-4;
            // The text is checked before conversion, and the table form is built before the ONP
            // form, since each step works on the previous one's output.
            this.ErrorCheck();
            ConvertToTable();
            ConvertToONP();
        }
    }
}
