/*
 * Converts between DWG drawings and an XML description of their 2D geometry carried as text on the
 * Windows clipboard. read loads a DWG file, GenerateXml turns its entities into polyline, line,
 * circle and arc elements holding X and Y only, and the XML goes onto the clipboard. write takes
 * clipboard text, ParseXml rebuilds entities into the model space of a fresh document on one layer
 * and text style, and the result is saved as DWG. Splines are sampled into points and thinned by
 * DouglasPeucker, which measures with PointLineDistance. Clipboard calls are made on an STA
 * thread, and one is started when the caller is not on one.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ACadSharp;
using CSMath;  
using ACadSharp.Entities;
using ACadSharp.Tables;
using System.Threading;
using System.Windows.Forms;

namespace ACadLib
{
    /// <summary>
    /// Has no fields, so calls share nothing but the clipboard; both public methods report every
    /// failure as false rather than throwing.
    /// </summary>
    public class ClassCad
    {
        /// <summary>
        /// filename is a null-terminated UTF-16 string turned into a .NET string by new
        /// string(char*). Returns true only after the DWG was read, converted to XML and placed on
        /// the clipboard; an exception while reading or converting, or a clipboard failure on
        /// either thread path, gives false.
        /// </summary>
        public unsafe bool read(char* filename)
        {
            string txt = null;
            try
            {
                CadDocument doc = ACadSharp.IO.DwgReader.Read(new string(filename), null);
                txt = GenerateXml(doc);
            }
            catch (Exception)
            {
                return false; 
            }
            if (txt == null)
                return false;

            // 执行线程 STA
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                try { Clipboard.SetText(txt); } // 直接执行
                catch (Exception) { return false; } // as when another program holds the clipboard
            }
            else
            {
                // 创建 STA 线程执行剪贴板操作
                // An exception there is handed back here, as one left on that thread ends the process.
                Exception error = null;
                // Thread.Start(txt) hands the text to the lambda as its parameter. error is set on
                // the new thread and checked here only after Join, so the thread has finished
                // writing it before it is read.
                Thread staThread = new Thread(text => { try { SetClipboardText(text); } catch (Exception e) { error = e; } });
                staThread.SetApartmentState(ApartmentState.STA);
                staThread.Start(txt);
                staThread.Join(); // 等待完成
                if (error != null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true once the clipboard text was parsed into a new document and written to
        /// filename. It returns false when the clipboard holds no text, ParseXml rejects the text,
        /// or any step throws.
        /// </summary>
        public unsafe bool write(char* filename)
        {
            // The clipboard is reached from an STA thread only, so write runs on one, as read sets
            // the clipboard on one.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                bool written = false;
                // The nested call runs on an STA thread, so its own apartment check passes and the
                // recursion stops after one level. The filename pointer stays usable because this
                // call blocks in Join until the nested call ends.
                Thread staThread = new Thread(() => written = write(filename));
                staThread.SetApartmentState(ApartmentState.STA);
                staThread.Start();
                staThread.Join();
                return written;
            }
            try
            {
                if (Clipboard.ContainsText())
                {
                  // 准备一个空的新画
                  CadDocument doc = new CadDocument();
                  // CreateDefaults fills the tables and blocks a new document needs, including the
                  // *Model_Space block record that ParseXml looks up by name.
                  doc.CreateDefaults();
                    

                  doc.Header.Version = ACadVersion.AC1018; // 使用 AutoCAD 2004 版本。
                  doc.Header.InsUnits = ACadSharp.Types.Units.UnitsType.Millimeters; // 用毫米创建
                  doc.Header.AngleBase = 0; // 角度值
                  doc.Header.AngularDirection = ACadSharp.Types.Units.AngularDirection.CounterClockWise; // 方向：逆时针

                  doc.Header.WorldView = true;  // 模型空间带世界坐标系
                  doc.Header.ShowModelSpace = true; // 默认显示
                  doc.Header.ModelSpaceInsertionBase = XYZ.Zero;
                  doc.Header.ModelSpaceOrigin = XYZ.Zero;
                  doc.Header.ModelSpaceXAxis = XYZ.AxisX;
                  doc.Header.ModelSpaceYAxis = XYZ.AxisY;

                  // The header is set before parsing, and DwgWriter runs only after ParseXml
                  // returns true, so rejected text never reaches the file.
                  string textxml = Clipboard.GetText();
                  if (!ParseXml(textxml, doc))
                    return false;
                  if (doc != null)
                  {
                    var writer = new ACadSharp.IO.DwgWriter(new string(filename), doc);
                    writer.Write();
                  }
                    
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Entry point for read's STA thread. Thread.Start passes the text as object, so it is cast
        /// back here; any exception propagates to read's lambda, which records it.
        /// </summary>
        private static void SetClipboardText(object textObj)
        {
            Clipboard.SetText((string)textObj);
        }


        /// <summary>
        /// Builds an indented XML string with a root entities element at version 1.0 and one child
        /// per supported entity, in the order the collection yields them; other entity types are
        /// skipped. Coordinates keep X and Y only, with six decimals, and radii and angles get
        /// three. A drawing with no supported entities gives an empty root, which ParseXml later
        /// rejects.
        /// </summary>
        private string GenerateXml(CadDocument caddoc)
        {
          List<Entity> colecoes = new List<Entity>(caddoc.Entities);

          XmlDocument xmldoc = new XmlDocument();

            XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);

            xmldoc.AppendChild(xmldecl);

            XmlElement root = xmldoc.CreateElement("entities");
            root.SetAttribute("version", "1.0");
            xmldoc.AppendChild(root);

            foreach (Entity cad in colecoes)
            {
              // Vertex locations are written in order; bulge values are not part of the output.
              // For a closed polyline the first vertex is appended again, so the closing segment
              // is explicit, because ParseXml builds open polylines.
              if (cad.ObjectType == ObjectType.LWPOLYLINE)
              {
                LwPolyline lwpoly = (LwPolyline)(cad);
                List<LwPolyline.Vertex> vertex = lwpoly.Vertices;
                XmlElement xmpolylinelw = xmldoc.CreateElement("polyline");
                root.AppendChild(xmpolylinelw);
                // This check also keeps vertex[0] from being read on an empty polyline.
                if (vertex.Count > 0)
                {
                  foreach (LwPolyline.Vertex vlw1 in vertex)
                  {

                    XmlElement xmlpoinlw1 = xmldoc.CreateElement("Point");
                    xmlpoinlw1.SetAttribute("x", vlw1.Location.X.ToString("0.000000"));
                    xmlpoinlw1.SetAttribute("y", vlw1.Location.Y.ToString("0.000000"));
                    xmpolylinelw.AppendChild(xmlpoinlw1);

                  }
                  if (lwpoly.IsClosed)
                  {
                    XmlElement xmlpoinlw = xmldoc.CreateElement("Point");
                    LwPolyline.Vertex vlw = vertex[0];
                    xmlpoinlw.SetAttribute("x", vlw.Location.X.ToString("0.000000"));
                    xmlpoinlw.SetAttribute("y", vlw.Location.Y.ToString("0.000000"));
                    xmpolylinelw.AppendChild(xmlpoinlw);
                  }
                }

              }
              // This test and the LWPOLYLINE one above are separate if statements outside the
              // else-if chain. An entity has a single ObjectType, so at most one branch runs for
              // it.
              if (cad.ObjectType == ObjectType.POLYLINE_2D)
              {
                Polyline2D pl2d = (Polyline2D)(cad);
                SeqendCollection<Vertex2D> vertex = pl2d.Vertices;
                XmlElement xmpolyline2d = xmldoc.CreateElement("polyline");
                root.AppendChild(xmpolyline2d);
                foreach (Vertex2D vertex2d in vertex)
                {
                  // A vertex is written only when Flags equals exactly one of these three values.
                  // A vertex with any other value or combination of flags is left out.
                  if ((vertex2d.Flags == VertexFlags.Default) ||
                      (vertex2d.Flags == VertexFlags.PolylineVertex3D) ||
                      (vertex2d.Flags == VertexFlags.SplineVertexFromSplineFitting))
                  {
                    XmlElement xmlpoinpl2d = xmldoc.CreateElement("Point");
                    xmlpoinpl2d.SetAttribute("x", vertex2d.Location.X.ToString("0.000000"));
                    xmlpoinpl2d.SetAttribute("y", vertex2d.Location.Y.ToString("0.000000"));
                    xmpolyline2d.AppendChild(xmlpoinpl2d);

                  }                        
                }
                // The first vertex is repeated only if it passes the same flag test, so a skipped
                // first vertex is also not used to close the shape.
                if (pl2d.IsClosed)
                {
                  if (vertex.Count > 0)
                  {
                    Vertex2D vertex2d = vertex[0];
                    if ((vertex2d.Flags == VertexFlags.Default) ||
                        (vertex2d.Flags == VertexFlags.PolylineVertex3D) ||
                        (vertex2d.Flags == VertexFlags.SplineVertexFromSplineFitting))
                    {
                      XmlElement xmlpoinpl2d = xmldoc.CreateElement("Point");
                      xmlpoinpl2d.SetAttribute("x", vertex2d.Location.X.ToString("0.000000"));
                      xmlpoinpl2d.SetAttribute("y", vertex2d.Location.Y.ToString("0.000000"));
                      xmpolyline2d.AppendChild(xmlpoinpl2d);
                    }
                  }
                }
              }
              // Handled the same way as the 2D case, with the same flag test and the same repeat
              // of the first vertex when closed. Z values are dropped.
              if (cad.ObjectType == ObjectType.POLYLINE_3D)
              {
                Polyline3D polyline3d = (Polyline3D)(cad);
                SeqendCollection<Vertex3D> vertex = polyline3d.Vertices;
                XmlElement xmpolyline3d = xmldoc.CreateElement("polyline");
                root.AppendChild(xmpolyline3d);
                foreach (Vertex3D vertex3d in vertex)
                {
                  if ((vertex3d.Flags == VertexFlags.Default) ||
                      (vertex3d.Flags == VertexFlags.PolylineVertex3D) ||
                      (vertex3d.Flags == VertexFlags.SplineVertexFromSplineFitting))
                  {
                    XmlElement xmlpoinpl3d = xmldoc.CreateElement("Point");
                    xmlpoinpl3d.SetAttribute("x", vertex3d.Location.X.ToString("0.000000"));
                    xmlpoinpl3d.SetAttribute("y", vertex3d.Location.Y.ToString("0.000000"));
                    xmpolyline3d.AppendChild(xmlpoinpl3d);

                  }
                }
                if (polyline3d.IsClosed)
                {
                  if (vertex.Count > 0)
                  {
                    Vertex3D vertex3d = vertex[0];
                    if ((vertex3d.Flags == VertexFlags.Default) ||
                        (vertex3d.Flags == VertexFlags.PolylineVertex3D) ||
                        (vertex3d.Flags == VertexFlags.SplineVertexFromSplineFitting))
                    {
                      XmlElement xmlpoinpl3d = xmldoc.CreateElement("Point");
                      xmlpoinpl3d.SetAttribute("x", vertex3d.Location.X.ToString("0.000000"));
                      xmlpoinpl3d.SetAttribute("y", vertex3d.Location.Y.ToString("0.000000"));
                      xmpolyline3d.AppendChild(xmlpoinpl3d);
                    }
                  }
                }
              }
              else if (cad.ObjectType == ObjectType.LINE)
              {
                // The element holds the start point and then the end point. ParseXml imports it as
                // a two-vertex polyline, not as a line.
                Line line = (Line)(cad);
                XmlElement xmLine = xmldoc.CreateElement("line");
                root.AppendChild(xmLine);
                XmlElement xmlpoin1 = xmldoc.CreateElement("Point");
                xmlpoin1.SetAttribute("x", line.StartPoint.X.ToString("0.000000"));
                xmlpoin1.SetAttribute("y", line.StartPoint.Y.ToString("0.000000"));
                xmLine.AppendChild(xmlpoin1);
                XmlElement xmlpoin2 = xmldoc.CreateElement("Point");
                xmlpoin2.SetAttribute("x", line.EndPoint.X.ToString("0.000000"));
                xmlpoin2.SetAttribute("y", line.EndPoint.Y.ToString("0.000000"));
                xmLine.AppendChild(xmlpoin2);
              }
              else if (cad.ObjectType == ObjectType.SPLINE)
              {
                // The spline becomes a polyline element of sampled points. The 30-segment sampling
                // below serves only to estimate length in the XY plane, and that length sets how
                // finely the spline is sampled for output.
                Spline spline = (Spline)(cad);

                if (spline.FitPoints.Count > 0) 
                {
                  spline.UpdateFromFitPoints(255);
                }
                List<XYZ> lstSplinePnts = spline.PolygonalVertexes(30);
                double splineLength = 0;
                // Sums the XY distances between consecutive samples. For example, the points
                // (0,0), (3,4), (3,10) give 5 + 6 = 11.
                for (int i = 0; i < lstSplinePnts.Count; i++)
                {
                  XYZ splpoint = lstSplinePnts[i];
                  if (i > 0)
                  {
                    XYZ prvSplpoint = lstSplinePnts[i-1];

                    splineLength = Math.Sqrt(Math.Pow(splpoint.Y - prvSplpoint.Y, 2) +
                                             Math.Pow(splpoint.X - prvSplpoint.X, 2)) + splineLength;
                  }
                }

                // The segment count for the real sampling is the estimated length rounded to an
                // integer, giving about one segment per drawing unit. For example, a length of
                // 123.4 gives 123 segments and 123.6 gives 124; a spline shorter than half a unit
                // still gets one.
                int segmentCount = Math.Max(1, Convert.ToInt32(splineLength));
                List<XYZ> polylinePoints = spline.PolygonalVertexes(segmentCount);
                // Thinning with tolerance 0.001 drops samples lying within that distance of the
                // chord that spans them, so straight runs keep only their ends.
                polylinePoints = DouglasPeucker(polylinePoints, 0.001);
                // The closing point is added after thinning, so simplification cannot drop it. The
                // count check keeps a single-point list from gaining a duplicate.
                if (spline.IsClosed)
                {
                  if (polylinePoints.Count > 1)
                  {
                    XYZ firstpoint = polylinePoints[0];
                    polylinePoints.Add(firstpoint);
                  }
                }


                XmlElement xmpolyline2 = xmldoc.CreateElement("polyline");
                root.AppendChild(xmpolyline2);
                foreach (XYZ point in polylinePoints)
                {
                  XmlElement xmlpoinp2 = xmldoc.CreateElement("Point");
                  xmlpoinp2.SetAttribute("x", point.X.ToString("0.000000"));
                  xmlpoinp2.SetAttribute("y", point.Y.ToString("0.000000"));
                  xmpolyline2.AppendChild(xmlpoinp2);

                }
              }
              else if (cad.ObjectType == ObjectType.CIRCLE)
              {
                // Center is stored in x0 and y0 attributes and the radius as element text,
                // matching the names ParseXml reads.
                Circle circle = (Circle)(cad);     
                XmlElement xmcircle = xmldoc.CreateElement("circle");
                root.AppendChild(xmcircle);
                XmlElement xmcentro = xmldoc.CreateElement("Center");
                xmcentro.SetAttribute("x0", circle.Center.X.ToString("0.000000"));
                xmcentro.SetAttribute("y0", circle.Center.Y.ToString("0.000000"));
                xmcircle.AppendChild(xmcentro);
                XmlElement xmcraio = xmldoc.CreateElement("Radius");
                xmcraio.InnerText = circle.Radius.ToString("0.000");
                xmcircle.AppendChild(xmcraio);
              }
              else if (cad.ObjectType == ObjectType.ARC)
              {
                // Same Center and Radius layout as a circle, plus Startangle and Endangle. The
                // angles are copied from the arc's properties and read back into the same
                // properties, so their unit is kept through a round trip. GenerateXml writes no
                // Text, Start or End children.
                Arc arc = (Arc)(cad);       
                XmlElement xmArc = xmldoc.CreateElement("arc");
                root.AppendChild(xmArc);
                XmlElement xmcentro = xmldoc.CreateElement("Center");
                xmcentro.SetAttribute("x0", arc.Center.X.ToString("0.000000"));
                xmcentro.SetAttribute("y0", arc.Center.Y.ToString("0.000000"));
                xmArc.AppendChild(xmcentro);
                XmlElement xmcraio = xmldoc.CreateElement("Radius");
                xmcraio.InnerText = arc.Radius.ToString("0.000");
                xmArc.AppendChild(xmcraio);
                XmlElement xmstarta = xmldoc.CreateElement("Startangle");
                xmstarta.InnerText = arc.StartAngle.ToString("0.000");
                xmArc.AppendChild(xmstarta);
                XmlElement xmenda = xmldoc.CreateElement("Endangle");
                xmenda.InnerText = arc.EndAngle.ToString("0.000");
                xmArc.AppendChild(xmenda);
              }
            }

            var stringWriter = new System.IO.StringWriter();

            // Indenting adds whitespace between elements. XmlDocument.LoadXml in ParseXml drops
            // whitespace-only nodes by default, so the indentation does not turn into extra child
            // nodes.
            var xmlTextWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.Indented };

            xmldoc.WriteTo(xmlTextWriter);
            // Closing flushes the writer into stringWriter before its text is taken.
            xmlTextWriter.Close();

            return stringWriter.ToString();
        }

        /// <summary>
        /// Adds the entities described by xmlContent to caddoc's model space and returns true. A
        /// malformed document, a missing element or attribute, an unparsable number, a version
        /// above 1.01 or an empty root gives false. Elements with unknown names are skipped.
        /// </summary>
        private bool ParseXml(string xmlContent, CadDocument caddoc)
        {
          try {
              XmlDocument xmldoc = new XmlDocument();
              xmldoc.LoadXml(xmlContent);
              // The version must parse as a number no greater than 1.01, so the 1.0 that
              // GenerateXml writes passes. A missing version attribute throws and gives false.
              double eversion = double.Parse(xmldoc.DocumentElement.Attributes["version"].Value);
              if (eversion > 1.01)
                return false;

              XmlNodeList colecoes = xmldoc.DocumentElement.ChildNodes;
              // An empty root is rejected, so a drawing with none of the supported entities cannot
              // be written back.
              if (colecoes.Count < 1)
               return false;

              // Every entity created below is added to this block.
              BlockRecord block = caddoc.BlockRecords["*Model_Space"];
              
              // Every imported entity goes on this one layer, which has color index 1, and takes
              // its color ByLayer.
              Layer layer = new Layer("SlopeLE");
              layer.Color = new Color(1);
              caddoc.Layers.Add(layer);

              // Criar estilo de texto customizado
              TextStyle textstyle = new TextStyle("SLPZT");
              textstyle.Height = 0;                         // Sem altura fixa
              textstyle.LastHeight = 0;                    // Mesma altura
              textstyle.Filename = "Arial.ttf";              // Fonte padrão
              textstyle.BigFontFilename = "";              // Sem fonte asiática
              caddoc.TextStyles.Add(textstyle);


              double xPoint1, yPoint1, xPoint2, yPoint2, xPoint, yPoint, radius, startAngle, endAngle;
              string value;
              foreach (XmlNode colecao in colecoes)
              {
                // Polyline and line elements both become open Polyline2D entities with one vertex
                // per child, in document order. Each child needs x and y attributes or the parse
                // fails. A closed shape from read still looks closed because its first point was
                // written again at the end.
                if ((colecao.Name == "polyline") || (colecao.Name == "line"))
                {
                  XmlNodeList colecao2 = colecao.ChildNodes;
                  Polyline2D polyline = new Polyline2D();

                  foreach (XmlNode node2 in colecao2)
                  {
                    double xPoint3 = double.Parse(node2.Attributes["x"].Value);
                    double yPoint3 = double.Parse(node2.Attributes["y"].Value);
                    XY point3 = new XY(xPoint3, yPoint3);
                    polyline.Vertices.Add(new Vertex2D(point3));
                  }

                  polyline.Layer = layer;
                  polyline.Color = Color.ByLayer;
                  block.Entities.Add(polyline);

                  continue;
                }
                else if (colecao.Name == "text")
                {
                  // GenerateXml never writes a text element. One needs a Point child and a Text
                  // child; if either is missing, an exception makes the method return false.
                  XmlNode node = colecao.SelectSingleNode("Point");
                  xPoint = double.Parse(node.Attributes["x"].Value);
                  yPoint = double.Parse(node.Attributes["y"].Value);
                  value = colecao.SelectSingleNode("Text").InnerText;

                  TextEntity text1 = new TextEntity();
                  text1.Style = textstyle;
                  XYZ point1 = new XYZ(xPoint, yPoint, 0);
                  text1.InsertPoint = point1;
                  text1.Height = 0.5;
                  text1.Value = value;
                  text1.Layer = layer;
                  text1.Color = Color.ByLayer;
                  text1.HorizontalAlignment = TextHorizontalAlignment.Center;
                  text1.VerticalAlignment = TextVerticalAlignmentType.Bottom;

                  // With center alignment, the DWG format places text by its alignment point, so
                  // that point is set equal to the insert point.
                  XYZ point = new XYZ(xPoint, yPoint, 0);
                  text1.AlignmentPoint = point;
                  block.Entities.Add(text1);

                  continue;
                }
                else if (colecao.Name == "arc")
                {
                  // Center, Radius, Startangle and Endangle are required. The angles go into the
                  // Arc unchanged, matching what GenerateXml writes.
                  XmlNode node = colecao.SelectSingleNode("Center");
                  xPoint = double.Parse(node.Attributes["x0"].Value);
                  yPoint = double.Parse(node.Attributes["y0"].Value);
                  radius = double.Parse(colecao.SelectSingleNode("Radius").InnerText);
                  startAngle = double.Parse(colecao.SelectSingleNode("Startangle").InnerText);
                  endAngle = double.Parse(colecao.SelectSingleNode("Endangle").InnerText);
                  // An arc element with Text must also contain Start and End. If either of them is
                  // missing, an exception makes ParseXml return false, and write then produces no
                  // file even though some entities were already added to the in-memory document.
                  value = colecao.SelectSingleNode("Text")?.InnerText;

                    Arc arc1 = new Arc();
                    XYZ point4 = new XYZ(xPoint, yPoint, 0);
                    arc1.Center = point4;
                    arc1.Radius = radius;
                    arc1.StartAngle = startAngle;
                    arc1.EndAngle = endAngle;
                    arc1.Layer = layer;
                    arc1.Color = Color.ByLayer;
                    block.Entities.Add(arc1);
                    // An arc without Text, as read writes it, is imported as the arc alone.
                    if (value == null)
                      continue;

                    // Ponto inicial do arco

                    XmlNode node1 = colecao.SelectSingleNode("Start");
                    xPoint1 = double.Parse(node1.Attributes["x"].Value);
                    yPoint1 = double.Parse(node1.Attributes["y"].Value);

                    // ponto final do arco

                    XmlNode node2 = colecao.SelectSingleNode("End");
                    xPoint2 = double.Parse(node2.Attributes["x"].Value);
                    yPoint2 = double.Parse(node2.Attributes["y"].Value);

                    // Builds a three-point open polyline that runs from Start to the arc center
                    // and then to End.
                    Polyline2D polyline = new Polyline2D();
                    XY point5 = new XY(xPoint1, yPoint1);
                    polyline.Vertices.Add(new Vertex2D(point5));
                    XY point6 = new XY(xPoint, yPoint);
                    polyline.Vertices.Add(new Vertex2D(point6));
                    XY point7 = new XY(xPoint2, yPoint2);
                    polyline.Vertices.Add(new Vertex2D(point7));
                    polyline.Layer = layer;                    
                    polyline.Color = Color.ByLayer;
                    block.Entities.Add(polyline);
                    
                    // texto do arco

                    TextEntity text1 = new TextEntity();
                    text1.Style = textstyle;
                    // The label is placed at the arc center with the same height, style and
                    // alignment as a text element.
                    XYZ point1 = new XYZ(xPoint, yPoint, 0);
                    text1.InsertPoint = point1;
                    text1.Height = 0.5;
                    text1.Value = value;
                    text1.Layer = layer;
                    text1.Color = Color.ByLayer;
                    text1.HorizontalAlignment = TextHorizontalAlignment.Center;
                    text1.VerticalAlignment = TextVerticalAlignmentType.Bottom;

                    XYZ point = new XYZ(xPoint, yPoint, 0);
                    text1.AlignmentPoint = point;
                    block.Entities.Add(text1);

                    continue;

                }
                else if (colecao.Name == "circle")
                {
                  // A circle needs Center with x0 and y0 attributes and a Radius; it is placed at
                  // z 0.
                  XmlNode node = colecao.SelectSingleNode("Center");
                  xPoint = double.Parse(node.Attributes["x0"].Value);
                  yPoint = double.Parse(node.Attributes["y0"].Value);
                  radius = double.Parse(colecao.SelectSingleNode("Radius").InnerText);

                  Circle circle1 = new Circle();
                  circle1.Center = new XYZ(xPoint, yPoint, 0);
                  circle1.Radius = radius;
                  circle1.Layer = layer;
                  circle1.Color = Color.ByLayer;
                  block.Entities.Add(circle1);

                  continue;
                }
              }
            }
            catch(Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lists of fewer than three points are returned as the same list object. Otherwise a new
        /// list is built that keeps the first and last points and the retained points between them,
        /// in their original order.
        /// </summary>
        static List<XYZ> DouglasPeucker(List<XYZ> points, double epsilon)
        {
            if (points.Count < 3)
                return points;

            List<XYZ> result = new List<XYZ>();
            DouglasPeuckerRecursive(points, epsilon, 0, points.Count - 1, result);
            return result;
        }

        /// <summary>
        /// Appends the kept points of points[start..end] to result, ending with points[end]. It
        /// finds the interior point farthest from the chord from start to end. If that distance is
        /// above epsilon, the range is split there; otherwise only the two ends are kept. Example:
        /// for (0,0), (1,1), (2,0), the middle point lies 1 away, so the range is split, giving
        /// (0,0), (1,1), (2,0).
        /// </summary>
        static void DouglasPeuckerRecursive(List<XYZ> points, double epsilon, 
                                            int start, int end, List<XYZ> result)
        {
          double dmax = 0;
          int index = 0;

          for (int i = start + 1; i < end; i++)
          {
            double d = PointLineDistance(points[i], points[start], points[end]);
            if (d > dmax)
            {
              index = i;
              dmax = d;
            }
          }

          // The test is strictly greater, so a point exactly epsilon away is dropped.
          if (dmax > epsilon)
          {
            DouglasPeuckerRecursive(points, epsilon, start, index, result);

            // The left half ended with points[index], and the right half adds it again as its
            // start, so it is removed here to keep one copy. In the example above, (1,1) is
            // removed after the left call and re-added by the right call.
            result.RemoveAt(result.Count - 1);
            DouglasPeuckerRecursive(points, epsilon, index, end, result);
          }
          else
          {
            result.Add(points[start]);
            result.Add(points[end]);
          }
        }


        /// <summary>
        /// Distance in the XY plane from point to the infinite line through start and end, computed
        /// as the cross-product magnitude divided by the chord length. Example: point (1,1), start
        /// (0,0) and end (2,0) give |2*(0-1) - (0-1)*0| / 2 = 1.
        /// </summary>
        static double PointLineDistance(XYZ point, XYZ start, XYZ end)
        {
          // A zero-length chord would make the denominator zero, so the plain distance to start is
          // returned instead.
          if ((start.X == end.X) && (start.Y == end.Y))
          {
            double dx = point.X - start.X;
            double dy = point.Y - start.Y;
            return Math.Sqrt(dx * dx + dy * dy);
          }

          double numerator = Math.Abs((end.X - start.X) *
                             (start.Y - point.Y) - (start.X - point.X) * (end.Y - start.Y));

          double denominator1 = (end.X - start.X) * (end.X - start.X);
          double denominator2 = (end.Y - start.Y) * (end.Y - start.Y);

          double denominator = Math.Sqrt(denominator1 + denominator2);

          return numerator / denominator;
        }
    }

    
}
