// Stand-in for ACadSharp's spline entity: only the members that ACadLib and this stand-in call,
// with real B-spline sampling and refitting. See README.md.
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

        // The curve sampled into `precision` segments: precision + 1 points evenly spaced in
        // parameter over the knot domain, from the curve's start to its end.
        public List<XYZ> PolygonalVertexes(int precision)
        {
            double start = Knots[Degree];
            double end = Knots[ControlPoints.Count];
            List<XYZ> points = new List<XYZ>();
            for (int i = 0; i <= precision; i++)
                points.Add(Evaluate(start + (end - start) * i / Math.Max(precision, 1)));
            return points;
        }

        // De Boor's algorithm on the knot span that holds t, the last one for the domain's end.
        private XYZ Evaluate(double t)
        {
            int p = Degree;
            int k = ControlPoints.Count - 1;
            while (k > p && Knots[k] > t)
                k--;
            XYZ[] d = new XYZ[p + 1];
            for (int j = 0; j <= p; j++)
                d[j] = ControlPoints[j + k - p];
            for (int r = 1; r <= p; r++)
            {
                for (int j = p; j >= r; j--)
                {
                    double alpha = (t - Knots[j + k - p]) / (Knots[j + 1 + k - r] - Knots[j + k - p]);
                    d[j] = d[j - 1] * (1 - alpha) + d[j] * alpha;
                }
            }
            return d[p];
        }

        // Replaces the curve with a cubic through the fit points, in order and ends included: the
        // natural cubic spline in chord-length parameter. Its tangents at the fit points solve a
        // diagonally dominant tridiagonal system by at most `iterationLimit` Gauss-Seidel sweeps;
        // each span is then stored as a Bezier piece, between knots of multiplicity 3.
        public void UpdateFromFitPoints(uint iterationLimit)
        {
            List<XYZ> q = new List<XYZ>();
            foreach (XYZ point in FitPoints)
            {
                if (q.Count == 0 || (point - q[q.Count - 1]).GetLength() > 0)
                    q.Add(point);
            }
            int n = q.Count - 1;
            if (n < 1)
                throw new InvalidOperationException("a spline needs two distinct fit points");

            double[] h = new double[n];
            for (int i = 0; i < n; i++)
                h[i] = (q[i + 1] - q[i]).GetLength();

            // Row i: lower[i] * D[i-1] + diagonal[i] * D[i] + upper[i] * D[i+1] = rhs[i]; the end rows
            // make the second derivative zero.
            double[] lower = new double[n + 1], diagonal = new double[n + 1], upper = new double[n + 1];
            XYZ[] rhs = new XYZ[n + 1];
            diagonal[0] = 2;
            upper[0] = 1;
            rhs[0] = (q[1] - q[0]) * (3 / h[0]);
            for (int i = 1; i < n; i++)
            {
                lower[i] = h[i];
                diagonal[i] = 2 * (h[i - 1] + h[i]);
                upper[i] = h[i - 1];
                rhs[i] = (q[i] - q[i - 1]) * (3 * h[i] / h[i - 1]) + (q[i + 1] - q[i]) * (3 * h[i - 1] / h[i]);
            }
            lower[n] = 1;
            diagonal[n] = 2;
            rhs[n] = (q[n] - q[n - 1]) * (3 / h[n - 1]);

            XYZ[] tangent = new XYZ[n + 1];
            for (uint sweep = 0; sweep < iterationLimit; sweep++)
            {
                double change = 0;
                for (int i = 0; i <= n; i++)
                {
                    XYZ sum = rhs[i];
                    if (i > 0)
                        sum = sum - tangent[i - 1] * lower[i];
                    if (i < n)
                        sum = sum - tangent[i + 1] * upper[i];
                    XYZ next = sum * (1 / diagonal[i]);
                    change = Math.Max(change, (next - tangent[i]).GetLength());
                    tangent[i] = next;
                }
                if (change < 1e-12)
                    break;
            }

            Degree = 3;
            Knots.Clear();
            ControlPoints.Clear();
            ControlPoints.Add(q[0]);
            Knots.Add(0);
            double t = 0;
            for (int i = 0; i <= n; i++)
            {
                if (i > 0)
                {
                    ControlPoints.Add(q[i - 1] + tangent[i - 1] * (h[i - 1] / 3));
                    ControlPoints.Add(q[i] - tangent[i] * (h[i - 1] / 3));
                    ControlPoints.Add(q[i]);
                    t += h[i - 1];
                }
                Knots.AddRange(new[] { t, t, t });
            }
            Knots.Add(t);
        }
    }
}
