/*
 * Runs ClassCad's write and read end to end, through the Windows clipboard and drawing files in
 * DwgReader's text format, in a fresh temporary folder for each test. The write tests put XML on
 * the clipboard and check the drawing that DwgReader reads back. The read tests write drawing
 * files by hand and check the XML left on the clipboard. Every ClassCad call goes through Run,
 * which sets the clipboard and calls ClassCad on its own STA thread with a pinned file name;
 * Clipboard reads the result back the same way.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ACadLib;
using ACadSharp;
using ACadSharp.Entities;
using ACadSharp.IO;
using Xunit;

// The clipboard is shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ClassCadTests : IDisposable
{
    /// <summary>
    /// Every hand-written drawing starts with the signature line DwgReader demands and declares
    /// layer 0, which the entity records below name and which must come before them.
    /// </summary>
    private const string Header = "ACADSHARP-STANDIN 1\nLAYER 0 7\n";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own random folder, and
    /// Dispose deletes it with everything inside.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public ClassCadTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Write_turns_the_clipboard_xml_into_a_drawing_on_layer_SlopeLE()
    {
        string path = Path.Combine(dir, "out.dwg");
        Assert.True(Run("write", path, @"<entities version=""1.0"">
  <polyline><Point x=""0"" y=""0""/><Point x=""10"" y=""0""/><Point x=""10"" y=""5""/></polyline>
  <line><Point x=""1"" y=""1""/><Point x=""2"" y=""3""/></line>
  <text><Point x=""4"" y=""4""/><Text>1:2</Text></text>
  <arc><Center x0=""5"" y0=""5""/><Radius>2</Radius><Startangle>0</Startangle><Endangle>1.5</Endangle>
    <Text>R2</Text><Start x=""7"" y=""5""/><End x=""5"" y=""7""/></arc>
  <circle><Center x0=""1"" y0=""2""/><Radius>1.5</Radius></circle>
  <arc><Center x0=""1"" y0=""2""/><Radius>1.5</Radius><Startangle>0</Startangle><Endangle>3.142</Endangle></arc>
</entities>"));

        // A null notification handler is enough here, because the reader never calls it.
        CadDocument doc = DwgReader.Read(path, null);
        Assert.Equal(ACadVersion.AC1018, doc.Header.Version);
        Assert.Equal(ACadSharp.Types.Units.UnitsType.Millimeters, doc.Header.InsUnits);
        Assert.Equal(1, doc.Layers["SlopeLE"].Color.Index);
        // Six XML elements give eight entities. The line becomes a 2D polyline too, and the arc
        // with Text, Start and End adds a three-vertex polyline and its text in style SLPZT after
        // the ARC.
        Assert.Equal(new[] { "POLYLINE_2D", "POLYLINE_2D", "TEXT", "ARC", "POLYLINE_2D", "TEXT", "CIRCLE", "ARC" },
                     doc.Entities.Select(e => e.ObjectType.ToString()));
        Assert.All(doc.Entities, e => Assert.Equal("SlopeLE", e.Layer.Name));
        // The third vertex of the first polyline, (10, 5), keeps both coordinates.
        Assert.Equal(new[] { 10.0, 5.0 }, new[] { ((Polyline2D)doc.Entities[0]).Vertices[2].Location.X,
                                                  ((Polyline2D)doc.Entities[0]).Vertices[2].Location.Y });
        Assert.Equal(1.5, ((Arc)doc.Entities[3]).EndAngle);
        Assert.Equal(new[] { 7.0, 5.0, 5.0 }, ((Polyline2D)doc.Entities[4]).Vertices.Select(v => v.Location.X));
        TextEntity arcText = (TextEntity)doc.Entities[5];
        Assert.Equal("R2", arcText.Value);
        Assert.Equal("SLPZT", arcText.Style.Name);
        Assert.Equal(1.5, ((Circle)doc.Entities[6]).Radius);
    }

    [Fact]
    public void Read_turns_a_drawing_into_xml_on_the_clipboard()
    {
        string path = Path.Combine(dir, "in.dwg");
        File.WriteAllText(path, Header + @"LWPOLYLINE 0 256 1
VERTEX 0 0
VERTEX 4 0
VERTEX 4 3
POLYLINE2D 0 256 0
VERTEX 1 1 0
VERTEX 2 2 8
POLYLINE3D 0 256 1
VERTEX 9 9 1 16
VERTEX 5 5 1 32
VERTEX 6 5 2 32
LINE 0 256 0 0 0 3 4 0
CIRCLE 0 256 1 2 0 1.5
ARC 0 256 1 2 0 1.5 0 3.14159
");
        // The clipboard starts as "before", so the test can see that read replaced it.
        Assert.True(Run("read", path, "before"));
        // Coordinates carry six decimals, and radius and angles carry three, so 3.14159 prints as
        // 3.142. The closed LWPOLYLINE repeats its first point, the 3D vertex with flags 16 is
        // left out, and z is dropped. Newlines are normalised on both sides, so the comparison
        // does not depend on the line endings the XML writer uses.
        Assert.Equal(@"<?xml version=""1.0"" encoding=""utf-8""?>
<entities version=""1.0"">
  <polyline>
    <Point x=""0.000000"" y=""0.000000"" />
    <Point x=""4.000000"" y=""0.000000"" />
    <Point x=""4.000000"" y=""3.000000"" />
    <Point x=""0.000000"" y=""0.000000"" />
  </polyline>
  <polyline>
    <Point x=""1.000000"" y=""1.000000"" />
    <Point x=""2.000000"" y=""2.000000"" />
  </polyline>
  <polyline>
    <Point x=""5.000000"" y=""5.000000"" />
    <Point x=""6.000000"" y=""5.000000"" />
  </polyline>
  <line>
    <Point x=""0.000000"" y=""0.000000"" />
    <Point x=""3.000000"" y=""4.000000"" />
  </line>
  <circle>
    <Center x0=""1.000000"" y0=""2.000000"" />
    <Radius>1.500</Radius>
  </circle>
  <arc>
    <Center x0=""1.000000"" y0=""2.000000"" />
    <Radius>1.500</Radius>
    <Startangle>0.000</Startangle>
    <Endangle>3.142</Endangle>
  </arc>
</entities>".Replace("\r\n", "\n"), Clipboard().Replace("\r\n", "\n"));
    }

    [Fact]
    public void Read_samples_splines_refitted_from_their_fit_points_first()
    {
        string path = Path.Combine(dir, "splines.dwg");
        File.WriteAllText(path, Header + @"SPLINE 0 256 3 0
FIT 0 0 0
FIT 5 0 0
FIT 10 0 0
SPLINE 0 256 3 1
KNOTS 0 0 0 0 1 1 1 1
CONTROL 0 0 0
CONTROL 0 10 0
CONTROL 10 10 0
CONTROL 10 0 0
SPLINE 0 256 3 0
FIT 0 0 0
FIT 10 10 0
FIT 20 0 0
FIT 30 10 0
");
        Assert.True(Run("read", path, "before"));
        // Each polyline element becomes an array of [x, y] pairs, one polyline for each spline, in
        // file order.
        double[][][] polylines = XDocument.Parse(Clipboard()).Root.Elements("polyline")
            .Select(p => p.Elements("Point").Select(e => new[] { (double)e.Attribute("x"), (double)e.Attribute("y") }).ToArray())
            .ToArray();

        // The three collinear fit points are expected to come out as a two-point polyline from (0,
        // 0) to (10, 0).
        Assert.Equal(new[] { new[] { 0.0, 0.0 }, new[] { 10.0, 0.0 } }, polylines[0]);

        // The closed spline, with clamped knots, starts at its first control point, has more than
        // three samples and ends on its first point again.
        double[][] closed = polylines[1];
        Assert.Equal(new[] { 0.0, 0.0 }, closed[0]);
        Assert.True(closed.Length > 3);
        Assert.Equal(closed[0], closed[closed.Length - 1]);

        double[][] curve = polylines[2];
        Assert.True(curve.Max(point => point[1]) > 10, "a smooth curve through (10, 10) rises past it");
        foreach (double[] fit in new[] { new[] { 0.0, 0.0 }, new[] { 10.0, 10.0 }, new[] { 20.0, 0.0 }, new[] { 30.0, 10.0 } })
            Assert.InRange(Enumerable.Range(1, curve.Length - 1).Min(i => Distance(fit, curve[i - 1], curve[i])), 0, 0.05);
    }

    [Fact]
    public void Rejected_input_returns_false_and_changes_nothing()
    {
        string path = Path.Combine(dir, "out.dwg");
        // A null argument clears the clipboard, so write finds no text at all.
        Assert.False(Run("write", path, null));
        Assert.False(Run("write", path, @"<entities version=""1.02""><line><Point x=""1"" y=""1""/></line></entities>"));
        Assert.False(Run("write", path, @"<entities version=""1.0""></entities>"));
        // The last rejected input is a one-point line followed by an arc that has Text but no
        // Start or End points.
        Assert.False(Run("write", path, @"<entities version=""1.0""><line><Point x=""1"" y=""1""/></line>
  <arc><Center x0=""5"" y0=""5""/><Radius>2</Radius><Startangle>0</Startangle><Endangle>1</Endangle>
    <Text>R2</Text></arc></entities>"));
        // No rejected input may leave an output file behind.
        Assert.False(File.Exists(path));

        string dwg = Path.Combine(dir, "real.dwg");
        // A file without the signature line makes DwgReader.Read throw; read must return false and
        // leave the clipboard as it was.
        File.WriteAllText(dwg, "AC1018\0\0\0\0\0binary");
        Assert.False(Run("read", dwg, "before"));
        Assert.Equal("before", Clipboard());
    }

    // The host calls ClassCad from its STA thread, with a fixed, null-terminated file name.
    private static T OnSta<T>(Func<T> call)
    {
        // Windows Forms clipboard calls need an STA thread, so each call runs on a new STA thread,
        // and Join waits until result has been set.
        T result = default(T);
        Thread thread = new Thread(() => result = call());
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        return result;
    }

    private static unsafe bool Run(string job, string path, string clipboard)
    {
        return OnSta(() =>
        {
            if (clipboard == null)
                System.Windows.Forms.Clipboard.Clear();
            else
                System.Windows.Forms.Clipboard.SetText(clipboard);
            // The pointer is only valid inside the fixed statement, so ClassCad must finish with
            // the name before it returns.
            fixed (char* filename = path)
                return job == "write" ? new ClassCad().write(filename) : new ClassCad().read(filename);
        });
    }

    // The distance from p to the segment from a to b.
    private static double Distance(double[] p, double[] a, double[] b)
    {
        double dx = b[0] - a[0], dy = b[1] - a[1];
        // s is the projection of p onto the line through a and b, as a fraction of the segment,
        // clamped to 0..1 so the nearest point stays on the segment. For example, p (5, 3), a (0,
        // 0) and b (10, 0) give s 0.5 and a distance of 3.
        double s = Math.Max(0, Math.Min(1, ((p[0] - a[0]) * dx + (p[1] - a[1]) * dy) / (dx * dx + dy * dy)));
        return Math.Sqrt(Math.Pow(a[0] + s * dx - p[0], 2) + Math.Pow(a[1] + s * dy - p[1], 2));
    }

    private static string Clipboard()
    {
        // Reads on an STA thread as well, after the ClassCad call's thread has finished.
        return OnSta(() => System.Windows.Forms.Clipboard.GetText());
    }
}
