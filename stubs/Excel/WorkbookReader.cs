// Stand-in for Microsoft.Office.Interop.Excel (the Excel host program, which these machines
// lack), written from the program's own calls in ImportFromExcelForm: this part reads a
// workbook file's cell values with ExcelDataReader, in place of Excel opening it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ExcelDataReader;
using ExcelDataReader.Exceptions;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The cell values of one sheet, as ExcelDataReader gives them.</summary>
    internal sealed class Sheet
    {
        readonly List<object[]> _rows;

        public Sheet(string name, List<object[]> rows, int columnCount)
        {
            Name = name;
            _rows = rows;
            ColumnCount = columnCount;
        }

        public string Name { get; }
        public Workbook Workbook { get; set; }
        public int RowCount => _rows.Count;
        public int ColumnCount { get; }

        /// <summary>The value as read; row and column are 1-based; null outside the data.</summary>
        public object Raw(int row, int column)
        {
            if (row < 1 || row > _rows.Count)
                return null;
            object[] cells = _rows[row - 1];
            return column >= 1 && column <= cells.Length ? cells[column - 1] : null;
        }

        /// <summary>The value as Excel's Value2 gives it: numbers and dates as double, text as
        /// string, booleans as bool, empty as null.</summary>
        public object Value2(int row, int column)
        {
            object value = Raw(row, column);
            switch (value)
            {
                case null:
                case string _:
                case double _:
                case bool _:
                    return value;
                case DateTime date:
                    return date.ToOADate();
                case TimeSpan time:
                    return time.TotalDays;
                case IConvertible number when IsNumber(number):
                    return number.ToDouble(CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>The text shown in the window for a cell.</summary>
        public string DisplayText(int row, int column)
        {
            object value = Raw(row, column);
            switch (value)
            {
                case null:
                    return String.Empty;
                case double number:
                    return number.ToString("G15", CultureInfo.CurrentCulture);
                case bool flag:
                    return flag ? "TRUE" : "FALSE";
                default:
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>Whether the cell holds a number or date, shown right-aligned as Excel does.</summary>
        public bool IsNumeric(int row, int column)
        {
            object value = Raw(row, column);
            return value is DateTime || value is TimeSpan || (value is IConvertible c && IsNumber(c));
        }

        static bool IsNumber(IConvertible value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>Reads every sheet of an .xlsx, .xls (or .csv, or other delimited text) file.</summary>
    internal static class WorkbookReader
    {
        public static Workbook Read(string fullName)
        {
            List<Sheet> sheets = new List<Sheet>();
            bool csv = IsCsv(fullName);
            using (FileStream stream = File.Open(fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = csv ? ExcelReaderFactory.CreateCsvReader(stream)
                                                 : OpenWorkbookOrText(stream, out csv))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    int columnCount = 0;
                    while (reader.Read())
                    {
                        object[] cells = new object[reader.FieldCount];
                        for (int i = 0; i < cells.Length; i++)
                        {
                            object value = reader.GetValue(i);
                            if (csv)
                                value = FromText(value as string);
                            cells[i] = value;
                        }
                        rows.Add(cells);
                        columnCount = Math.Max(columnCount, cells.Length);
                    }
                    string name = String.IsNullOrEmpty(reader.Name)
                        ? (csv ? Path.GetFileNameWithoutExtension(fullName) : "Sheet" + (sheets.Count + 1))
                        : reader.Name;
                    sheets.Add(new Sheet(name, rows, columnCount));
                } while (reader.NextResult());
            }
            return new Workbook(fullName, sheets);
        }

        // A file that is no workbook is read as delimited text (the separator is detected), as
        // Excel opens a text file such as a tab-separated export named .xls.
        static IExcelDataReader OpenWorkbookOrText(FileStream stream, out bool csv)
        {
            csv = false;
            try
            {
                return ExcelReaderFactory.CreateReader(stream);
            }
            catch (HeaderException)
            {
                csv = true;
                stream.Position = 0;
                return ExcelReaderFactory.CreateCsvReader(stream);
            }
        }

        static bool IsCsv(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            return String.Equals(extension, ".csv", StringComparison.OrdinalIgnoreCase)
                || String.Equals(extension, ".txt", StringComparison.OrdinalIgnoreCase);
        }

        // CSV fields are text; as Excel does, numbers in the current culture's format become
        // numbers and empty fields become empty cells.
        static object FromText(string text)
        {
            if (String.IsNullOrEmpty(text))
                return null;
            double number;
            if (Double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number))
                return number;
            return text;
        }
    }
}
