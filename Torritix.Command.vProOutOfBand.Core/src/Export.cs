/*
 * Writes a set of DataTables to a new .xlsx workbook, one worksheet per ExportSection in
 * enumeration order. ExportSection carries the sheet name, the table and option flags.
 * SaveSpreadsheetFile creates the package, registers each sheet in the workbook and then streams
 * that sheet's rows with OpenXmlWriter. A header row of column names is written only when
 * IncludeHeaders is set.
 */
using System.Collections.Generic;
using System.Data;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Torritix.Command.vProOutOfBand.Core
{
    public class ExportSection
    {
        public ExportSection()
        {
            // Headers stay off unless a caller sets IncludeHeaders.
            this.Options = ExportOptions.None;
        }

        public string Name { get; set; }
        public DataTable Data { get; set; }
        public ExportOptions Options { get; set; }
    }

    public class Export
    {
        public void SaveSpreadsheetFile(string path, IEnumerable<ExportSection> list)
        {
            // The package is written out when the using block disposes the document, after every
            // section has been streamed.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                Sheets sheets = workbookPart.Workbook.AppendChild(new Sheets());
                // Sheet ids start at 1 and rise by one per section, so the third section gets
                // SheetId 3.
                uint sheetNumber = 1;

                foreach (var section in list)
                {
                    WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    string relationshipId = document.WorkbookPart.GetIdOfPart(worksheetPart);
                    Sheet sheet = new Sheet() { Id = relationshipId, SheetId = sheetNumber++, Name = section.Name };
                    sheets.Append(sheet);

                    // Streams the worksheet XML straight into the part. Start and end calls must
                    // stay balanced and nested as Worksheet, SheetData, Row.
                    OpenXmlWriter writer = OpenXmlWriter.Create(worksheetPart);
                    writer.WriteStartElement(new Worksheet());

                    writer.WriteStartElement(new SheetData());

                    if (section.Options.HasFlag(ExportOptions.IncludeHeaders))
                    {
                        writer.WriteStartElement(new Row());
                        foreach (DataColumn col in section.Data.Columns)
                        {
                            writer.WriteElement(new Cell()
                            {
                                CellValue = new CellValue(col.ColumnName),
                                DataType = new EnumValue<CellValues>(CellValues.String)
                            });
                        }
                        writer.WriteEndElement(); // Row
                    }

                    foreach (DataRow row in section.Data.Rows)
                    {
                        writer.WriteStartElement(new Row());
                        for (int i = 0; i < row.ItemArray.Length; i++)
                        {
                            CellValues dataType = CellValues.String;
                            // Every value becomes a string cell. Convert.ToString turns 42 into
                            // "42" and DBNull into an empty string, so numbers and dates arrive as
                            // text.
                            string text = System.Convert.ToString(row.ItemArray[i]);

                            writer.WriteElement(new Cell()
                            {
                                CellValue = new CellValue(text),
                                DataType = new EnumValue<CellValues>(dataType)
                            });
                        }

                        writer.WriteEndElement(); // Row
                    }

                    writer.WriteEndElement(); // SheetData

                    writer.WriteEndElement(); // Worksheet

                    // Closing flushes this worksheet before the next section opens its own writer.
                    writer.Close();
                }
            }
        }
    }
}
