// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using WW.Cad.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO
{
    /// <summary>
    /// Writes a model as an ASCII DXF file (AutoCAD 2000 layout): HEADER, TABLES (LTYPE, LAYER,
    /// STYLE, DIMSTYLE, BLOCK_RECORD), BLOCKS, ENTITIES and OBJECTS with the layout dictionary.
    /// The active paper-space layout's entities go to ENTITIES, the other sheets' to their
    /// *Paper_Space blocks; each dimension gets a *D block with its lines and text. Characters
    /// outside ASCII are written as \U+XXXX.
    /// </summary>
    public class DxfWriter
    {
        private static readonly Color[] AciColors =
            { Color.Empty, Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta, Color.White, Color.Gray, Color.Silver };

        private readonly DxfModel model;
        private readonly Dictionary<object, string> handles = new Dictionary<object, string>();
        private readonly Dictionary<DxfLayout, string> layoutBlockNames = new Dictionary<DxfLayout, string>();
        private readonly Dictionary<DxfBlock, string> blockNames = new Dictionary<DxfBlock, string>();
        private readonly Dictionary<DxfDimension, string> dimensionBlockNames = new Dictionary<DxfDimension, string>();
        private readonly List<DxfLayer> layers;
        private readonly List<DxfLineType> lineTypes;
        private readonly List<DxfDimensionStyle> dimensionStyles;
        private DxfLayout activePaperLayout;
        private int nextHandle = 1;
        private TextWriter output;

        private DxfWriter(DxfModel model)
        {
            this.model = model;
            activePaperLayout = model.ActiveLayout != null && model.ActiveLayout.PaperSpace && model.Layouts.Contains(model.ActiveLayout)
                ? model.ActiveLayout : model.Layouts.FirstOrDefault(l => l.PaperSpace);
            int paperSpaceNumber = 0;
            foreach (DxfLayout layout in model.Layouts)
            {
                layoutBlockNames[layout] = !layout.PaperSpace ? "*Model_Space"
                    : layout == activePaperLayout ? "*Paper_Space" : "*Paper_Space" + (paperSpaceNumber++).ToString(CultureInfo.InvariantCulture);
            }

            // Blocks: those of the model, then any block only an insert refers to.
            List<DxfBlock> blocks = model.Blocks.ToList();
            List<DxfEntity> all = new List<DxfEntity>();
            Action<IEnumerable<DxfEntity>> collect = null;
            collect = entities =>
            {
                foreach (DxfEntity entity in entities)
                {
                    all.Add(entity);
                    DxfInsert insert = entity as DxfInsert;
                    if (insert != null && insert.Block != null && !blocks.Contains(insert.Block))
                    {
                        blocks.Add(insert.Block);
                        collect(insert.Block.Entities);
                    }
                }
            };
            foreach (DxfLayout layout in model.Layouts)
            {
                collect(layout.Entities);
            }
            foreach (DxfBlock block in model.Blocks)
            {
                collect(block.Entities);
            }
            HashSet<string> usedNames = new HashSet<string>(blocks.Where(b => !string.IsNullOrEmpty(b.Name)).Select(b => b.Name), StringComparer.OrdinalIgnoreCase);
            int anonymous = 1;
            foreach (DxfBlock block in blocks)
            {
                string name = block.Name;
                if (string.IsNullOrEmpty(name))
                {
                    while (usedNames.Contains("*U" + anonymous))
                    {
                        anonymous++;
                    }
                    name = "*U" + anonymous;
                    usedNames.Add(name);
                }
                blockNames[block] = name;
            }
            int dimensionNumber = 1;
            foreach (DxfDimension dimension in all.OfType<DxfDimension>())
            {
                while (usedNames.Contains("*D" + dimensionNumber))
                {
                    dimensionNumber++;
                }
                dimensionBlockNames[dimension] = "*D" + dimensionNumber++;
            }

            layers = model.Layers.Concat(all.Select(e => e.Layer).Where(l => l != null)).Distinct().ToList();
            lineTypes = model.LineTypes.Concat(all.Select(e => e.LineType).Where(l => l != null)).Distinct()
                .Where(l => !IsBuiltInLineType(l.Name)).ToList();
            dimensionStyles = model.DimensionStyles.Concat(new[] { model.Header.DimensionStyle })
                .Concat(all.OfType<DxfDimension>().Select(d => d.DimensionStyle)).Distinct().ToList();
        }

        /// <summary>Writes the model to path. Only ASCII DXF is written: binary throws NotSupportedException.</summary>
        public static void Write(string path, DxfModel model, bool binary)
        {
            if (binary)
            {
                throw new NotSupportedException("Only ASCII DXF is written.");
            }
            DxfWriter writer = new DxfWriter(model);
            StringWriter body = new StringWriter(CultureInfo.InvariantCulture);
            writer.output = body;
            writer.WriteTables();
            writer.WriteBlocks();
            writer.WriteEntities();
            writer.WriteObjects();
            using (StreamWriter file = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                writer.output = file;
                writer.WriteHeader();
                file.Write(body.ToString());
                writer.Pair(0, "EOF");
            }
        }

        internal static bool IsBuiltInLineType(string name)
        {
            return string.Equals(name, "ByBlock", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "ByLayer", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Continuous", StringComparison.OrdinalIgnoreCase);
        }

        private void WriteHeader()
        {
            Pair(0, "SECTION");
            Pair(2, "HEADER");
            Pair(9, "$ACADVER");
            Pair(1, "AC1015");
            Pair(9, "$DWGCODEPAGE");
            Pair(3, "ANSI_1252");
            BoundsCalculator calculator = new BoundsCalculator();
            calculator.GetBounds(model);
            if (calculator.Bounds.Initialized)
            {
                Pair(9, "$EXTMIN");
                Point(10, calculator.Bounds.Corner1);
                Pair(9, "$EXTMAX");
                Point(10, calculator.Bounds.Corner2);
            }
            Pair(9, "$LTSCALE");
            Pair(40, model.Header.LineTypeScale);
            Pair(9, "$TILEMODE");
            Pair(70, model.ActiveLayout != null && model.ActiveLayout.PaperSpace ? 0 : 1);
            DxfDimensionStyle style = model.Header.DimensionStyle;
            Pair(9, "$DIMSTYLE");
            Pair(2, style.Name);
            Pair(9, "$DIMSCALE");
            Pair(40, style.ScaleFactor);
            Pair(9, "$DIMTXT");
            Pair(40, style.TextHeight);
            Pair(9, "$DIMLFAC");
            Pair(40, style.LinearScaleFactor);
            Pair(9, "$DIMLUNIT");
            Pair(70, (int)style.LinearUnitFormat);
            Pair(9, "$DIMDEC");
            Pair(70, style.DecimalPlaces);
            Pair(9, "$HANDSEED");
            Pair(5, nextHandle.ToString("X", CultureInfo.InvariantCulture));
            Pair(0, "ENDSEC");
        }

        private void WriteTables()
        {
            Pair(0, "SECTION");
            Pair(2, "TABLES");

            BeginTable("LTYPE", lineTypes.Count + 3);
            WriteLineType(new DxfLineType("ByBlock", null));
            WriteLineType(new DxfLineType("ByLayer", null));
            WriteLineType(new DxfLineType("Continuous", null) { Description = "Solid line" });
            foreach (DxfLineType lineType in lineTypes)
            {
                WriteLineType(lineType);
            }
            Pair(0, "ENDTAB");

            BeginTable("LAYER", layers.Count);
            foreach (DxfLayer layer in layers)
            {
                BeginRecord("LAYER", layer, "LAYER", "AcDbLayerTableRecord", layer.Name, 5);
                ColorPairs(layer.Color.IsEmpty ? Color.White : layer.Color);
                // Every layer is written with line type Continuous and with no flags beyond
                // colour. CadLib writes the layer's own line type, line weight and on, frozen and
                // locked state.
                Pair(6, "Continuous");
            }
            Pair(0, "ENDTAB");

            // A fixed Standard style is the only text style written. CadLib writes the model's
            // whole text style table.
            BeginTable("STYLE", 1);
            BeginRecord("STYLE", "STYLE:Standard", "STYLE", "AcDbTextStyleTableRecord", "Standard", 5);
            Pair(40, 0.0);
            Pair(41, 1.0);
            Pair(50, 0.0);
            Pair(71, 0);
            Pair(42, 0.2);
            Pair(3, "txt");
            Pair(4, string.Empty);
            Pair(0, "ENDTAB");

            BeginTable("DIMSTYLE", dimensionStyles.Count);
            Pair(100, "AcDbDimStyleTable");
            Pair(71, 0);
            foreach (DxfDimensionStyle style in dimensionStyles)
            {
                BeginRecord("DIMSTYLE", style, "DIMSTYLE", "AcDbDimStyleTableRecord", style.Name, 105);
                Pair(40, style.ScaleFactor);
                Pair(41, style.ArrowSize);
                Pair(42, style.ExtensionLineOffset);
                Pair(44, style.ExtensionLineExtension);
                Pair(140, style.TextHeight);
                Pair(144, style.LinearScaleFactor);
                Pair(147, style.TextGap);
                Pair(174, style.TextInsideExtensions ? 1 : 0);
                Pair(271, style.DecimalPlaces);
                Pair(277, (int)style.LinearUnitFormat);
            }
            Pair(0, "ENDTAB");

            BeginTable("BLOCK_RECORD", layoutBlockNames.Count + blockNames.Count + dimensionBlockNames.Count);
            foreach (KeyValuePair<DxfLayout, string> layoutBlock in layoutBlockNames)
            {
                BeginRecord("BLOCK_RECORD", "BR:" + layoutBlock.Value, "BLOCK_RECORD", "AcDbBlockTableRecord", layoutBlock.Value, 5, false);
                Pair(340, Handle(layoutBlock.Key));
            }
            foreach (string name in blockNames.Values.Concat(dimensionBlockNames.Values))
            {
                BeginRecord("BLOCK_RECORD", "BR:" + name, "BLOCK_RECORD", "AcDbBlockTableRecord", name, 5, false);
            }
            Pair(0, "ENDTAB");

            Pair(0, "ENDSEC");
        }

        private void WriteLineType(DxfLineType lineType)
        {
            BeginRecord("LTYPE", lineType, "LTYPE", "AcDbLinetypeTableRecord", lineType.Name, 5);
            Pair(3, lineType.Description ?? string.Empty);
            Pair(72, 65);
            Pair(73, lineType.Pattern.Length);
            Pair(40, lineType.GetPatternLength());
            foreach (double element in lineType.Pattern)
            {
                Pair(49, element);
                Pair(74, 0);
            }
        }

        private void BeginTable(string name, int count)
        {
            Pair(0, "TABLE");
            Pair(2, name);
            Pair(5, Handle("TABLE:" + name));
            Pair(330, "0");
            Pair(100, "AcDbSymbolTable");
            Pair(70, count);
        }

        private void BeginRecord(string type, object record, string table, string subclass, string name, int handleCode, bool writeFlags = true)
        {
            Pair(0, type);
            Pair(handleCode, Handle(record));
            Pair(330, Handle("TABLE:" + table));
            Pair(100, "AcDbSymbolTableRecord");
            Pair(100, subclass);
            Pair(2, name);
            if (writeFlags)
            {
                Pair(70, 0);
            }
        }

        private void WriteBlocks()
        {
            Pair(0, "SECTION");
            Pair(2, "BLOCKS");
            foreach (KeyValuePair<DxfLayout, string> layoutBlock in layoutBlockNames)
            {
                bool inEntitiesSection = layoutBlock.Key == activePaperLayout || !layoutBlock.Key.PaperSpace;
                WriteBlock(layoutBlock.Value, Point3D.Zero, inEntitiesSection ? new DxfEntity[0] : (IEnumerable<DxfEntity>)layoutBlock.Key.Entities, layoutBlock.Key.PaperSpace, 0);
            }
            foreach (KeyValuePair<DxfBlock, string> block in blockNames)
            {
                WriteBlock(block.Value, block.Key.BasePoint, block.Key.Entities, false, block.Value.StartsWith("*") ? 1 : 0);
            }
            foreach (KeyValuePair<DxfDimension, string> dimension in dimensionBlockNames)
            {
                WriteBlock(dimension.Value, Point3D.Zero, dimension.Key.CreateGeometry(), false, 1);
            }
            Pair(0, "ENDSEC");
        }

        private void WriteBlock(string name, Point3D basePoint, IEnumerable<DxfEntity> entities, bool paperSpace, int flags)
        {
            string owner = Handle("BR:" + name);
            Pair(0, "BLOCK");
            Pair(5, NewHandle());
            WriteEntityCommon(null, owner, paperSpace, Color.Empty);
            Pair(100, "AcDbBlockBegin");
            Pair(2, name);
            Pair(70, flags);
            Point(10, basePoint);
            Pair(3, name);
            Pair(1, string.Empty);
            foreach (DxfEntity entity in entities)
            {
                WriteEntity(entity, owner, paperSpace);
            }
            Pair(0, "ENDBLK");
            Pair(5, NewHandle());
            WriteEntityCommon(null, owner, paperSpace, Color.Empty);
            Pair(100, "AcDbBlockEnd");
        }

        private void WriteEntities()
        {
            Pair(0, "SECTION");
            Pair(2, "ENTITIES");
            foreach (DxfEntity entity in model.Entities)
            {
                WriteEntity(entity, Handle("BR:*Model_Space"), false);
            }
            if (activePaperLayout != null)
            {
                foreach (DxfEntity entity in activePaperLayout.Entities)
                {
                    WriteEntity(entity, Handle("BR:*Paper_Space"), true);
                }
            }
            Pair(0, "ENDSEC");
        }

        private void WriteObjects()
        {
            Pair(0, "SECTION");
            Pair(2, "OBJECTS");
            string root = Handle("DICTIONARY:root");
            string layoutDictionary = Handle("DICTIONARY:ACAD_LAYOUT");
            Pair(0, "DICTIONARY");
            Pair(5, root);
            Pair(330, "0");
            Pair(100, "AcDbDictionary");
            Pair(281, 1);
            Pair(3, "ACAD_LAYOUT");
            Pair(350, layoutDictionary);
            Pair(0, "DICTIONARY");
            Pair(5, layoutDictionary);
            Pair(330, root);
            Pair(100, "AcDbDictionary");
            Pair(281, 1);
            foreach (DxfLayout layout in layoutBlockNames.Keys)
            {
                Pair(3, layout.Name ?? string.Empty);
                Pair(350, Handle(layout));
            }
            int tabOrder = 0;
            foreach (KeyValuePair<DxfLayout, string> layoutBlock in layoutBlockNames)
            {
                DxfLayout layout = layoutBlock.Key;
                Pair(0, "LAYOUT");
                Pair(5, Handle(layout));
                Pair(330, layoutDictionary);
                Pair(100, "AcDbPlotSettings");
                Pair(1, string.Empty);
                Pair(2, "none_device");
                Pair(4, string.Empty);
                Pair(6, string.Empty);
                for (int code = 40; code <= 47; code++)
                {
                    Pair(code, 0.0);
                }
                // The plot settings written here are fixed values, not taken from the layout.
                // CadLib writes each layout's own paper size, margins, plot device and flags.
                Pair(70, 688);
                Pair(72, 0);
                Pair(73, 0);
                Pair(74, 5);
                Pair(75, 16);
                Pair(147, 1.0);
                Pair(100, "AcDbLayout");
                Pair(1, layout.Name ?? string.Empty);
                Pair(70, 1);
                Pair(71, layout.PaperSpace ? ++tabOrder : 0);
                Pair(330, Handle("BR:" + layoutBlock.Value));
                DxfViewport viewport = layout.Viewports.FirstOrDefault();
                if (viewport != null)
                {
                    Pair(331, Handle(viewport));
                }
            }
            Pair(0, "ENDSEC");
        }

        /// <summary>
        /// Any entity kind not matched below writes nothing at all in this stub, and no error is
        /// raised, so it silently disappears from the file. CadLib's writer writes every entity
        /// type its model holds.
        /// </summary>
        private void WriteEntity(DxfEntity entity, string owner, bool paperSpace)
        {
            if (entity is DxfLine line)
            {
                BeginEntity("LINE", entity, owner, paperSpace, "AcDbLine");
                Point(10, line.Start);
                Point(11, line.End);
            }
            else if (entity is DxfLwPolyline lwPolyline)
            {
                BeginEntity("LWPOLYLINE", entity, owner, paperSpace, "AcDbPolyline");
                Pair(90, lwPolyline.Vertices.Count);
                Pair(70, lwPolyline.Closed ? 1 : 0);
                if (lwPolyline.Elevation != 0.0)
                {
                    Pair(38, lwPolyline.Elevation);
                }
                foreach (DxfLwPolyline.Vertex vertex in lwPolyline.Vertices)
                {
                    Pair(10, vertex.Position.X);
                    Pair(20, vertex.Position.Y);
                }
            }
            else if (entity is DxfPolyline2D polyline2D)
            {
                BeginPolyline(entity, owner, paperSpace, "AcDb2dPolyline", polyline2D.Closed ? 1 : 0);
                foreach (Point2D vertex in polyline2D.Vertices)
                {
                    BeginSubEntity("VERTEX", entity, paperSpace, Color.Empty);
                    Pair(100, "AcDbVertex");
                    Pair(100, "AcDb2dVertex");
                    Point(10, (Point3D)vertex);
                    Pair(70, 0);
                }
                BeginSubEntity("SEQEND", entity, paperSpace, Color.Empty);
            }
            else if (entity is DxfPolyline3D polyline3D)
            {
                BeginPolyline(entity, owner, paperSpace, "AcDb3dPolyline", 8 | (polyline3D.Closed ? 1 : 0));
                foreach (DxfVertex3D vertex in polyline3D.Vertices)
                {
                    BeginSubEntity("VERTEX", entity, paperSpace, Color.Empty);
                    Pair(100, "AcDbVertex");
                    Pair(100, "AcDb3dPolylineVertex");
                    Point(10, vertex.Position);
                    Pair(70, 32);
                }
                BeginSubEntity("SEQEND", entity, paperSpace, Color.Empty);
            }
            else if (entity is DxfPolyfaceMesh mesh)
            {
                // Face corners refer to the vertex list by 1-based index; a corner vertex missing
                // from the list is appended to it.
                List<DxfVertex3D> vertices = new List<DxfVertex3D>(mesh.Vertices);
                Dictionary<DxfVertex3D, int> indexes = new Dictionary<DxfVertex3D, int>();
                for (int i = 0; i < vertices.Count; i++)
                {
                    indexes[vertices[i]] = i + 1;
                }
                foreach (DxfVertex3D vertex in mesh.Faces.SelectMany(f => f.Corners).Select(c => c.Vertex))
                {
                    if (!indexes.ContainsKey(vertex))
                    {
                        vertices.Add(vertex);
                        indexes[vertex] = vertices.Count;
                    }
                }
                BeginPolyline(entity, owner, paperSpace, "AcDbPolyFaceMesh", 64);
                Pair(71, vertices.Count);
                Pair(72, mesh.Faces.Count);
                foreach (DxfVertex3D vertex in vertices)
                {
                    BeginSubEntity("VERTEX", entity, paperSpace, Color.Empty);
                    Pair(100, "AcDbVertex");
                    Pair(100, "AcDbPolyFaceMeshVertex");
                    Point(10, vertex.Position);
                    Pair(70, 192);
                }
                foreach (DxfMeshFace face in mesh.Faces)
                {
                    BeginSubEntity("VERTEX", entity, paperSpace, face.Color);
                    Pair(100, "AcDbFaceRecord");
                    Point(10, Point3D.Zero);
                    Pair(70, 128);
                    for (int i = 0; i < face.Corners.Count && i < 4; i++)
                    {
                        int index = indexes[face.Corners[i].Vertex];
                        Pair(71 + i, face.Corners[i].EdgeVisible ? index : -index);
                    }
                }
                BeginSubEntity("SEQEND", entity, paperSpace, Color.Empty);
            }
            else if (entity is Dxf3DFace face3D)
            {
                BeginEntity("3DFACE", entity, owner, paperSpace, "AcDbFace");
                Point(10, face3D.Point1);
                Point(11, face3D.Point2);
                Point(12, face3D.Point3);
                Point(13, face3D.Point4);
                Pair(70, 0);
            }
            else if (entity is DxfText text)
            {
                BeginEntity("TEXT", entity, owner, paperSpace, "AcDbText");
                Point(10, text.AlignmentPoint1);
                Pair(40, text.Height);
                Pair(1, Escape(text.Text));
                if (text.Rotation != 0.0)
                {
                    Pair(50, text.Rotation * 180.0 / System.Math.PI);
                }
                if (text.HorizontalAlignment != TextHorizontalAlignment.Left)
                {
                    Pair(72, (int)text.HorizontalAlignment);
                }
                if (text.AlignmentPoint2.HasValue)
                {
                    Point(11, text.AlignmentPoint2.Value);
                }
                Pair(100, "AcDbText");
                if (text.VerticalAlignment != TextVerticalAlignment.Baseline)
                {
                    Pair(73, (int)text.VerticalAlignment);
                }
            }
            else if (entity is DxfMText mText)
            {
                BeginEntity("MTEXT", entity, owner, paperSpace, "AcDbMText");
                Point(10, mText.InsertionPoint);
                Pair(40, mText.Height);
                Pair(41, mText.ReferenceRectangleWidth);
                Pair(71, mText.AttachmentPoint);
                Pair(72, 1);
                string value = Escape(mText.Text);
                for (; value.Length > 250; value = value.Substring(250))
                {
                    Pair(3, value.Substring(0, 250));
                }
                Pair(1, value);
                if (mText.Rotation != 0.0)
                {
                    Pair(50, mText.Rotation * 180.0 / System.Math.PI);
                }
            }
            else if (entity is DxfInsert insert)
            {
                if (insert.Block == null)
                {
                    return;
                }
                BeginEntity("INSERT", entity, owner, paperSpace, "AcDbBlockReference");
                Pair(2, blockNames[insert.Block]);
                Point(10, insert.InsertionPoint);
            }
            else if (entity is DxfViewport viewport)
            {
                BeginEntity("VIEWPORT", entity, owner, paperSpace, "AcDbViewport");
                Point(10, viewport.Center);
                Pair(40, viewport.Size.X);
                Pair(41, viewport.Size.Y);
                Pair(68, viewport.Status);
                Pair(69, viewport.Id);
                Pair(12, viewport.ViewCenter.X);
                Pair(22, viewport.ViewCenter.Y);
                Point(16, new Point3D(0, 0, 1));
                Point(17, Point3D.Zero);
                Pair(42, 50.0);
                Pair(45, viewport.ViewHeight);
                Pair(50, 0.0);
                Pair(51, 0.0);
                Pair(72, 1000);
                Pair(90, 32864);
            }
            else if (entity is DxfDimension.Linear dimension)
            {
                BeginEntity("DIMENSION", entity, owner, paperSpace, "AcDbDimension");
                Pair(2, dimensionBlockNames[dimension]);
                Point3D q1 = dimension.GetDimensionLinePoint(dimension.ExtensionLine1StartPoint);
                Point3D q2 = dimension.GetDimensionLinePoint(dimension.ExtensionLine2StartPoint);
                Point(10, q2);
                Point(11, q1 + (q2 - q1) * 0.5);
                Pair(70, 32);
                Pair(1, string.Empty);
                if (dimension.TextRotation != 0.0)
                {
                    Pair(53, dimension.TextRotation * 180.0 / System.Math.PI);
                }
                Pair(3, dimension.DimensionStyle.Name);
                Pair(100, "AcDbAlignedDimension");
                Point(13, dimension.ExtensionLine1StartPoint);
                Point(14, dimension.ExtensionLine2StartPoint);
                Pair(50, dimension.Rotation * 180.0 / System.Math.PI);
                Pair(100, "AcDbRotatedDimension");
            }
            else if (entity is DxfHatch hatch)
            {
                WriteHatch(hatch, owner, paperSpace);
            }
        }

        private void WriteHatch(DxfHatch hatch, string owner, bool paperSpace)
        {
            BeginEntity("HATCH", hatch, owner, paperSpace, "AcDbHatch");
            Point(10, new Point3D(0, 0, hatch.Elevation));
            Point(210, new Point3D(0, 0, 1));
            Pair(2, hatch.Pattern == null ? "SOLID" : "_USER");
            Pair(70, hatch.Pattern == null ? 1 : 0);
            Pair(71, 0);
            // Boundary paths without polyline data are left out, and polyline paths are written
            // without bulges (72 is 0). CadLib also writes edge-type boundaries and vertex bulges.
            List<DxfHatch.BoundaryPath> paths = hatch.BoundaryPaths.Where(p => p.PolylineData != null).ToList();
            Pair(91, paths.Count);
            foreach (DxfHatch.BoundaryPath path in paths)
            {
                Pair(92, (int)BoundaryPathType.Polyline);
                Pair(72, 0);
                Pair(73, path.PolylineData.Closed ? 1 : 0);
                Pair(93, path.PolylineData.Vertices.Count);
                foreach (Point2D vertex in path.PolylineData.Vertices)
                {
                    Pair(10, vertex.X);
                    Pair(20, vertex.Y);
                }
                Pair(97, 0);
            }
            Pair(75, 0);
            Pair(76, hatch.Pattern == null ? 1 : 0);
            if (hatch.Pattern != null)
            {
                Pair(52, 0.0);
                Pair(41, 1.0);
                Pair(77, 0);
                Pair(78, hatch.Pattern.Lines.Count);
                foreach (DxfPattern.Line patternLine in hatch.Pattern.Lines)
                {
                    Pair(53, patternLine.Angle * 180.0 / System.Math.PI);
                    Pair(43, patternLine.BasePoint.X);
                    Pair(44, patternLine.BasePoint.Y);
                    Pair(45, patternLine.Offset.X);
                    Pair(46, patternLine.Offset.Y);
                    // Dash lengths are never written (79 is 0), so each pattern line becomes
                    // continuous. The pattern angle (52) and scale (41) written above are fixed at
                    // 0 and 1, unlike CadLib, which writes the hatch's own values.
                    Pair(79, 0);
                }
            }
            Pair(98, 0);
        }

        private void BeginPolyline(DxfEntity entity, string owner, bool paperSpace, string subclass, int flags)
        {
            BeginEntity("POLYLINE", entity, owner, paperSpace, subclass);
            Pair(66, 1);
            Point(10, Point3D.Zero);
            Pair(70, flags);
        }

        private void BeginEntity(string type, DxfEntity entity, string owner, bool paperSpace, string subclass)
        {
            Pair(0, type);
            Pair(5, Handle(entity));
            WriteEntityCommon(entity, owner, paperSpace, entity.Color);
            Pair(100, subclass);
        }

        /// <summary>A VERTEX or SEQEND of a polyline, on the polyline's layer.</summary>
        private void BeginSubEntity(string type, DxfEntity parent, bool paperSpace, Color color)
        {
            Pair(0, type);
            Pair(5, NewHandle());
            WriteEntityCommon(parent, Handle(parent), paperSpace, color);
        }

        /// <summary>The owner, space, layer, line type and colour of an entity; a null entity (BLOCK, ENDBLK) is on layer "0".</summary>
        private void WriteEntityCommon(DxfEntity entity, string owner, bool paperSpace, Color color)
        {
            Pair(330, owner);
            Pair(100, "AcDbEntity");
            if (paperSpace)
            {
                Pair(67, 1);
            }
            Pair(8, entity != null && entity.Layer != null ? entity.Layer.Name : "0");
            if (entity != null && entity.LineType != null)
            {
                Pair(6, entity.LineType.Name);
            }
            ColorPairs(color);
        }

        /// <summary>The DXF colour index (the nearest of 1..9) and, for any other colour, the true colour.</summary>
        private void ColorPairs(Color color)
        {
            if (color.IsEmpty)
            {
                return;
            }
            int rgb = color.ToArgb() & 0xFFFFFF;
            // Black is colour 7 (shown black on white paper) with its true colour.
            int index = rgb == 0 ? 7 : Enumerable.Range(1, 9).OrderBy(i => Distance(AciColors[i], color)).First();
            Pair(62, index);
            if ((AciColors[index].ToArgb() & 0xFFFFFF) != rgb)
            {
                Pair(420, rgb);
            }
        }

        private static int Distance(Color a, Color b)
        {
            return System.Math.Abs(a.R - b.R) + System.Math.Abs(a.G - b.G) + System.Math.Abs(a.B - b.B);
        }

        internal static Color GetAciColor(int index)
        {
            index = System.Math.Abs(index);
            // Indexes 10 to 255 all map to white in this stub, and 0 and 256 (by block, by layer)
            // map to Empty. CadLib returns the real colour for every ACI index.
            return index >= 1 && index < AciColors.Length ? AciColors[index] : index == 0 || index == 256 ? Color.Empty : Color.White;
        }

        private static string Escape(string value)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in value ?? string.Empty)
            {
                if (c > 126 || c == '\n' || c == '\r')
                {
                    builder.Append("\\U+").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        private string Handle(object item)
        {
            string handle;
            if (!handles.TryGetValue(item, out handle))
            {
                handle = NewHandle();
                handles[item] = handle;
            }
            return handle;
        }

        private string NewHandle()
        {
            return (nextHandle++).ToString("X", CultureInfo.InvariantCulture);
        }

        private void Point(int code, Point3D point)
        {
            Pair(code, point.X);
            Pair(code + 10, point.Y);
            Pair(code + 20, point.Z);
        }

        private void Pair(int code, double value)
        {
            Pair(code, value.ToString("R", CultureInfo.InvariantCulture));
        }

        private void Pair(int code, int value)
        {
            Pair(code, value.ToString(CultureInfo.InvariantCulture));
        }

        private void Pair(int code, string value)
        {
            output.Write(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            output.Write("\r\n");
            output.Write(value);
            output.Write("\r\n");
        }
    }
}
