/*
 * Reads and writes .xls workbooks through NPOI's HSSF model, with a singleton factory that hands
 * out a new manager on each call. A caller sets the properties, calls OpenCreate, picks a sheet
 * with ActiveSheet, fills it with Write, ReWrite or WriteCell, and saves with Close. Until Close,
 * all changes live only in the workbook and sheet fields. SetValue is the one path by which values
 * reach cells.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using las.foundation.Interfaces;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace las.foundation.ExcelManager
{
	public class ExcelManagerFactory
	{
		private static ExcelManagerFactory instance = new ExcelManagerFactory();

		public static ExcelManagerFactory Instance()
		{
			return instance;
		}

		public IExcelManager CreateExcelManager()
		{
			return new CExcelManager();
		}
	}

	/// <summary>
	/// 通过NPOI(HSSF)读写.xls文件的IExcelManager。
	/// </summary>
	public class CExcelManager : IExcelManager
	{
		private string filePath;
		private DataSet dataSource;
		private string title;
		private Color backColor;
		private Color foreColor;
		private Font font;
		/// <summary>
		/// With the default None, ReWrite starts at the first row whatever start row it is given.
		/// </summary>
		private EnumType.WriteType writeType = EnumType.WriteType.None;
		private string sheetName;
		private HSSFWorkbook workbook;
		private ISheet sheet;

		public string FilePath { get { return filePath; } set { filePath = value; } }
		public DataSet DataSource { get { return dataSource; } set { dataSource = value; } }
		public string Title { get { return title; } set { title = value; } }
		public Color BackColor { get { return backColor; } set { backColor = value; } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; } }
		public Font Font { get { return font; } set { font = value; } }
		public EnumType.WriteType WriteType { get { return writeType; } set { writeType = value; } }
		public string SheetName { get { return sheetName; } set { sheetName = value; } }

		/// <summary>
		/// 打开FilePath处已有的文件，否则在FilePath新建文件和工作簿。已打开的工作簿保持打开，未保存的内容不丢失。
		/// </summary>
		public void OpenCreate()
		{
			// This keeps an open workbook's unsaved edits; Close clears the field, so the next
			// call reads the file again.
			if (workbook != null)
				return;
			if (File.Exists(filePath))
			{
				using (FileStream fs = File.OpenRead(filePath))
					workbook = new HSSFWorkbook(fs);
			}
			else
			{
				File.Create(filePath).Close();
				workbook = new HSSFWorkbook();
			}
		}

		/// <summary>
		/// 第index个Sheet成为写入的Sheet，不足时补足；SheetName不为空时以其命名该Sheet。
		/// </summary>
		public void ActiveSheet(EnumType.SheetIndex index)
		{
			int n = (int)index;
			// Index 3 on a one-sheet workbook adds Sheet2 and Sheet3, so sheet n - 1 exists
			// afterwards.
			while (workbook.NumberOfSheets < n)
				workbook.CreateSheet("Sheet" + (workbook.NumberOfSheets + 1));
			if (!string.IsNullOrEmpty(sheetName))
				workbook.SetSheetName(n - 1, sheetName);
			sheet = workbook.GetSheetAt(n - 1);
			workbook.SetActiveSheet(n - 1);
		}

		public void Write()
		{
			ReWrite(1);
		}

		/// <summary>
		/// 写入DataSource的第一个表：标题行(有标题时)、列名行、数据行。位置由WriteType决定。
		/// </summary>
		public void ReWrite(int startRow)
		{
			if (sheet == null)
				ActiveSheet(EnumType.SheetIndex.Sheet1);
			DataTable dt = dataSource.Tables[0];
			// This is the number of rows the block takes, which is also how far Insert shifts
			// rows: three data rows plus the header and a title give 5.
			int count = dt.Rows.Count + 1 + (string.IsNullOrEmpty(title) ? 0 : 1);
			int r = startRow - 1;
			// ReWrite keeps r at startRow - 1 and overwrites cells there; no mode removes existing
			// rows below the written block.
			if (writeType == EnumType.WriteType.None)
				r = 0;
			else if (writeType == EnumType.WriteType.Append)
				r = sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1;
			else if (writeType == EnumType.WriteType.Insert && sheet.PhysicalNumberOfRows > 0 && r <= sheet.LastRowNum)
				sheet.ShiftRows(r, sheet.LastRowNum, count);

			if (!string.IsNullOrEmpty(title))
				SetValue(r++, 0, title);
			for (int c = 0; c < dt.Columns.Count; c++)
				SetValue(r, c, dt.Columns[c].ColumnName);
			foreach (DataRow dr in dt.Rows)
			{
				r++;
				for (int c = 0; c < dt.Columns.Count; c++)
					SetValue(r, c, dr[c]);
			}
		}

		public void WriteCell(int row, int col, string value)
		{
			ICell cell = SetValue(row - 1, col - 1, value);
			HSSFPalette palette = workbook.GetCustomPalette();
			// Font must be set before this call; each call makes a new font and style for its one
			// cell.
			IFont f = workbook.CreateFont();
			f.FontName = font.Name;
			f.FontHeightInPoints = font.SizeInPoints;
			f.IsBold = font.Bold;
			f.IsItalic = font.Italic;
			// Colours go to the nearest entry of the workbook's indexed palette, e.g. Color.Red to
			// HSSF red.
			f.Color = palette.FindSimilarColor(foreColor.R, foreColor.G, foreColor.B).Indexed;
			ICellStyle style = workbook.CreateCellStyle();
			style.SetFont(f);
			style.FillForegroundColor = palette.FindSimilarColor(backColor.R, backColor.G, backColor.B).Indexed;
			style.FillPattern = FillPattern.SolidForeground;
			cell.CellStyle = style;
		}

		/// <summary>
		/// 保存至FilePath并释放工作簿。
		/// </summary>
		public void Close()
		{
			if (workbook == null)
				return;
			// File.Create truncates the file, so the in-memory workbook replaces its whole
			// contents.
			using (FileStream fs = File.Create(filePath))
				workbook.Write(fs);
			workbook = null;
			sheet = null;
		}

		private ICell SetValue(int row, int col, object value)
		{
			IRow xr = sheet.GetRow(row) ?? sheet.CreateRow(row);
			ICell cell = xr.GetCell(col) ?? xr.CreateCell(col);
			// Numeric types become numbers, e.g. 33 is stored as 33.0; strings, dates, DBNull and
			// the rest become their ToString text, so DBNull gives empty text and a null value
			// throws.
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					cell.SetCellValue(Convert.ToDouble(value));
					break;
				default:
					cell.SetCellValue(value.ToString());
					break;
			}
			return cell;
		}
	}
}
