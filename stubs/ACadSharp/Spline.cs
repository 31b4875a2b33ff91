// Stand-in for ACadSharp's spline entity: only the members that ACadLib and this stand-in call.
// See README.md.
using System;
using System.Collections.Generic;
using CSMath;

namespace ACadSharp.Entities
{
    public class Spline : Entity
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.SPLINE; }
        }

        public int Degree { get; set; } = 3;
        public List<double> Knots { get; } = new List<double>();
        public List<XYZ> ControlPoints { get; } = new List<XYZ>();
        public List<XYZ> FitPoints { get; } = new List<XYZ>();
        public bool IsClosed { get; set; }

        public List<XYZ> PolygonalVertexes(int precision)
        {
            throw new NotImplementedException();
        }

        public void UpdateFromFitPoints(uint iterationLimit)
        {
            throw new NotImplementedException();
        }
    }
}
