// Stand-in for ACadSharp's DWG reader and writer. Real DWG reading and writing would outgrow all
// their callers, so these classes store a document in a plain text format of this stand-in's own,
// one record a line, fields split by white space, numbers in the invariant culture:
//
//   ACADSHARP-STANDIN 1                                    first line of every file
//   HEADER version units anglebase direction               e.g. HEADER AC1018 Millimeters 0 CounterClockWise
//   LAYER name colour
//   STYLE name height lastheight fontfile
//   LWPOLYLINE layer colour closed                         closed is 1 or 0; VERTEX x y lines follow
//   POLYLINE2D layer colour closed                         VERTEX x y flags lines follow
//   POLYLINE3D layer colour closed                         VERTEX x y z flags lines follow
//   LINE layer colour x1 y1 z1 x2 y2 z2
//   CIRCLE layer colour x y z radius
//   ARC layer colour x y z radius startangle endangle
//   SPLINE layer colour degree closed                      KNOTS k..., CONTROL x y z and FIT x y z lines follow
//   TEXT layer colour style height halign valign x y z alignx aligny alignz value
//
// Layers and styles are named by records above the entities that use them. A file in any other
// form, such as a real DWG file, makes DwgReader.Read throw. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ACadSharp.Entities;
using ACadSharp.Tables;
using ACadSharp.Types.Units;
using CSMath;

namespace ACadSharp.IO
{
    public delegate void NotificationEventHandler(object sender, string message);

    public class DwgWriter
    {
        internal const string Signature = "ACADSHARP-STANDIN 1";

        private readonly string filename;
        private readonly CadDocument document;
        private readonly StringBuilder text = new StringBuilder();

        public DwgWriter(string filename, CadDocument document)
        {
            this.filename = filename;
            this.document = document;
        }

        // Writes the whole document at once, so a failure leaves no part of a file behind.
        public void Write()
        {
            CadHeader header = document.Header;
            text.Clear();
            text.AppendLine(Signature);
            Record("HEADER", header.Version, header.InsUnits, header.AngleBase, header.AngularDirection);
            foreach (Layer layer in document.Layers)
                Record("LAYER", layer.Name, layer.Color.Index);
            foreach (TextStyle style in document.TextStyles)
                Record("STYLE", style.Name, style.Height, style.LastHeight, style.Filename);
            foreach (Entity entity in document.Entities)
                WriteEntity(entity);
            File.WriteAllText(filename, text.ToString());
        }

        private void WriteEntity(Entity entity)
        {
            switch (entity)
            {
                case LwPolyline lwpolyline:
                    EntityRecord(entity, "LWPOLYLINE", lwpolyline.IsClosed);
                    foreach (LwPolyline.Vertex vertex in lwpolyline.Vertices)
                        Record("VERTEX", vertex.Location.X, vertex.Location.Y);
                    break;
                case Polyline2D polyline2d:
                    EntityRecord(entity, "POLYLINE2D", polyline2d.IsClosed);
                    foreach (Vertex2D vertex in polyline2d.Vertices)
                        Record("VERTEX", vertex.Location.X, vertex.Location.Y, (int)vertex.Flags);
                    break;
                case Polyline3D polyline3d:
                    EntityRecord(entity, "POLYLINE3D", polyline3d.IsClosed);
                    foreach (Vertex3D vertex in polyline3d.Vertices)
                        Record("VERTEX", vertex.Location.X, vertex.Location.Y, vertex.Location.Z, (int)vertex.Flags);
                    break;
                case Line line:
                    EntityRecord(entity, "LINE", line.StartPoint.X, line.StartPoint.Y, line.StartPoint.Z,
                                 line.EndPoint.X, line.EndPoint.Y, line.EndPoint.Z);
                    break;
                case Arc arc:
                    EntityRecord(entity, "ARC", arc.Center.X, arc.Center.Y, arc.Center.Z, arc.Radius,
                                 arc.StartAngle, arc.EndAngle);
                    break;
                case Circle circle:
                    EntityRecord(entity, "CIRCLE", circle.Center.X, circle.Center.Y, circle.Center.Z, circle.Radius);
                    break;
                case Spline spline:
                    EntityRecord(entity, "SPLINE", spline.Degree, spline.IsClosed);
                    Record(new object[] { "KNOTS" }.Concat(spline.Knots.Cast<object>()).ToArray());
                    foreach (XYZ point in spline.ControlPoints)
                        Record("CONTROL", point.X, point.Y, point.Z);
                    foreach (XYZ point in spline.FitPoints)
                        Record("FIT", point.X, point.Y, point.Z);
                    break;
                case TextEntity textEntity:
                    EntityRecord(entity, "TEXT", textEntity.Style.Name, textEntity.Height,
                                 textEntity.HorizontalAlignment, textEntity.VerticalAlignment,
                                 textEntity.InsertPoint.X, textEntity.InsertPoint.Y, textEntity.InsertPoint.Z,
                                 textEntity.AlignmentPoint.X, textEntity.AlignmentPoint.Y, textEntity.AlignmentPoint.Z,
                                 textEntity.Value);
                    break;
                default:
                    throw new NotSupportedException(entity.ObjectType.ToString());
            }
        }

        private void EntityRecord(Entity entity, string kind, params object[] fields)
        {
            Record(new object[] { kind, entity.Layer.Name, entity.Color.Index }.Concat(fields).ToArray());
        }

        private void Record(params object[] fields)
        {
            text.AppendLine(string.Join(" ", fields.Select(Format)));
        }

        private static string Format(object field)
        {
            if (field is double number)
                return number.ToString("R", CultureInfo.InvariantCulture);
            if (field is bool flag)
                return flag ? "1" : "0";
            return Convert.ToString(field, CultureInfo.InvariantCulture);
        }
    }

    public static class DwgReader
    {
        // The notification handler is never called: reading a stand-in file either succeeds or throws.
        public static CadDocument Read(string filename, NotificationEventHandler notification)
        {
            string[] lines = File.ReadAllLines(filename);
            if (lines.Length == 0 || lines[0].Trim() != DwgWriter.Signature)
                throw new InvalidDataException(filename + " is not a stand-in DWG file");

            CadDocument doc = new CadDocument();
            Entity last = null;
            for (int i = 1; i < lines.Length; i++)
            {
                string[] f = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0)
                    continue;
                Entity entity = null;
                switch (f[0])
                {
                    case "HEADER":
                        doc.Header.Version = Parse<ACadVersion>(f[1]);
                        doc.Header.InsUnits = Parse<UnitsType>(f[2]);
                        doc.Header.AngleBase = Number(f[3]);
                        doc.Header.AngularDirection = Parse<AngularDirection>(f[4]);
                        break;
                    case "LAYER":
                        doc.Layers.Add(new Layer(f[1]) { Color = Colour(f[2]) });
                        break;
                    case "STYLE":
                        doc.TextStyles.Add(new TextStyle(f[1])
                        {
                            Height = Number(f[2]),
                            LastHeight = Number(f[3]),
                            Filename = Rest(lines[i], 4)
                        });
                        break;
                    case "LWPOLYLINE":
                        entity = new LwPolyline { IsClosed = Flag(f[3]) };
                        break;
                    case "POLYLINE2D":
                        entity = new Polyline2D { IsClosed = Flag(f[3]) };
                        break;
                    case "POLYLINE3D":
                        entity = new Polyline3D { IsClosed = Flag(f[3]) };
                        break;
                    case "VERTEX":
                        if (last is LwPolyline lwpolyline)
                            lwpolyline.Vertices.Add(new LwPolyline.Vertex(new XY(Number(f[1]), Number(f[2]))));
                        else if (last is Polyline2D polyline2d)
                            polyline2d.Vertices.Add(new Vertex2D(new XY(Number(f[1]), Number(f[2]))) { Flags = Parse<VertexFlags>(f[3]) });
                        else
                            ((Polyline3D)last).Vertices.Add(new Vertex3D { Location = Point(f, 1), Flags = Parse<VertexFlags>(f[4]) });
                        break;
                    case "LINE":
                        entity = new Line { StartPoint = Point(f, 3), EndPoint = Point(f, 6) };
                        break;
                    case "CIRCLE":
                        entity = new Circle { Center = Point(f, 3), Radius = Number(f[6]) };
                        break;
                    case "ARC":
                        entity = new Arc { Center = Point(f, 3), Radius = Number(f[6]), StartAngle = Number(f[7]), EndAngle = Number(f[8]) };
                        break;
                    case "SPLINE":
                        entity = new Spline { Degree = int.Parse(f[3], CultureInfo.InvariantCulture), IsClosed = Flag(f[4]) };
                        break;
                    case "KNOTS":
                        ((Spline)last).Knots.AddRange(f.Skip(1).Select(Number));
                        break;
                    case "CONTROL":
                        ((Spline)last).ControlPoints.Add(Point(f, 1));
                        break;
                    case "FIT":
                        ((Spline)last).FitPoints.Add(Point(f, 1));
                        break;
                    case "TEXT":
                        entity = new TextEntity
                        {
                            Style = doc.TextStyles[f[3]],
                            Height = Number(f[4]),
                            HorizontalAlignment = Parse<TextHorizontalAlignment>(f[5]),
                            VerticalAlignment = Parse<TextVerticalAlignmentType>(f[6]),
                            InsertPoint = Point(f, 7),
                            AlignmentPoint = Point(f, 10),
                            Value = Rest(lines[i], 13)
                        };
                        break;
                    default:
                        throw new InvalidDataException("unknown record " + f[0] + " on line " + (i + 1));
                }
                if (entity != null)
                {
                    entity.Layer = doc.Layers[f[1]];
                    entity.Color = Colour(f[2]);
                    doc.Entities.Add(entity);
                    last = entity;
                }
            }
            return doc;
        }

        private static double Number(string field)
        {
            return double.Parse(field, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static Color Colour(string field)
        {
            return new Color(short.Parse(field, CultureInfo.InvariantCulture));
        }

        private static bool Flag(string field)
        {
            return int.Parse(field, CultureInfo.InvariantCulture) != 0;
        }

        private static XYZ Point(string[] fields, int first)
        {
            return new XYZ(Number(fields[first]), Number(fields[first + 1]), Number(fields[first + 2]));
        }

        private static T Parse<T>(string field)
        {
            return (T)Enum.Parse(typeof(T), field);
        }

        // The text of a line after its first `skip` fields, or "" when there is none.
        private static string Rest(string line, int skip)
        {
            Match match = Regex.Match(line, @"^\s*(?:\S+\s+){" + skip + @"}(.*)$");
            return match.Success ? match.Groups[1].Value : "";
        }
    }
}
