/*
 * Provides a placeholder device drawn as a red-bordered square crossed by two diagonals, with no
 * pins or scopes and an undefined model type. Its two editable properties, border width and border
 * color, write straight through into the three shapes built in the constructor, so those shapes
 * must exist before either property is set.
 */
using System.Windows;
using System.Drawing;
using Renbevia.Drawing;
using System.ComponentModel;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Utility
{
    /// <summary>
    /// This device is only used as a substitute for missing devices when parsing schematics, similarly
    /// to how a missing character is replaced by a "?" question mark.
    /// </summary>
    public class MissingDevice : Device
    {
        /// <summary>
        /// The name is fixed; assignments are ignored.
        /// </summary>
        public override string LibraryItemName { get => "Missing Device"; set { } }

        [DisplayName("Border Size"), NotMapped, PropertyOrder(1)]
        public DoubleParameter BorderWidth
        {
            get => borderWidth;
            // Widths outside 1 to 100 are replaced by 10, and the drawn stroke is a tenth of the
            // stored value: 150 becomes 10 and a 1.0 stroke, while 5 gives 0.5. Shapes 0, 1 and 2
            // must be a rectangle and two lines.
            set
            {
                value.AllowExpression = false;
                double val = value;
                if (val < 1 || val > 100) val = 10;
                SetProperty(ref borderWidth, (DoubleParameter)val);
                // Reapplied to the stored parameter, because what is stored is converted from val
                // rather than being the incoming object.
                borderWidth.AllowExpression = false;
                ((Shapes[0] as RectangleShape)!).StrokeWidth = (float)val * 0.1f;
                ((Shapes[1] as LineShape)!).Width = (float)val * 0.1f;
                ((Shapes[2] as LineShape)!).Width = (float)val * 0.1f;
            }
        }
        private DoubleParameter borderWidth;

        [DisplayName("Border Color"), NotMapped, PropertyOrder(2)]
        public ColorParameter BorderColor
        {
            get => borderColor;
            set
            {
                SetProperty(ref borderColor, value);
                // Only the rectangle stroke follows later changes made inside the color parameter;
                // the two diagonals update only when the property itself is assigned.
                borderColor.PropertyChanged += (sender, e) =>
                {
                    ((Shapes[0] as RectangleShape)!).StrokeColor = borderColor.Color;
                };
                ((Shapes[0] as RectangleShape)!).StrokeColor = borderColor.Color;
                ((Shapes[1] as LineShape)!).Color = borderColor.Color;
                ((Shapes[2] as LineShape)!).Color = borderColor.Color;
            }
        }
        private ColorParameter borderColor;

        #region Not Mapped Properties
        public override System.Collections.Generic.IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override string Prefix { get; set; } = "MisD";
        public override List<Scope> Scopes { get; set; } = new List<Scope>();
        #endregion

        #region Special Overrides
        public override ModelType ModelType => ModelType.UndefinedType;

        #endregion
        public MissingDevice()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 2;
            Shapes = new List<IDeviceShape>()
                {
                    new DeviceRectangleShape(new PointF(0.1f, 0.1f), new PointF(0.9f, 0.9f), this),
                    new DeviceSegmentShape(new PointF(0f, 0f), new PointF(1f, 1f), this),
                    new DeviceSegmentShape(new PointF(0f, 1f), new PointF(1f, 0f), this),
                };
            // Set after Shapes is built, since both property setters write into the shapes.
            BorderWidth = (DoubleParameter)1;
            BorderColor = (ColorParameter)System.Drawing.Color.Red;
            Deprecated = true;
        }

        private void OnBorderColorChanged(object? sender, PropertyChangedEventArgs e)
        {
            ((Shapes[0] as RectangleShape)!).StrokeColor = borderColor.Color;
        }
    }


}
