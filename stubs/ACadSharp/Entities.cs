// Stand-in for ACadSharp's entities: only the members that ACadLib and this stand-in call.
// See README.md.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ACadSharp.Tables;
using CSMath;

namespace ACadSharp.Entities
{
    /// <summary>
    /// Each entity reports a fixed object type, names a layer and starts with colour ByLayer. The
    /// three polylines keep ordered vertices and a closed flag, and 2D and 3D vertices carry DWG
    /// flags. Arc extends Circle with start and end angles, and text points at its style by
    /// reference.
    /// </summary>
    public abstract class Entity
    {
        public abstract ObjectType ObjectType { get; }
        public Layer Layer { get; set; }
        public Color Color { get; set; } = Color.ByLayer;
    }

    public class LwPolyline : Entity
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.LWPOLYLINE; }
        }

        public List<Vertex> Vertices { get; } = new List<Vertex>();
        public bool IsClosed { get; set; }

        public class Vertex
        {
            public XY Location { get; set; }

            public Vertex(XY location)
            {
                Location = location;
            }
        }
    }

    public class Polyline2D : Entity
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.POLYLINE_2D; }
        }

        public SeqendCollection<Vertex2D> Vertices { get; } = new SeqendCollection<Vertex2D>();
        public bool IsClosed { get; set; }
    }

    public class Polyline3D : Entity
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.POLYLINE_3D; }
        }

        public SeqendCollection<Vertex3D> Vertices { get; } = new SeqendCollection<Vertex3D>();
        public bool IsClosed { get; set; }
    }

    // The vertices of a polyline, in order.
    public class SeqendCollection<T> : Collection<T>
    {
    }

    public class Vertex2D
    {
        public XY Location { get; set; }
        public VertexFlags Flags { get; set; }

        public Vertex2D(XY location)
        {
            Location = location;
        }
    }

    public class Vertex3D
    {
        public XYZ Location { get; set; }
        public VertexFlags Flags { get; set; }
    }

    // The DWG vertex flags that ACadLib tests for.
    [Flags]
    public enum VertexFlags
    {
        Default = 0,
        SplineVertexFromSplineFitting = 8,
        PolylineVertex3D = 32
    }

    public class Line : Entity
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.LINE; }
        }

        public XYZ StartPoint { get; set; }
        public XYZ EndPoint { get; set; }
    }

    public class Circle : Entity
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.CIRCLE; }
        }

        public XYZ Center { get; set; }
        public double Radius { get; set; }
    }

    public class Arc : Circle
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.ARC; }
        }

        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
    }

    public class TextEntity : Entity
    {
        public override ObjectType ObjectType
        {
            get { return ObjectType.TEXT; }
        }

        public TextStyle Style { get; set; }
        public XYZ InsertPoint { get; set; }
        public XYZ AlignmentPoint { get; set; }
        public double Height { get; set; }
        public string Value { get; set; } = "";
        public TextHorizontalAlignment HorizontalAlignment { get; set; }
        public TextVerticalAlignmentType VerticalAlignment { get; set; }
    }

    public enum TextHorizontalAlignment
    {
        Center = 1
    }

    public enum TextVerticalAlignmentType
    {
        Bottom = 1
    }
}
