// Stand-in for ACadSharp's document model: only the members that ACadLib and this stand-in call.
// See README.md.
using System.Collections.Generic;
using ACadSharp.Entities;
using ACadSharp.Tables;
using ACadSharp.Types.Units;
using CSMath;

namespace ACadSharp
{
    public class CadDocument
    {
        private const string ModelSpaceName = "*Model_Space";

        public CadHeader Header { get; } = new CadHeader();
        public Table<Layer> Layers { get; } = new Table<Layer>();
        public Table<TextStyle> TextStyles { get; } = new Table<TextStyle>();
        public Table<BlockRecord> BlockRecords { get; } = new Table<BlockRecord>();

        // The entities of model space, the only space this stand-in stores.
        public List<Entity> Entities
        {
            get { return BlockRecords[ModelSpaceName].Entities; }
        }

        public CadDocument()
        {
            BlockRecords.Add(new BlockRecord(ModelSpaceName));
        }

        // Adds the layer and the text style that every drawing has.
        public void CreateDefaults()
        {
            Layers.Add(new Layer("0"));
            TextStyles.Add(new TextStyle("Standard"));
        }
    }

    public class CadHeader
    {
        public ACadVersion Version { get; set; } = ACadVersion.AC1018;
        public UnitsType InsUnits { get; set; }
        public double AngleBase { get; set; }
        public AngularDirection AngularDirection { get; set; }
        public bool WorldView { get; set; }
        public bool ShowModelSpace { get; set; }
        public XYZ ModelSpaceInsertionBase { get; set; }
        public XYZ ModelSpaceOrigin { get; set; }
        public XYZ ModelSpaceXAxis { get; set; }
        public XYZ ModelSpaceYAxis { get; set; }
    }

    public enum ACadVersion
    {
        AC1018
    }

    // An indexed colour: 1 to 255, or 256 for ByLayer.
    public struct Color
    {
        public static Color ByLayer
        {
            get { return new Color(256); }
        }

        public short Index { get; }

        public Color(short index)
        {
            Index = index;
        }
    }

    public enum ObjectType
    {
        TEXT,
        ARC,
        CIRCLE,
        LINE,
        POLYLINE_2D,
        POLYLINE_3D,
        SPLINE,
        LWPOLYLINE
    }
}

namespace ACadSharp.Types.Units
{
    public enum UnitsType
    {
        Millimeters = 4
    }

    public enum AngularDirection
    {
        CounterClockWise = 0
    }
}
