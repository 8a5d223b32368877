// Stand-in for the mXparser maths library's Expression class (MathParser.org-mXparser is not
// served). Only what ParameterHelper calls: new Expression(), setExpressionString, checkSyntax and
// calculate, evaluating for real numbers with exponents, + - * / ^, unary signs, parentheses,
// the constants pi, e and inf, and the usual one-argument functions (log(b, x) takes a base).
using System.Globalization;

namespace org.mariuszgromada.math.mxparser
{
    public class Expression
    {
        private static readonly Dictionary<string, double> Constants = new()
        {
            ["pi"] = Math.PI,
            ["e"] = Math.E,
            ["inf"] = double.PositiveInfinity,
        };

        /// <summary>
        /// Names outside these two tables are an error in this stub, so checkSyntax gives false and
        /// calculate gives NaN for them, while mXparser itself defines many more functions,
        /// constants and operators and also accepts user-defined arguments.
        /// </summary>
        private static readonly Dictionary<string, Func<double[], double>> Functions = new()
        {
            ["sqrt"] = a => Math.Sqrt(a[0]),
            ["exp"] = a => Math.Exp(a[0]),
            ["ln"] = a => Math.Log(a[0]),
            ["log"] = a => a.Length == 2 ? Math.Log(a[1], a[0]) : Math.Log10(a[0]),
            ["log10"] = a => Math.Log10(a[0]),
            ["lg"] = a => Math.Log10(a[0]),
            ["log2"] = a => Math.Log2(a[0]),
            ["sin"] = a => Math.Sin(a[0]),
            ["cos"] = a => Math.Cos(a[0]),
            ["tan"] = a => Math.Tan(a[0]),
            ["asin"] = a => Math.Asin(a[0]),
            ["acos"] = a => Math.Acos(a[0]),
            ["atan"] = a => Math.Atan(a[0]),
            ["sinh"] = a => Math.Sinh(a[0]),
            ["cosh"] = a => Math.Cosh(a[0]),
            ["tanh"] = a => Math.Tanh(a[0]),
            ["abs"] = a => Math.Abs(a[0]),
            ["sgn"] = a => Math.Sign(a[0]),
            ["floor"] = a => Math.Floor(a[0]),
            ["ceil"] = a => Math.Ceiling(a[0]),
            ["round"] = a => Math.Round(a[0], MidpointRounding.AwayFromZero),
            ["min"] = a => a.Min(),
            ["max"] = a => a.Max(),
        };

        private string _text = "";
        private int _pos;

        public void setExpressionString(string expressionString)
        {
            _text = expressionString ?? "";
        }

        public bool checkSyntax()
        {
            try
            {
                Parse();
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// NaN when the text is not a valid expression.
        /// </summary>
        public double calculate()
        {
            try
            {
                return Parse();
            }
            catch (FormatException)
            {
                return double.NaN;
            }
        }

        private double Parse()
        {
            _pos = 0;
            double value = Sum();
            SkipSpaces();
            if (_pos != _text.Length)
                throw new FormatException($"Unexpected '{_text[_pos]}'");
            return value;
        }

        private double Sum()
        {
            double value = Product();
            while (true)
            {
                if (Accept('+'))
                    value += Product();
                else if (Accept('-'))
                    value -= Product();
                else
                    return value;
            }
        }

        private double Product()
        {
            double value = Unary();
            while (true)
            {
                if (Accept('*'))
                    value *= Unary();
                else if (Accept('/'))
                    value /= Unary();
                else
                    return value;
            }
        }

        private double Unary()
        {
            if (Accept('-'))
                return -Unary();
            if (Accept('+'))
                return Unary();
            return Power();
        }

        /// <summary>
        /// Right-associative, and binding tighter than a leading sign: -2^2 is -4, 2^3^2 is 512.
        /// </summary>
        private double Power()
        {
            double value = Primary();
            return Accept('^') ? Math.Pow(value, Unary()) : value;
        }

        private double Primary()
        {
            SkipSpaces();
            if (Accept('('))
            {
                double value = Sum();
                Expect(')');
                return value;
            }
            int start = _pos;
            if (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
            {
                while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                    _pos++;
                if (_pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E'))
                {
                    int exponent = _pos + 1;
                    if (exponent < _text.Length && (_text[exponent] == '+' || _text[exponent] == '-'))
                        exponent++;
                    if (exponent < _text.Length && char.IsDigit(_text[exponent]))
                    {
                        _pos = exponent;
                        while (_pos < _text.Length && char.IsDigit(_text[_pos]))
                            _pos++;
                    }
                }
                if (!double.TryParse(_text.AsSpan(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                    throw new FormatException($"Bad number '{_text[start.._pos]}'");
                return number;
            }
            while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
                _pos++;
            string name = _text[start.._pos];
            if (name.Length == 0)
                throw new FormatException(_pos < _text.Length ? $"Unexpected '{_text[_pos]}'" : "Unexpected end");
            if (Functions.TryGetValue(name, out var function))
            {
                Expect('(');
                var arguments = new List<double> { Sum() };
                while (Accept(','))
                    arguments.Add(Sum());
                Expect(')');
                return function(arguments.ToArray());
            }
            if (Constants.TryGetValue(name, out double constant))
                return constant;
            throw new FormatException($"Unknown name '{name}'");
        }

        private void SkipSpaces()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
        }

        private bool Accept(char c)
        {
            SkipSpaces();
            if (_pos < _text.Length && _text[_pos] == c)
            {
                _pos++;
                return true;
            }
            return false;
        }

        private void Expect(char c)
        {
            if (!Accept(c))
                throw new FormatException($"'{c}' expected");
        }
    }
}
