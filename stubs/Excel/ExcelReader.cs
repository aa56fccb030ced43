// Stand-in for the Excel reader API that the program was written against (namespace Excel:
// ExcelReaderFactory, IExcelDataReader, ReadOption). It hands the reading on to the served
// ExcelDataReader 3.6.0 package and builds the DataSet itself: one DataTable per sheet, named
// after the sheet, with the first row as column names when IsFirstRowAsColumnNames is set.
// ExcelDataReader 3.x already gives dates as DateTime and has one read mode, so the OA-date flag
// and ReadOption change nothing.
using System.Data;
using System.IO;

namespace Excel
{
    public enum ReadOption
    {
        Strict
    }

    public interface IExcelDataReader
    {
        bool IsFirstRowAsColumnNames { get; set; }

        DataSet AsDataSet(bool convertOADateTime);

        void Close();
    }

    public static class ExcelReaderFactory
    {
        public static IExcelDataReader CreateBinaryReader(Stream fileStream, bool convertOADate, ReadOption readOption)
        {
            return new WorkbookReader(ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(fileStream));
        }

        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            return new WorkbookReader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }
    }

    internal class WorkbookReader : IExcelDataReader
    {
        private readonly ExcelDataReader.IExcelDataReader reader;

        public WorkbookReader(ExcelDataReader.IExcelDataReader reader)
        {
            this.reader = reader;
        }

        public bool IsFirstRowAsColumnNames { get; set; }

        public DataSet AsDataSet(bool convertOADateTime)
        {
            DataSet workbook = new DataSet();
            do
            {
                DataTable sheet = workbook.Tables.Add(reader.Name);
                bool header = IsFirstRowAsColumnNames;
                while (reader.Read())
                {
                    for (int i = sheet.Columns.Count; i < reader.FieldCount; i++)
                    {
                        string name = header ? System.Convert.ToString(reader.GetValue(i)) : "";
                        sheet.Columns.Add(name == "" || sheet.Columns.Contains(name) ? "Column" + i : name, typeof(object));
                    }
                    if (!header)
                    {
                        DataRow row = sheet.NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[i] = reader.GetValue(i) ?? System.DBNull.Value;
                        }
                        sheet.Rows.Add(row);
                    }
                    header = false;
                }
            }
            while (reader.NextResult());
            return workbook;
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
