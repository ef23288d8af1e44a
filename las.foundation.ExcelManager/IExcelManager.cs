/*
 * Declares the Excel writer contract and its enums, with rows, columns and sheets counted from 1
 * as in Excel.
 */
using System.Data;
using System.Drawing;

namespace las.foundation.Interfaces
{
	/// <summary>
	/// Excel文件写入管理器。行号、列号都从1开始，与Excel相同。
	/// </summary>
	public interface IExcelManager
	{
		string FilePath { get; set; }
		DataSet DataSource { get; set; }
		string Title { get; set; }
		Color BackColor { get; set; }
		Color ForeColor { get; set; }
		Font Font { get; set; }
		EnumType.WriteType WriteType { get; set; }
		string SheetName { get; set; }

		void OpenCreate();
		void ActiveSheet(EnumType.SheetIndex index);
		void Write();
		void ReWrite(int startRow);
		void WriteCell(int row, int col, string value);
		void Close();
	}

	public class EnumType
	{
		/// <summary>
		/// CExcelManager.ReWrite reads these: None writes from the top, Append goes after the last
		/// used row, and Insert shifts rows down first.
		/// </summary>
		public enum WriteType
		{
			None,
			ReWrite,
			Append,
			Insert
		}

		/// <summary>
		/// Sheet的序号，1为第一个Sheet；任一正整数n都可转换为第n个Sheet。
		/// </summary>
		public enum SheetIndex
		{
			Sheet1 = 1
		}
	}
}
