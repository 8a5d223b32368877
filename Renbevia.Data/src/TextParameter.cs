/*
 * Text-valued parameter built on StringParameter that can be constructed empty or from a string.
 */
using System.Drawing.Design;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    public class TextParameter : StringParameter
    {
        #region Public Constructors

        public TextParameter(string value) : base(value)
        {
        }

        public TextParameter()
        {
        }

        #endregion Public Constructors

        #region Public Operators

        /// <summary>
        /// Lets a plain string be assigned where a TextParameter is expected; each conversion
        /// creates a new instance.
        /// </summary>
        public static implicit operator TextParameter(string value)
        {
            return new TextParameter (value);
        }

        #endregion Public Operators
    }
}
