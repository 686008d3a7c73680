// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A dimension; its look comes from a dimension style and the per-dimension overrides.</summary>
    public abstract class DxfDimension : DxfEntity
    {
        private DxfDimensionStyleOverrides dimensionStyleOverrides;

        protected DxfDimension(DxfDimensionStyle dimensionStyle)
        {
            dimensionStyleOverrides = new DxfDimensionStyleOverrides(dimensionStyle);
        }

        public DxfDimensionStyle DimensionStyle
        {
            get { return dimensionStyleOverrides.DimensionStyle; }
        }

        public DxfDimensionStyleOverrides DimensionStyleOverrides
        {
            get { return dimensionStyleOverrides; }
        }

        /// <summary>The lines and the text that show the dimension, in its own coordinates.</summary>
        internal abstract List<DxfEntity> CreateGeometry();

        internal override void CopyParts(CloneContext context)
        {
            dimensionStyleOverrides = dimensionStyleOverrides.CloneFor(DimensionStyle);
        }

        internal override void ResolveReferences(CloneContext context)
        {
            base.ResolveReferences(context);
            dimensionStyleOverrides = dimensionStyleOverrides.CloneFor(context.Resolve(DimensionStyle));
        }

        /// <summary>
        /// A length as a dimension shows it. Architectural and engineering values are inches and
        /// print as feet and inches (25'-0", 3'-4 1/2" to the 1/2^DecimalPlaces inch; engineering
        /// 3'-4.5000"); other formats print the number with DecimalPlaces decimals.
        /// </summary>
        public static string GetLinearMeasurementText(DxfDimensionStyleOverrides dimensionStyleOverrides, double value)
        {
            int decimals = System.Math.Max(0, System.Math.Min(8, dimensionStyleOverrides.DimensionStyle.DecimalPlaces));
            string sign = value < 0 ? "-" : string.Empty;
            double inches = System.Math.Abs(value);
            switch (dimensionStyleOverrides.LinearUnitFormat)
            {
                case LinearUnitFormat.Architectural:
                    {
                        long denominator = 1L << decimals;
                        long units = (long)System.Math.Round(inches * denominator, MidpointRounding.AwayFromZero);
                        long feet = units / (12 * denominator);
                        long rest = units % (12 * denominator);
                        long wholeInches = rest / denominator;
                        long numerator = rest % denominator;
                        string text = sign + feet + "'-" + wholeInches;
                        if (numerator != 0)
                        {
                            while (numerator % 2 == 0)
                            {
                                numerator /= 2;
                                denominator /= 2;
                            }
                            text += " " + numerator + "/" + denominator;
                        }
                        return text + "\"";
                    }
                case LinearUnitFormat.Engineering:
                    {
                        double rounded = System.Math.Round(inches, decimals);
                        double feet = System.Math.Floor(rounded / 12.0);
                        double rest = System.Math.Round(rounded - feet * 12.0, decimals);
                        return sign + feet.ToString(CultureInfo.InvariantCulture) + "'-" + rest.ToString("F" + decimals, CultureInfo.InvariantCulture) + "\"";
                    }
                default:
                    return sign + inches.ToString("F" + decimals, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A linear dimension: the distance between the two extension line points measured along
        /// Rotation, drawn on a line through DimensionLineLocation.
        /// </summary>
        public class Linear : DxfDimension
        {
            public Linear(DxfDimensionStyle dimensionStyle)
                : base(dimensionStyle)
            {
            }

            public Point3D ExtensionLine1StartPoint { get; set; }

            public Point3D ExtensionLine2StartPoint { get; set; }

            /// <summary>A point on the dimension line.</summary>
            public Point3D DimensionLineLocation { get; set; }

            /// <summary>Direction of the dimension line, radians.</summary>
            public double Rotation { get; set; }

            /// <summary>Rotation of the text in radians; 0 lays it along the dimension line.</summary>
            public double TextRotation { get; set; }

            /// <summary>The length measured (before the linear scale factor).</summary>
            public double GetMeasurement()
            {
                return System.Math.Abs(Vector3D.DotProduct(ExtensionLine2StartPoint - ExtensionLine1StartPoint, GetDirection()));
            }

            /// <summary>The measurement text, with the absolute linear scale factor applied.</summary>
            public string GetMeasurementText()
            {
                return GetLinearMeasurementText(DimensionStyleOverrides, GetMeasurement() * System.Math.Abs(DimensionStyle.LinearScaleFactor));
            }

            /// <summary>The point where the dimension line meets extension line 1 or 2.</summary>
            internal Point3D GetDimensionLinePoint(Point3D extensionLinePoint)
            {
                Vector3D direction = GetDirection();
                return DimensionLineLocation + direction * Vector3D.DotProduct(extensionLinePoint - DimensionLineLocation, direction);
            }

            /// <summary>The unit vector along Rotation.</summary>
            private Vector3D GetDirection()
            {
                return new Vector3D(System.Math.Cos(Rotation), System.Math.Sin(Rotation), 0);
            }

            internal override List<DxfEntity> CreateGeometry()
            {
                List<DxfEntity> geometry = new List<DxfEntity>();
                DxfDimensionStyle style = DimensionStyle;
                double scale = style.ScaleFactor == 0.0 ? 1.0 : style.ScaleFactor;
                double textHeight = style.GetEffectiveTextHeight();
                Point3D q1 = GetDimensionLinePoint(ExtensionLine1StartPoint);
                Point3D q2 = GetDimensionLinePoint(ExtensionLine2StartPoint);
                AddExtensionLine(geometry, ExtensionLine1StartPoint, q1, style.ExtensionLineOffset * scale, style.ExtensionLineExtension * scale);
                AddExtensionLine(geometry, ExtensionLine2StartPoint, q2, style.ExtensionLineOffset * scale, style.ExtensionLineExtension * scale);
                geometry.Add(new DxfLine(q1, q2));

                Vector3D along = q2 - q1;
                double length = along.GetLength();
                Vector3D direction = length > 1e-12 ? along / length : GetDirection();
                double arrowSize = System.Math.Min(style.ArrowSize * scale, 0.5 * length);
                AddArrow(geometry, q1, direction, arrowSize);
                AddArrow(geometry, q2, -direction, arrowSize);

                // The text reads from left to right (or upwards) above the middle of the line.
                Vector3D textDirection = direction.X < -1e-9 || (System.Math.Abs(direction.X) <= 1e-9 && direction.Y < 0) ? -direction : direction;
                Vector3D up = new Vector3D(-textDirection.Y, textDirection.X, 0);
                Point3D textPoint = q1 + along * 0.5 + up * (style.TextGap * scale);
                DxfText text = new DxfText(GetMeasurementText(), textPoint, textHeight);
                text.AlignmentPoint2 = textPoint;
                text.HorizontalAlignment = TextHorizontalAlignment.Center;
                text.VerticalAlignment = TextVerticalAlignment.Bottom;
                text.Rotation = System.Math.Atan2(textDirection.Y, textDirection.X);
                if (TextRotation != 0.0)
                {
                    // Turned text starts just off the line and runs away from it.
                    text.HorizontalAlignment = TextHorizontalAlignment.Left;
                    text.VerticalAlignment = TextVerticalAlignment.Middle;
                    text.Rotation = TextRotation;
                }
                geometry.Add(text);

                foreach (DxfEntity entity in geometry)
                {
                    entity.Color = Color;
                    entity.Layer = Layer;
                }
                return geometry;
            }

            private static void AddExtensionLine(List<DxfEntity> geometry, Point3D from, Point3D to, double offset, double extension)
            {
                Vector3D delta = to - from;
                double length = delta.GetLength();
                if (length > 1e-12)
                {
                    Vector3D unit = delta / length;
                    geometry.Add(new DxfLine(from + unit * System.Math.Min(offset, length), to + unit * extension));
                }
            }

            private static void AddArrow(List<DxfEntity> geometry, Point3D tip, Vector3D direction, double size)
            {
                if (size <= 0)
                {
                    return;
                }
                Vector3D side = new Vector3D(-direction.Y, direction.X, 0) * (size / 6.0);
                Point3D back = tip + direction * size;
                geometry.Add(new DxfLine(tip, back + side));
                geometry.Add(new DxfLine(back + side, back - side));
                geometry.Add(new DxfLine(back - side, tip));
            }
        }
    }
}
