// Stand-in for Excel's automation objects, which need Excel and COM, neither of which runs here.
// It holds only the members that las.foundation.ExcelWT calls; workbooks are read and written
// as .xls files through NPOI (HSSF). Alignment, colours, fonts, Select and AutoFit only keep what
// they are given.
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Excel
{
	public enum XlSaveAsAccessMode { xlExclusive }
	public enum XlVAlign { xlVAlignCenter }
	public enum XlHAlign { xlHAlignCenter, xlHAlignCenterAcrossSelection }

	public class Application
	{
		private readonly Workbooks workbooks = new Workbooks();
		public bool Visible { get; set; }
		public bool DisplayAlerts { get; set; }
		public Workbooks Workbooks { get { return workbooks; } }
		public void Quit() { }
	}

	public class ApplicationClass : Application { }

	public class Workbooks
	{
		private readonly List<Workbook> books = new List<Workbook>();

		public Workbook this[int index] { get { return books[index - 1]; } }

		/// <summary>A new workbook, from the template file when it exists, else with one blank sheet.</summary>
		public Workbook Add(object template)
		{
			string path = template as string;
			HSSFWorkbook book;
			if (path != null && File.Exists(path))
				book = Read(path);
			else
			{
				book = new HSSFWorkbook();
				book.CreateSheet("Sheet1");
			}
			return Keep(new Workbook(book, null));
		}

		/// <summary>Opens the .xls at filename; the other arguments are Excel's options and are not read.</summary>
		public Workbook Open(string filename, params object[] options)
		{
			return Keep(new Workbook(Read(filename), filename));
		}

		private Workbook Keep(Workbook book)
		{
			books.Add(book);
			return book;
		}

		private static HSSFWorkbook Read(string path)
		{
			using (FileStream fs = File.OpenRead(path))
				return new HSSFWorkbook(fs);
		}
	}

	public class Workbook
	{
		private readonly HSSFWorkbook book;
		private readonly string path;

		internal Workbook(HSSFWorkbook book, string path)
		{
			this.book = book;
			this.path = path;
		}

		public Sheets Worksheets { get { return new Sheets(book); } }
		public object ActiveSheet { get { return new Worksheet(book, book.GetSheetAt(book.ActiveSheetIndex)); } }

		public void Save()
		{
			WriteTo(book, path);
		}

		/// <summary>Writes the workbook to filename, or to its own path, when saveChanges is true.</summary>
		public void Close(object saveChanges, object filename, object routeWorkbook)
		{
			if (true.Equals(saveChanges))
				WriteTo(book, filename as string ?? path);
		}

		internal static void WriteTo(HSSFWorkbook book, string path)
		{
			using (FileStream fs = File.Create(path))
				book.Write(fs);
		}
	}

	public class Sheets
	{
		private readonly HSSFWorkbook book;
		internal Sheets(HSSFWorkbook book) { this.book = book; }
		public object this[int index] { get { return new Worksheet(book, book.GetSheetAt(index - 1)); } }
	}

	public class Worksheet
	{
		private readonly HSSFWorkbook book;
		private readonly ISheet sheet;

		internal Worksheet(HSSFWorkbook book, ISheet sheet)
		{
			this.book = book;
			this.sheet = sheet;
		}

		public string Name
		{
			get { return sheet.SheetName; }
			set { book.SetSheetName(book.GetSheetIndex(sheet), value); }
		}

		public Range Cells { get { return new Range(sheet, 1, 1, 1, 1); } }

		public Range get_Range(object cell1, object cell2)
		{
			Range first = (Range)cell1, last = (Range)cell2;
			return new Range(sheet, first.Row, first.Column, last.LastRow, last.LastColumn);
		}

		/// <summary>Writes the workbook to filename; the other arguments are Excel's options and are not read.</summary>
		public void SaveAs(object filename, params object[] options)
		{
			Workbook.WriteTo(book, (string)filename);
		}
	}

	/// <summary>A block of cells, rows and columns counted from 1; its indexer counts from its top-left cell.</summary>
	public class Range
	{
		private readonly ISheet sheet;
		internal readonly int Row, Column, LastRow, LastColumn;
		private readonly Interior interior = new Interior();
		private readonly Font font = new Font();

		internal Range(ISheet sheet, int row, int column, int lastRow, int lastColumn)
		{
			this.sheet = sheet;
			Row = row;
			Column = column;
			LastRow = lastRow;
			LastColumn = lastColumn;
		}

		/// <summary>Setting a cell stores the value's text; a leading apostrophe marks text and is not stored.</summary>
		public object this[object row, object column]
		{
			get
			{
				int r = Row + (int)row - 1, c = Column + (int)column - 1;
				return new Range(sheet, r, c, r, c);
			}
			set
			{
				int r = Row + (int)row - 2, c = Column + (int)column - 2;
				IRow xRow = sheet.GetRow(r) ?? sheet.CreateRow(r);
				ICell cell = xRow.GetCell(c) ?? xRow.CreateCell(c);
				string text = value == null ? null : value.ToString();
				cell.SetCellValue(text != null && text.StartsWith("'") ? text.Substring(1) : text);
			}
		}

		public object HorizontalAlignment { get; set; }
		public Interior Interior { get { return interior; } }
		public Font Font { get { return font; } }
		public Range Columns { get { return this; } }
		public void Select() { }
		public void AutoFit() { }
	}

	public class Interior
	{
		public object ColorIndex { get; set; }
	}

	public class Font
	{
		public object Bold { get; set; }
		public object Size { get; set; }
	}
}
