// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO
{
    /// <summary>
    /// Reads an ASCII DXF file into a model: line types, layers, dimension styles, blocks, the
    /// model-space entities and the paper-space layouts with their entities and viewports. It
    /// reads the entity kinds DxfWriter writes (LINE, LWPOLYLINE, POLYLINE with its vertices,
    /// 3DFACE, TEXT, MTEXT, INSERT, VIEWPORT, linear DIMENSION, polyline-bounded HATCH); other
    /// entities are skipped.
    /// </summary>
    public class DxfReader
    {
        private readonly DxfModel model = new DxfModel();

        private DxfReader()
        {
        }

        public static DxfModel Read(Stream stream)
        {
            List<Record> records = Parse(stream);
            return new DxfReader().ReadModel(records);
        }

        private DxfModel ReadModel(List<Record> records)
        {
            Dictionary<string, List<Record>> sections = new Dictionary<string, List<Record>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, Record> headerVariables = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);
            List<Record> current = null;
            foreach (Record record in records)
            {
                if (record.Type == "SECTION")
                {
                    current = new List<Record>();
                    sections[record.Str(2)] = current;
                    if (record.Str(2) == "HEADER")
                    {
                        ReadHeaderVariables(record, headerVariables);
                    }
                }
                else if (record.Type == "ENDSEC")
                {
                    current = null;
                }
                else if (current != null)
                {
                    current.Add(record);
                }
            }
            List<Record> none = new List<Record>();
            List<Record> tables = sections.ContainsKey("TABLES") ? sections["TABLES"] : none;

            // Tables.
            Dictionary<string, string> blockRecordNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> layoutBlockRecordNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Record record in tables)
            {
                string name = record.Str(2);
                switch (record.Type)
                {
                    case "LTYPE":
                        if (!DxfWriter.IsBuiltInLineType(name))
                        {
                            DxfLineType lineType;
                            double[] pattern = record.All(49).Select(Parse).ToArray();
                            if (model.LineTypes.TryGetValue(name, out lineType))
                            {
                                lineType.Pattern = pattern;
                            }
                            else
                            {
                                model.LineTypes.Add(lineType = new DxfLineType(name, pattern));
                            }
                            lineType.Description = record.Str(3) ?? string.Empty;
                        }
                        break;
                    case "LAYER":
                        // Only the layer colour is taken from the LAYER record. CadLib's reader
                        // also keeps a layer's line type, line weight and its on, frozen and
                        // locked state.
                        GetLayer(name).Color = ReadColor(record, Color.White);
                        break;
                    case "DIMSTYLE":
                        DxfDimensionStyle style;
                        if (!model.DimensionStyles.TryGetValue(name, out style))
                        {
                            model.DimensionStyles.Add(style = new DxfDimensionStyle(model) { Name = name });
                        }
                        style.ScaleFactor = record.Dbl(40, style.ScaleFactor);
                        style.ArrowSize = record.Dbl(41, style.ArrowSize);
                        style.ExtensionLineOffset = record.Dbl(42, style.ExtensionLineOffset);
                        style.ExtensionLineExtension = record.Dbl(44, style.ExtensionLineExtension);
                        style.TextHeight = record.Dbl(140, style.TextHeight);
                        style.LinearScaleFactor = record.Dbl(144, style.LinearScaleFactor);
                        style.TextGap = record.Dbl(147, style.TextGap);
                        style.TextInsideExtensions = record.Int(174, style.TextInsideExtensions ? 1 : 0) != 0;
                        style.DecimalPlaces = record.Int(271, style.DecimalPlaces);
                        style.LinearUnitFormat = (LinearUnitFormat)record.Int(277, (int)style.LinearUnitFormat);
                        break;
                    case "BLOCK_RECORD":
                        blockRecordNames[record.Str(5) ?? string.Empty] = name;
                        if (record.Str(340) != null)
                        {
                            layoutBlockRecordNames[record.Str(340)] = name;
                        }
                        break;
                }
            }

            // Header.
            Record variable;
            DxfDimensionStyle headerStyle;
            if (headerVariables.TryGetValue("$DIMSTYLE", out variable) && model.DimensionStyles.TryGetValue(variable.Str(2) ?? string.Empty, out headerStyle))
            {
                model.Header.DimensionStyle = headerStyle;
            }
            if (headerVariables.TryGetValue("$LTSCALE", out variable))
            {
                model.Header.LineTypeScale = variable.Dbl(40, 1.0);
            }
            bool paperSpaceActive = headerVariables.TryGetValue("$TILEMODE", out variable) && variable.Int(70, 1) == 0;

            // Blocks: all are created first, so that inserts can refer to blocks defined later.
            Dictionary<string, List<Record>> blockContents = new Dictionary<string, List<Record>>(StringComparer.OrdinalIgnoreCase);
            List<Record> blocksSection = sections.ContainsKey("BLOCKS") ? sections["BLOCKS"] : none;
            List<Record> content = null;
            foreach (Record record in blocksSection)
            {
                if (record.Type == "BLOCK")
                {
                    string name = record.Str(2) ?? string.Empty;
                    blockContents[name] = content = new List<Record>();
                    if (!IsLayoutBlock(name) && !name.StartsWith("*D", StringComparison.OrdinalIgnoreCase))
                    {
                        model.Blocks.Add(new DxfBlock(name) { BasePoint = record.Pt(10) });
                    }
                }
                else if (record.Type == "ENDBLK")
                {
                    content = null;
                }
                else if (content != null)
                {
                    content.Add(record);
                }
            }
            foreach (DxfBlock block in model.Blocks)
            {
                block.Entities.AddRange(ReadEntities(blockContents[block.Name]));
            }

            // Entities: paper space (code 67) belongs to the *Paper_Space layout.
            List<Record> entitiesSection = sections.ContainsKey("ENTITIES") ? sections["ENTITIES"] : none;
            List<Record> paperSpaceRecords = new List<Record>();
            List<Record> modelSpaceRecords = new List<Record>();
            bool inPaperSpace = false;
            foreach (Record record in entitiesSection)
            {
                if (record.Type != "VERTEX" && record.Type != "SEQEND")
                {
                    inPaperSpace = record.Int(67, 0) == 1;
                }
                (inPaperSpace ? paperSpaceRecords : modelSpaceRecords).Add(record);
            }
            model.Entities.AddRange(ReadEntities(modelSpaceRecords));

            // Layouts.
            List<Record> objects = sections.ContainsKey("OBJECTS") ? sections["OBJECTS"] : none;
            List<KeyValuePair<int, DxfLayout>> layouts = new List<KeyValuePair<int, DxfLayout>>();
            DxfLayout activeLayout = null;
            foreach (Record record in objects.Where(r => r.Type == "LAYOUT"))
            {
                Record layoutData = record.After("AcDbLayout");
                string blockRecordName;
                if (!blockRecordNames.TryGetValue(layoutData.Str(330) ?? string.Empty, out blockRecordName)
                    && !layoutBlockRecordNames.TryGetValue(record.Str(5) ?? string.Empty, out blockRecordName))
                {
                    continue;
                }
                if (string.Equals(blockRecordName, "*Model_Space", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                DxfLayout layout = new DxfLayout { Name = layoutData.Str(1), PaperSpace = true };
                bool isActive = string.Equals(blockRecordName, "*Paper_Space", StringComparison.OrdinalIgnoreCase);
                if (isActive)
                {
                    layout.Entities.AddRange(ReadEntities(paperSpaceRecords));
                    activeLayout = layout;
                }
                if (blockContents.ContainsKey(blockRecordName))
                {
                    layout.Entities.AddRange(ReadEntities(blockContents[blockRecordName]));
                }
                layouts.Add(new KeyValuePair<int, DxfLayout>(layoutData.Int(71, layouts.Count + 1), layout));
            }
            if (activeLayout == null && paperSpaceRecords.Count > 0)
            {
                // A file without layout objects still has one sheet.
                activeLayout = new DxfLayout { Name = "Layout1", PaperSpace = true };
                activeLayout.Entities.AddRange(ReadEntities(paperSpaceRecords));
                layouts.Add(new KeyValuePair<int, DxfLayout>(1, activeLayout));
            }
            foreach (KeyValuePair<int, DxfLayout> layout in layouts.OrderBy(l => l.Key))
            {
                model.Layouts.Add(layout.Value);
            }
            if (paperSpaceActive && activeLayout != null)
            {
                model.ActiveLayout = activeLayout;
            }
            return model;
        }

        private static bool IsLayoutBlock(string name)
        {
            return name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);
        }

        private static void ReadHeaderVariables(Record section, Dictionary<string, Record> variables)
        {
            Record variable = null;
            foreach (KeyValuePair<int, string> pair in section.Pairs)
            {
                if (pair.Key == 9)
                {
                    variables[pair.Value.Trim()] = variable = new Record("$");
                }
                else if (variable != null)
                {
                    variable.Pairs.Add(pair);
                }
            }
        }

        private List<DxfEntity> ReadEntities(List<Record> records)
        {
            List<DxfEntity> entities = new List<DxfEntity>();
            for (int i = 0; i < records.Count; i++)
            {
                DxfEntity entity = ReadEntity(records, ref i);
                if (entity != null)
                {
                    entities.Add(entity);
                }
            }
            return entities;
        }

        /// <summary>Reads the entity at records[i]; a POLYLINE also takes its VERTEX and SEQEND records.</summary>
        private DxfEntity ReadEntity(List<Record> records, ref int i)
        {
            Record r = records[i];
            DxfEntity entity;
            switch (r.Type)
            {
                case "LINE":
                    entity = new DxfLine(r.Pt(10), r.Pt(11));
                    break;
                case "LWPOLYLINE":
                    DxfLwPolyline lwPolyline = new DxfLwPolyline { Closed = (r.Int(70, 0) & 1) != 0, Elevation = r.Dbl(38, 0) };
                    double x = 0;
                    foreach (KeyValuePair<int, string> pair in r.Pairs)
                    {
                        if (pair.Key == 10)
                        {
                            x = Parse(pair.Value);
                        }
                        else if (pair.Key == 20)
                        {
                            lwPolyline.Vertices.Add(new Point2D(x, Parse(pair.Value)));
                        }
                    }
                    entity = lwPolyline;
                    break;
                case "POLYLINE":
                    List<Record> vertices = new List<Record>();
                    while (i + 1 < records.Count && records[i + 1].Type == "VERTEX")
                    {
                        vertices.Add(records[++i]);
                    }
                    if (i + 1 < records.Count && records[i + 1].Type == "SEQEND")
                    {
                        i++;
                    }
                    entity = ReadPolyline(r, vertices);
                    break;
                case "3DFACE":
                    entity = new Dxf3DFace(r.Pt(10), r.Pt(11), r.Pt(12), r.Pt(13));
                    break;
                case "TEXT":
                    DxfText text = new DxfText(Unescape(r.Str(1) ?? string.Empty), r.Pt(10), r.Dbl(40, 0));
                    text.Rotation = r.Dbl(50, 0) * System.Math.PI / 180.0;
                    text.HorizontalAlignment = (TextHorizontalAlignment)r.Int(72, 0);
                    text.VerticalAlignment = (TextVerticalAlignment)r.Int(73, 0);
                    if (r.Has(11))
                    {
                        text.AlignmentPoint2 = r.Pt(11);
                    }
                    entity = text;
                    break;
                case "MTEXT":
                    entity = new DxfMText(Unescape(string.Concat(r.All(3)) + (r.Str(1) ?? string.Empty)), r.Pt(10), r.Dbl(40, 0))
                    {
                        ReferenceRectangleWidth = r.Dbl(41, 0),
                        AttachmentPoint = r.Int(71, 1),
                        Rotation = r.Dbl(50, 0) * System.Math.PI / 180.0
                    };
                    break;
                case "INSERT":
                    DxfBlock block;
                    if (!model.Blocks.TryGetValue(r.Str(2) ?? string.Empty, out block))
                    {
                        return null;
                    }
                    entity = new DxfInsert(block, r.Pt(10));
                    break;
                case "VIEWPORT":
                    entity = new DxfViewport
                    {
                        Id = r.Int(69, 0),
                        Center = r.Pt(10),
                        Size = new Size2D(r.Dbl(40, 0), r.Dbl(41, 0)),
                        Status = r.Int(68, 0),
                        ViewCenter = new Point2D(r.Dbl(12, 0), r.Dbl(22, 0)),
                        ViewHeight = r.Dbl(45, 1)
                    };
                    break;
                case "DIMENSION":
                    // Only dimension type 0 (rotated linear) is read, and every other type returns
                    // null. This includes aligned (1), angular, diameter, radius and ordinate
                    // dimensions, which CadLib reads as their own dimension classes.
                    if ((r.Int(70, 0) & 7) != 0)
                    {
                        return null;
                    }
                    DxfDimensionStyle style;
                    if (!model.DimensionStyles.TryGetValue(r.Str(3) ?? string.Empty, out style))
                    {
                        style = model.Header.DimensionStyle;
                    }
                    entity = new DxfDimension.Linear(style)
                    {
                        ExtensionLine1StartPoint = r.Pt(13),
                        ExtensionLine2StartPoint = r.Pt(14),
                        DimensionLineLocation = r.Pt(10),
                        Rotation = r.Dbl(50, 0) * System.Math.PI / 180.0,
                        TextRotation = r.Dbl(53, 0) * System.Math.PI / 180.0
                    };
                    break;
                case "HATCH":
                    entity = ReadHatch(r.After("AcDbHatch"));
                    break;
                default:
                    return null;
            }
            ReadCommon(r, entity);
            return entity;
        }

        private DxfEntity ReadPolyline(Record polyline, List<Record> vertices)
        {
            int flags = polyline.Int(70, 0);
            if ((flags & 64) != 0)
            {
                DxfPolyfaceMesh mesh = new DxfPolyfaceMesh();
                foreach (Record vertex in vertices)
                {
                    int vertexFlags = vertex.Int(70, 0);
                    if ((vertexFlags & 64) != 0)
                    {
                        mesh.Vertices.Add(new DxfVertex3D(vertex.Pt(10)));
                    }
                    else if ((vertexFlags & 128) != 0)
                    {
                        List<DxfMeshFace.Corner> corners = new List<DxfMeshFace.Corner>();
                        for (int code = 71; code <= 74; code++)
                        {
                            int index = vertex.Int(code, 0);
                            if (index != 0 && System.Math.Abs(index) <= mesh.Vertices.Count)
                            {
                                corners.Add(new DxfMeshFace.Corner(mesh.Vertices[System.Math.Abs(index) - 1], index > 0));
                            }
                        }
                        mesh.Faces.Add(new DxfMeshFace(corners.ToArray()) { Color = ReadColor(vertex, Color.Empty) });
                    }
                }
                return mesh;
            }
            if ((flags & 8) != 0)
            {
                DxfPolyline3D polyline3D = new DxfPolyline3D { Closed = (flags & 1) != 0 };
                polyline3D.Vertices.AddRange(vertices.Select(v => new DxfVertex3D(v.Pt(10))));
                return polyline3D;
            }
            return new DxfPolyline2D(vertices.Select(v => new Point2D(v.Dbl(10, 0), v.Dbl(20, 0)))) { Closed = (flags & 1) != 0 };
        }

        private static DxfHatch ReadHatch(Record r)
        {
            DxfHatch hatch = new DxfHatch { Elevation = r.Dbl(30, 0) };
            bool solid = r.Int(70, 0) == 1;
            int j = 0;
            int pathCount = (int)r.Next(91, ref j);
            for (int p = 0; p < pathCount; p++)
            {
                int type = (int)r.Next(92, ref j);
                if ((type & 2) == 0)
                {
                    // Only polyline boundaries are read.
                    break;
                }
                // Bulge values (code 42) are stepped over and thrown away, so arc segments of a
                // polyline boundary come back as straight edges. CadLib keeps each boundary
                // vertex's bulge, and it also reads edge-type boundaries, which make this loop
                // stop.
                bool hasBulge = r.Next(72, ref j) != 0;
                bool closed = r.Next(73, ref j) != 0;
                int count = (int)r.Next(93, ref j);
                List<Point2D> points = new List<Point2D>();
                for (int k = 0; k < count; k++)
                {
                    double x = r.Next(10, ref j);
                    points.Add(new Point2D(x, r.Next(20, ref j)));
                    if (hasBulge)
                    {
                        r.Next(42, ref j);
                    }
                }
                hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath { PolylineData = new DxfHatch.BoundaryPath.Polyline(closed, points) });
            }
            if (!solid)
            {
                hatch.Pattern = new DxfPattern();
                int lineCount = (int)r.Next(78, ref j);
                for (int k = 0; k < lineCount; k++)
                {
                    DxfPattern.Line line = new DxfPattern.Line { Angle = r.Next(53, ref j) * System.Math.PI / 180.0 };
                    double baseX = r.Next(43, ref j);
                    line.BasePoint = new Point2D(baseX, r.Next(44, ref j));
                    double offsetX = r.Next(45, ref j);
                    line.Offset = new Vector2D(offsetX, r.Next(46, ref j));
                    int dashes = (int)r.Next(79, ref j);
                    for (int d = 0; d < dashes; d++)
                    {
                        // Dash lengths (code 49) are consumed only to keep j in step, so every
                        // pattern line reads back as continuous. CadLib's pattern lines keep their
                        // dash lengths.
                        r.Next(49, ref j);
                    }
                    hatch.Pattern.Lines.Add(line);
                }
            }
            return hatch;
        }

        private void ReadCommon(Record r, DxfEntity entity)
        {
            entity.Layer = GetLayer(r.Str(8) ?? "0");
            DxfLineType lineType;
            string lineTypeName = r.Str(6);
            if (lineTypeName != null && model.LineTypes.TryGetValue(lineTypeName, out lineType))
            {
                entity.LineType = lineType;
            }
            entity.Color = ReadColor(r, Color.Empty);
        }

        private DxfLayer GetLayer(string name)
        {
            DxfLayer layer;
            if (!model.Layers.TryGetValue(name, out layer))
            {
                model.Layers.Add(layer = new DxfLayer(name));
            }
            return layer;
        }

        /// <summary>The true colour (420) or else the colour index (62); by layer is Empty.</summary>
        private static Color ReadColor(Record r, Color byLayer)
        {
            if (r.Has(420))
            {
                return Color.FromArgb(255, Color.FromArgb(r.Int(420, 0)));
            }
            if (r.Has(62))
            {
                // GetAciColor knows only indexes 1 to 9 and gives white for 10 to 255. So a layer
                // or entity using such an index reads back as white here, whereas CadLib maps the
                // full 255-colour ACI palette.
                Color color = DxfWriter.GetAciColor(r.Int(62, 256));
                return color.IsEmpty ? byLayer : color;
            }
            return byLayer;
        }

        private static string Unescape(string value)
        {
            return Regex.Replace(value, @"\\U\+([0-9A-Fa-f]{4})", m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToString());
        }

        private static double Parse(string value)
        {
            return double.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>Splits the file into group code/value pairs and those into records, one per code 0.</summary>
        private static List<Record> Parse(Stream stream)
        {
            List<Record> records = new List<Record>();
            // This stub reads the file only as ASCII group code/value lines, so a binary DXF fails
            // to parse; CadLib's DxfReader also reads binary DXF.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
            {
                Record record = null;
                string codeLine;
                while ((codeLine = reader.ReadLine()) != null)
                {
                    string value = reader.ReadLine();
                    if (value == null || codeLine.Trim().Length == 0)
                    {
                        break;
                    }
                    int code = int.Parse(codeLine.Trim(), CultureInfo.InvariantCulture);
                    if (code == 0)
                    {
                        if (value.Trim() == "EOF")
                        {
                            break;
                        }
                        records.Add(record = new Record(value.Trim()));
                    }
                    else if (record != null)
                    {
                        record.Pairs.Add(new KeyValuePair<int, string>(code, value));
                    }
                }
            }
            return records;
        }

        /// <summary>An entity, table entry or object: its type and its group code/value pairs.</summary>
        private class Record
        {
            public readonly string Type;
            public readonly List<KeyValuePair<int, string>> Pairs = new List<KeyValuePair<int, string>>();

            public Record(string type)
            {
                Type = type;
            }

            public bool Has(int code)
            {
                return Pairs.Any(p => p.Key == code);
            }

            public string Str(int code)
            {
                foreach (KeyValuePair<int, string> pair in Pairs)
                {
                    if (pair.Key == code)
                    {
                        return code == 1 || code == 3 ? pair.Value : pair.Value.Trim();
                    }
                }
                return null;
            }

            public IEnumerable<string> All(int code)
            {
                return Pairs.Where(p => p.Key == code).Select(p => p.Value);
            }

            public double Dbl(int code, double defaultValue)
            {
                string value = Str(code);
                return value == null ? defaultValue : DxfReader.Parse(value);
            }

            public int Int(int code, int defaultValue)
            {
                string value = Str(code);
                return value == null ? defaultValue : (int)long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            public Point3D Pt(int code)
            {
                return new Point3D(Dbl(code, 0), Dbl(code + 10, 0), Dbl(code + 20, 0));
            }

            /// <summary>The pairs after the subclass marker "100 name".</summary>
            public Record After(string subclass)
            {
                Record result = new Record(Type);
                int start = Pairs.FindIndex(p => p.Key == 100 && p.Value.Trim() == subclass);
                result.Pairs.AddRange(start < 0 ? Pairs : Pairs.Skip(start + 1));
                return result;
            }

            /// <summary>The value of the next pair with this code from index j on; j moves past it.</summary>
            public double Next(int code, ref int j)
            {
                for (; j < Pairs.Count; j++)
                {
                    if (Pairs[j].Key == code)
                    {
                        return DxfReader.Parse(Pairs[j++].Value);
                    }
                }
                return 0;
            }
        }
    }
}
