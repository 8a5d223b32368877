/*
 * Checks the text-backed parameter types. Each keeps what the user typed in UserValue and turns it
 * into a number, bool, array or matrix, either through TryParseValue or through a conversion
 * operator. The tests cover engineering suffixes and arithmetic expressions. They check that
 * refused text gives NaN, zero or false while the text itself is kept, that integers are
 * truncated, and that arrays and matrices are written with invariant formatting. They also show
 * that equality between parameters compares the typed text, not the parsed value.
 */
using System.Globalization;
using Renbevia.Data;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Electrical.Sources;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class ParameterTests
    {
        /// <summary>
        /// Each row is parsed by the Value parameter of a new Capacitor, and the result is compared
        /// to nine decimal places. "100+10k" must give 100 + 10000 = 110000, so a suffix binds to
        /// its own number before the addition. "-2^2 + (3 - 1) / 4" expects -4 + 0.5 = -3.5, so the
        /// power is taken before the unary minus.
        /// </summary>
        [Theory]
        [InlineData("4.7k", 4700)]
        [InlineData("10u", 1e-5)]
        [InlineData("2.5M", 2.5e6)]
        [InlineData("1e-3", 1e-3)]
        [InlineData("2*pi*50", 2 * Math.PI * 50)]
        [InlineData("-2^2 + (3 - 1) / 4", -3.5)]
        [InlineData("sqrt(16) + ln(e) + log(100) + exp(0)", 8)]
        [InlineData("100+10k", 110000)]
        [InlineData("-inf", double.NegativeInfinity)]
        public void DeviceValuesAcceptSuffixesAndExpressions(string text, double expected)
        {
            var capacitor = new Capacitor();
            capacitor.Value.UserValue = text;
            Assert.True(capacitor.Value.TryParseValue(out double value));
            Assert.Equal(expected, value, 9);
            // The explicit double conversion must agree with what TryParseValue gave.
            Assert.Equal(expected, (double)capacitor.Value, 9);
        }

        /// <summary>
        /// Refused text makes TryParseValue return false with NaN in its out value, and the double
        /// conversion gives NaN too. UserValue still holds the text, so it can be corrected. The
        /// empty string is refused like the others.
        /// </summary>
        [Theory]
        [InlineData("1..2")]
        [InlineData("2*")]
        [InlineData("foo(3)")]
        [InlineData("(1")]
        [InlineData("")]
        public void MalformedTextIsRefusedAndKept(string text)
        {
            DoubleParameter parameter = text;
            Assert.False(parameter.TryParseValue(out double value));
            Assert.True(double.IsNaN(value));
            Assert.True(double.IsNaN(parameter));
            Assert.Equal(text, parameter.UserValue);
        }

        [Fact]
        public void IntegersTruncateAfterSuffixAndExpression()
        {
            // The integer is taken only after the whole text is evaluated. "2.9" gives 2, "1.5k"
            // gives 1500, and "7/2" gives 3.5, which is truncated to 3. Text that does not parse
            // converts to 0.
            IntParameter parameter = "2.9";
            Assert.Equal(2, (int)parameter);
            parameter.UserValue = "1.5k";
            Assert.Equal(1500, (int)parameter);
            parameter.UserValue = "7/2";
            Assert.Equal(3, (int)parameter);
            parameter.UserValue = "x";
            Assert.False(parameter.TryParseValue(out _));
            Assert.Equal(0, (int)parameter);
        }

        [Fact]
        public void BoolsReadNumbersAndWords()
        {
            // A bool parameter built from false writes "0" as its text. "True" and any nonzero
            // number such as "2" read as true. An unreadable word fails TryParseValue and converts
            // to false.
            Assert.True(new BoolParameter(true));
            Assert.Equal("0", new BoolParameter(false).UserValue);
            Assert.True((BoolParameter)"True");
            Assert.True((BoolParameter)"2");
            BoolParameter wrong = "maybe";
            Assert.False(wrong.TryParseValue(out _));
            Assert.False(wrong);
        }

        [Fact]
        public void ArraysAndMatricesParseEveryCell()
        {
            // Cells may be split by runs of spaces or tabs. Each cell is parsed as an expression
            // with suffixes, so "2k" gives 2000 and "3*2" gives 6.
            DoubleArrayParameter array = "[1  2k\t3*2]";
            Assert.Equal(new[] { 1, 2000.0, 6 }, (double[])array);

            // A new piecewise linear source comes with a default time-value matrix of six rows,
            // each with a time and a value. Its third row starts at 11 ms.
            var source = new PiecewiseLinearVoltageSource();
            Assert.True(source.TimeValueMatrix.TryParseValue(out double[,] matrix));
            Assert.Equal((6, 2), (matrix.GetLength(0), matrix.GetLength(1)));
            Assert.Equal(11e-3, matrix[2, 0], 12);

            DoubleMatrixParameter square = "[1 2 ; 3 4]";
            Assert.Equal(new double[,] { { 1, 2 }, { 3, 4 } }, (double[,])square);
            // A row shorter than the others makes the whole matrix fail to parse.
            square.UserValue = "[1 2; 3]";
            Assert.False(square.TryParseValue(out double[,] _));

            // Numbers are written with a decimal point in any culture.
            var culture = CultureInfo.CurrentCulture;
            // German culture would write 1.5 as "1,5", so the expected text shows the invariant
            // culture is used. CurrentCulture is restored in finally so later code on this thread
            // is not affected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("[1.5 2]", new DoubleArrayParameter(new[] { 1.5, 2 }).UserValue);
                Assert.Equal("[1.5 2; 3 4]", new DoubleMatrixParameter(new[,] { { 1.5, 2 }, { 3, 4 } }).UserValue);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void EqualityComparesTheTypedText()
        {
            // Two parameters with different text but the same value are not equal. Comparing a
            // parameter with a double uses the parsed value, so "1k" == 1000.0 holds.
            DoubleParameter a = "1k", b = "1000";
            Assert.NotEqual(a, b);
            Assert.True(a == 1000.0);
            Assert.Equal<DoubleParameter>("1k", a);
        }
    }
}
