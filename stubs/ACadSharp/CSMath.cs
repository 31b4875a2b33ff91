// Stand-in for CSMath, the vector library of ACadSharp: only the members that ACadLib and this
// stand-in call. See README.md.
using System;

namespace CSMath
{
    /// <summary>
    /// Plain 2D and 3D point structs; XYZ adds componentwise sum and difference, scaling by a
    /// number, and Euclidean length.
    /// </summary>
    public struct XY
    {
        public double X { get; set; }
        public double Y { get; set; }

        public XY(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ AxisX = new XYZ(1, 0, 0);
        public static readonly XYZ AxisY = new XYZ(0, 1, 0);

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XYZ operator +(XYZ a, XYZ b)
        {
            return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static XYZ operator -(XYZ a, XYZ b)
        {
            return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static XYZ operator *(XYZ a, double factor)
        {
            return new XYZ(a.X * factor, a.Y * factor, a.Z * factor);
        }

        public double GetLength()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }
    }
}
