using System;
using System.Data;
using System.IO;
using las.foundation.ExcelWT;
using NPOI.HSSF.UserModel;
using Xunit;

public class ExportToExcelTests
{
	[Fact]
	public void CreateExcelFillsTitleHeadersRowsAndTotal()
	{
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
		var blank = new HSSFWorkbook();
		blank.CreateSheet("Sheet1");
		using (var fs = File.Create(path))
			blank.Write(fs);
		var table = new DataTable();
		table.Columns.Add("编号", typeof(string));
		table.Columns.Add("金额", typeof(double));
		table.Columns.Add("日期", typeof(DateTime));
		table.Rows.Add("007", 12.5, new DateTime(2026, 12, 1, 8, 30, 0));
		table.Rows.Add("008", 30.0, new DateTime(2026, 12, 2));
		var export = new ExportToExcel { DV = table.DefaultView, Title = "标题", OutFilePath = path };

		// Mono's Marshal.ReleaseComObject refuses objects that are not COM objects; the file is saved before.
		Assert.Throws<ArgumentException>(() => export.CreateExcel());

		HSSFWorkbook book;
		using (var fs = File.OpenRead(path))
			book = new HSSFWorkbook(fs);
		File.Delete(path);
		var sheet = book.GetSheetAt(0);
		Func<int, int, string> text = (row, col) => sheet.GetRow(row - 1).GetCell(col - 1).StringCellValue;
		Assert.Equal("标题", text(2, 2));
		Assert.Equal(new[] { "编号", "金额", "日期" }, new[] { text(4, 6), text(4, 7), text(4, 8) });
		Assert.Equal(new[] { "007", "12.5", "2026-12-01" }, new[] { text(15, 2), text(15, 3), text(15, 4) });
		Assert.Equal("008", text(16, 2));
		Assert.Equal("合计", text(17, 2));
		Assert.Equal(16, sheet.LastRowNum);
	}
}
