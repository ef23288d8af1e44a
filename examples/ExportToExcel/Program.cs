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
			// CreateExcel copies its own template only when the output does not exist yet.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template.xls"), path, true);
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
