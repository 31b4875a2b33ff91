// Stand-in for CSMath, the vector library of ACadSharp: only the members that ACadLib and this
// stand-in call. See README.md.
namespace CSMath
{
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

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
