using System;
using System.Globalization;
using Lanriro.NumericalLibraries.Derivative;

// The library's example: prints the value, the first and the second derivative of a function at a point.
// Usage: dotnet run --project example -- "x^3-2*x+1" 2
Derivative derivative;
double x = Double.Parse(args[1], CultureInfo.InvariantCulture);
try
{
    derivative = new Derivative(args[0]);
}
catch (ArgumentException e)
{
    Console.WriteLine(e.Message);
    return 1;
}

// Computing the three values at x:
Console.WriteLine("f(x) = " + derivative.ComputeFunctionValueAtPoint(x).ToString(CultureInfo.InvariantCulture));
Console.WriteLine("f'(x) = " + derivative.ComputeDerivative(x).ToString(CultureInfo.InvariantCulture));
Console.WriteLine("f''(x) = " + derivative.ComputeDerivativeBis(x).ToString(CultureInfo.InvariantCulture));
return 0;
