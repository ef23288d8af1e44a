using System;
using System.Data;
using System.IO;
using las.foundation.ExcelWT;
using NPOI.HSSF.UserModel;
using Xunit;

public class ExportToExcelTests
{
	// CreateExcel starts each report from its template C:\MyTemplate.xls; under Mono that is a file
	// of that name in the working directory.
	const string Template = @"C:\MyTemplate.xls";

	[Fact]
	public void CreateExcelFillsTitleHeadersRowsAndTotalFromAFreshTemplate()
	{
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
		var blank = new HSSFWorkbook();
		blank.CreateSheet("Sheet1");
		using (var fs = File.Create(Template))
			blank.Write(fs);
		var table = new DataTable();
		table.Columns.Add("编号", typeof(string));
		table.Columns.Add("金额", typeof(double));
		table.Columns.Add("日期", typeof(DateTime));
		table.Rows.Add("007", 12.5, new DateTime(2026, 12, 1, 8, 30, 0));
		table.Rows.Add("008", 30.0, null);
		var export = new ExportToExcel { DV = table.DefaultView, Title = "标题", OutFilePath = path };
		try
		{
			// Mono's Marshal.ReleaseComObject refuses objects that are not COM objects; the file is saved before.
			Assert.Throws<ArgumentException>(() => export.CreateExcel());
			// A second report to the same file starts again from the template.
			table.Rows.RemoveAt(1);
			Assert.Throws<ArgumentException>(() => export.CreateExcel());
			// With no view the fill fails, and the releases still run: Mono's refusal shows it.
			string other = path + ".xls";
			Assert.Throws<ArgumentException>(() => new ExportToExcel { OutFilePath = other }.CreateExcel());
			File.Delete(other);
		}
		finally
		{
			File.Delete(Template);
		}

		HSSFWorkbook book;
		using (var fs = File.OpenRead(path))
			book = new HSSFWorkbook(fs);
		File.Delete(path);
		var sheet = book.GetSheetAt(0);
		Func<int, int, string> text = (row, col) => sheet.GetRow(row - 1).GetCell(col - 1).StringCellValue;
		Assert.Equal("标题", text(2, 2));
		Assert.Equal(new[] { "编号", "金额", "日期" }, new[] { text(4, 2), text(4, 3), text(4, 4) });
		Assert.Equal(new[] { "007", "12.5", "2026-12-01" }, new[] { text(15, 2), text(15, 3), text(15, 4) });
		Assert.Equal("合计", text(16, 2));
		Assert.Equal(15, sheet.LastRowNum);
	}
}
