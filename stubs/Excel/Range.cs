// Stand-in for Microsoft.Office.Interop.Excel (the Excel host program, which these machines
// lack): the Range of cells the program reads, written from the program's own calls
// (GetDataArray in ImportFromExcelForm), not from the real interop assembly. A Range here is a
// fixed set of rectangles of one sheet of a read-only workbook, so it may be read from any
// thread.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// One or more rectangles (areas) of cells of one sheet. Rows, Columns and Cells return the
    /// same cells, counted as rows, columns or cells.
    /// </summary>
    public class Range
    {
        readonly Sheet _sheet;
        readonly Area[] _areas;
        readonly Counting _counting;

        internal Range(Sheet sheet, Area[] areas)
            : this(sheet, areas, Counting.Cells)
        {
        }

        Range(Sheet sheet, Area[] areas, Counting counting)
        {
            _sheet = sheet;
            _areas = areas;
            _counting = counting;
        }

        /// <summary>The separate rectangles of the range.</summary>
        public Areas Areas => new Areas(_areas.Length);

        /// <summary>The same cells, counted by rows (of the first area).</summary>
        public Range Rows => new Range(_sheet, _areas, Counting.Rows);

        /// <summary>The same cells, counted by columns (of the first area).</summary>
        public Range Columns => new Range(_sheet, _areas, Counting.Columns);

        /// <summary>The same cells, counted by cells.</summary>
        public Range Cells => new Range(_sheet, _areas, Counting.Cells);

        /// <summary>Number of rows or columns of the first area, or of cells in all areas,
        /// following how this range was reached (Rows, Columns, or otherwise).</summary>
        public int Count
        {
            get
            {
                switch (_counting)
                {
                    case Counting.Rows:
                        return _areas[0].RowCount;
                    case Counting.Columns:
                        return _areas[0].ColumnCount;
                    default:
                        int count = 0;
                        foreach (Area area in _areas)
                            count += area.RowCount * area.ColumnCount;
                        return count;
                }
            }
        }

        /// <summary>
        /// The values of the first area: for one cell the value itself, otherwise an
        /// object[rows, columns] indexed from 1. Numbers and dates are double, text is string,
        /// booleans are bool, empty cells are null.
        /// </summary>
        public object Value2
        {
            get
            {
                Area area = _areas[0];
                if (area.RowCount == 1 && area.ColumnCount == 1)
                    return _sheet.Value2(area.Row, area.Column);
                object[,] values = (object[,])Array.CreateInstance(typeof(object),
                    new[] { area.RowCount, area.ColumnCount }, new[] { 1, 1 });
                for (int r = 0; r < area.RowCount; r++)
                {
                    for (int c = 0; c < area.ColumnCount; c++)
                        values[r + 1, c + 1] = _sheet.Value2(area.Row + r, area.Column + c);
                }
                return values;
            }
        }

        /// <summary>
        /// The address in A1 style, areas separated by commas, e.g. "A2:A11" when both
        /// absolute flags are false (0) and "$A$2:$A$11" when they are true or null.
        /// <paramref name="External"/> true prefixes "[book]sheet!". <paramref name="RelativeTo"/>
        /// matters only for R1C1 style and is ignored.
        /// </summary>
        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle,
                                  object External, object RelativeTo)
        {
            bool rowAbsolute = Flag(RowAbsolute, true);
            bool columnAbsolute = Flag(ColumnAbsolute, true);
            StringBuilder address = new StringBuilder();
            if (Flag(External, false))
            {
                string sheetName = _sheet.Name;
                foreach (char ch in sheetName)
                {
                    if (!Char.IsLetterOrDigit(ch) && ch != '_' && ch != '.')
                    {
                        sheetName = "'" + sheetName.Replace("'", "''") + "'";
                        break;
                    }
                }
                address.Append('[').Append(_sheet.Workbook.Name).Append(']').Append(sheetName).Append('!');
            }
            for (int i = 0; i < _areas.Length; i++)
            {
                Area area = _areas[i];
                if (i > 0)
                    address.Append(',');
                AppendCell(address, area.Row, area.Column, rowAbsolute, columnAbsolute);
                if (area.RowCount > 1 || area.ColumnCount > 1)
                {
                    address.Append(':');
                    AppendCell(address, area.Row + area.RowCount - 1, area.Column + area.ColumnCount - 1,
                               rowAbsolute, columnAbsolute);
                }
            }
            return address.ToString();
        }

        /// <summary>Column letters of a 1-based column number: 1 is A, 26 is Z, 27 is AA.</summary>
        internal static string ColumnName(int column)
        {
            StringBuilder name = new StringBuilder();
            while (column > 0)
            {
                int digit = (column - 1) % 26;
                name.Insert(0, (char)('A' + digit));
                column = (column - 1) / 26;
            }
            return name.ToString();
        }

        static void AppendCell(StringBuilder address, int row, int column, bool rowAbsolute, bool columnAbsolute)
        {
            if (columnAbsolute)
                address.Append('$');
            address.Append(ColumnName(column));
            if (rowAbsolute)
                address.Append('$');
            address.Append(row);
        }

        // Optional COM-style argument: null or Type.Missing takes the default, anything else
        // (0, 1, true, false) is read as a boolean.
        static bool Flag(object value, bool defaultValue)
        {
            if (value == null || value == Type.Missing)
                return defaultValue;
            return Convert.ToBoolean(value);
        }

        enum Counting
        {
            Cells,
            Rows,
            Columns
        }
    }

    /// <summary>The separate rectangles of a <see cref="Range"/>.</summary>
    public class Areas
    {
        internal Areas(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    /// <summary>A rectangle of cells; Row and Column are 1-based.</summary>
    internal struct Area
    {
        public int Row;
        public int Column;
        public int RowCount;
        public int ColumnCount;

        public Area(int row, int column, int rowCount, int columnCount)
        {
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        /// <summary>
        /// Splits a set of selected cells (0-based row and column) into rectangles: a
        /// rectangular selection gives one area, anything else several.
        /// </summary>
        public static Area[] FromCells(ICollection<KeyValuePair<int, int>> cells)
        {
            HashSet<long> left = new HashSet<long>();
            List<KeyValuePair<int, int>> ordered = new List<KeyValuePair<int, int>>(cells);
            foreach (KeyValuePair<int, int> cell in ordered)
                left.Add(Key(cell.Key, cell.Value));
            ordered.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : a.Value.CompareTo(b.Value));

            List<Area> areas = new List<Area>();
            foreach (KeyValuePair<int, int> cell in ordered)
            {
                int row = cell.Key, column = cell.Value;
                if (!left.Contains(Key(row, column)))
                    continue;
                int width = 1;
                while (left.Contains(Key(row, column + width)))
                    width++;
                int height = 1;
                while (RowFree(left, row + height, column, width))
                    height++;
                for (int r = row; r < row + height; r++)
                {
                    for (int c = column; c < column + width; c++)
                        left.Remove(Key(r, c));
                }
                areas.Add(new Area(row + 1, column + 1, height, width));
            }
            return areas.ToArray();
        }

        static bool RowFree(HashSet<long> left, int row, int column, int width)
        {
            for (int c = column; c < column + width; c++)
            {
                if (!left.Contains(Key(row, c)))
                    return false;
            }
            return true;
        }

        static long Key(int row, int column)
        {
            return ((long)row << 32) | (uint)column;
        }
    }
}
