using System;
using System.Data;
using System.IO;
using las.foundation.ExcelWT;

// Fills an .xls from a DataView: mono ExportToExcel.exe [output.xls]
class Program
{
	static void Main(string[] args)
	{
		string path = Path.GetFullPath(args.Length > 0 ? args[0] : "ExportToExcel.xls");
		DataTable dt = new DataTable();
		dt.Columns.Add("编号", typeof(string));
		dt.Columns.Add("金额", typeof(double));
		dt.Columns.Add("日期", typeof(DateTime));
		dt.Rows.Add("0001", 12.5, new DateTime(2026, 12, 1));
		dt.Rows.Add("0002", 30, new DateTime(2026, 12, 2));
		dt.Rows.Add("0003", 7.25, new DateTime(2026, 12, 3));
		try
		{
			// CreateExcel starts the output from its template C:\MyTemplate.xls (under Mono, a file of that
			// name in the working directory); the blank Template.xls beside this program goes there if missing.
			if (!File.Exists(@"C:\MyTemplate.xls"))
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template.xls"), @"C:\MyTemplate.xls");
			ExportToExcel export = new ExportToExcel();
			export.DV = dt.DefaultView;
			export.Title = "导出示例";
			export.OutFilePath = path;
			export.CreateExcel();
			Console.WriteLine(path);
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
		}
	}
}
