/*
 * Tests the WriteFile window by setting its private controls and invoking its click handlers
 * through reflection, then reading the written .xls back with NPOI. Each test gets a fresh window
 * and its own temporary directory, which is removed on Dispose. Click runs a handler while a timer
 * closes the message boxes it raises and returns their texts. Parallel runs are off because that
 * timer scans every open form in the process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IExcelWin;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the program's window through its own handlers.
public class WriteFileTests : IDisposable
{
	/// <summary>
	/// These flags reach both the private designer fields and the handlers, which is how every test
	/// touches the window.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
	readonly WriteFile form = new WriteFile();
	readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
	readonly string path;

	public WriteFileTests()
	{
		Directory.CreateDirectory(dir);
		path = Path.Combine(dir, "data.xls");
		form.Show();
		Get<TextBox>("txtFileName").Text = path;
	}

	public void Dispose()
	{
		form.Dispose();
		Directory.Delete(dir, true);
	}

	T Get<T>(string field) => (T)typeof(WriteFile).GetField(field, Private).GetValue(form);

	// Runs a handler of the window. Message boxes it opens are closed and their texts returned;
	// any other window it opens is handed to onDialog.
	List<string> Click(string handler, Action<Form> onDialog = null)
	{
		var texts = new List<string>();
		// A WinForms timer ticks on this thread; it still fires while a modal message box runs its
		// own message loop inside the handler, and that is how the box gets closed.
		var timer = new Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
			{
				if (f.GetType().Name == "MessageBoxForm")
				{
					// The message box form keeps its text in a private field, which is read before
					// the box is closed.
					texts.Add((string)f.GetType().GetField("msgbox_text", Private).GetValue(f));
					f.Close();
				}
				else if (f != form && onDialog != null)
					onDialog(f);
			}
		};
		timer.Start();
		// Handlers take (sender, EventArgs); an exception they throw comes back wrapped in
		// TargetInvocationException, and the finally stops the timer either way.
		try { typeof(WriteFile).GetMethod(handler, Private).Invoke(form, new object[] { form, EventArgs.Empty }); }
		finally { timer.Dispose(); }
		return texts;
	}

	// 写入文件 in one mode; returns the message shown.
	string WriteRows(string mode, int sourceRow, string startRow = "", int sheet = 1, string sheetName = "")
	{
		Get<ComboBox>("comboBox1").Text = mode;
		Get<TextBox>("txtSourceRow").Text = sourceRow.ToString();
		Get<TextBox>("txtStartRow").Text = startRow;
		Get<ComboBox>("cbbSheet").SelectedIndex = sheet - 1;
		Get<TextBox>("txtSheetName").Text = sheetName;
		// Assert.Single fails unless the write showed exactly one message box.
		return Assert.Single(Click("button9_Click"));
	}

	HSSFWorkbook Read()
	{
		using (var fs = File.OpenRead(path))
			return new HSSFWorkbook(fs);
	}

	static string Text(ISheet sheet, int row, int col) => sheet.GetRow(row - 1).GetCell(col - 1).ToString();

	[Fact]
	public void StartShowsDefaults()
	{
		Assert.Equal("None", Get<ComboBox>("comboBox1").Text);
		var sheets = Get<ComboBox>("cbbSheet");
		Assert.Equal(Enumerable.Range(1, 32), sheets.Items.Cast<int>());
		Assert.Equal("1", sheets.Text);
	}

	[Fact]
	public void ChooseFilePutsItsNameInTheBox()
	{
		File.WriteAllText(path, "");
		Get<TextBox>("txtFileName").Text = "";
		Click("button2_Click", dialog =>
		{
			var fileDialog = dialog.GetType().GetFields(Private).Select(f => f.GetValue(dialog)).OfType<FileDialog>().First();
			((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(fileDialog)).Text = path;
			((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(fileDialog)).PerformClick();
		});
		Assert.Equal(path, Get<TextBox>("txtFileName").Text);
	}

	[Fact]
	public void LoadDataListsGeneratedRows()
	{
		Get<TextBox>("txtSourceRow").Text = "4";
		Click("button8_Click");
		var list = Get<ListView>("listView1");
		Assert.Equal(4, list.Items.Count);
		Assert.Equal(new[] { "1234556789", "33", "6", "198" }, list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(s => s.Text));
		Assert.Equal(4, Get<ProgressBar>("progressBar1").Value);
	}

	[Fact]
	public void NoneWritesHeaderAndRowsFromRowOneOfTheChosenSheet()
	{
		// Writing to sheet 2 of a new file makes ActiveSheet add Sheet1 and Sheet2 and rename the
		// second; 10 rows plus the header give 11.
		Assert.Equal("写入至" + path + "，请打开查看！", WriteRows("None", 10, sheet: 2, sheetName: "数据"));
		Assert.NotEqual("0", Get<Label>("lblTimeSpan").Text);
		var sheet = Read().GetSheetAt(1);
		Assert.Equal("数据", sheet.SheetName);
		Assert.Equal("身份证号码", Text(sheet, 1, 1));
		Assert.Equal("1234556789", Text(sheet, 3, 1));
		Assert.Equal(33, sheet.GetRow(2).GetCell(1).NumericCellValue);
		Assert.Equal(11, sheet.LastRowNum + 1);
	}

	[Fact]
	public void AppendWritesBelowTheUsedRows()
	{
		WriteRows("None", 2);
		// Two rows plus the header fill rows 1 to 3, so the appended header lands in row 4 and its
		// data row in 5.
		WriteRows("追加", 1);
		var sheet = Read().GetSheetAt(0);
		Assert.Equal("身份证号码", Text(sheet, 4, 1));
		Assert.Equal(5, sheet.LastRowNum + 1);
	}

	[Fact]
	public void ReWriteOverwritesFromTheStartRowAndInsertMovesRowsDown()
	{
		WriteRows("None", 3);
		// Three rows plus the header fill rows 1 to 4; rewriting one row at 2 overwrites rows 2
		// and 3 and leaves row 4 with its 66.
		WriteRows("重写", 1, "2");
		var sheet = Read().GetSheetAt(0);
		Assert.Equal("身份证号码", Text(sheet, 2, 1));
		Assert.Equal("66", Text(sheet, 4, 2));
		Assert.Equal(4, sheet.LastRowNum + 1);

		// Inserting at 2 first shifts rows 2 to 4 down by two, then writes the header and row,
		// giving 6 rows.
		WriteRows("插入", 1, "2");
		sheet = Read().GetSheetAt(0);
		Assert.Equal("身份证号码", Text(sheet, 2, 1));
		Assert.Equal("身份证号码", Text(sheet, 4, 1));
		Assert.Equal("66", Text(sheet, 6, 2));
		Assert.Equal(6, sheet.LastRowNum + 1);
	}

	[Fact]
	public void AppendSplitsMoreThan60000RowsOverConsecutiveSheets()
	{
		// The expected names and counts show the window splitting 60001 rows into sheets of 60000
		// from the chosen sheet on, each named from the sheet name plus a counter and each with
		// its own header.
		WriteRows("追加", 60001, sheet: 2, sheetName: "D");
		var book = Read();
		Assert.Equal(new[] { "Sheet1", "D0", "D1" }, Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName));
		Assert.Equal(60001, book.GetSheetAt(1).LastRowNum + 1);
		Assert.Equal(2, book.GetSheetAt(2).LastRowNum + 1);
	}

	[Fact]
	public void WrongInputIsReportedAndTheWindowKeepsWorking()
	{
		Get<TextBox>("txtFileName").Text = Path.Combine(dir, "data.txt");
		Assert.Equal("请输入或选择Excel文件！", WriteRows("None", 1));
		Assert.Equal("请输入或选择Excel文件！", Assert.Single(Click("button4_Click")));
		Assert.False(File.Exists(Path.Combine(dir, "data.txt")));

		Get<TextBox>("txtFileName").Text = Path.Combine(dir, "missing", "data.xls");
		Assert.StartsWith("Could not find a part of the path", WriteRows("None", 1));

		Get<TextBox>("txtFileName").Text = path;
		// The expected text comes from the runtime's own FormatException, so it matches whatever
		// language the messages are in.
		Assert.Equal(Assert.Throws<FormatException>(() => Convert.ToInt16("")).Message, WriteRows("重写", 1, ""));
		Assert.True(Get<Button>("button9").Enabled);
		Assert.StartsWith("写入至", WriteRows("None", 1));
	}

	[Fact]
	public void CellWriteUsesTheChosenFontAndColours()
	{
		var demo = Get<RichTextBox>("rtbDemo");
		demo.Font = new Font(System.Drawing.FontFamily.GenericSerif, 14, FontStyle.Bold | FontStyle.Italic);
		demo.ForeColor = Color.Red;
		Get<Label>("lblBackColor").BackColor = Color.Yellow;
		// Sheet index 2 means sheet 3; row 2, column 3 is cell (1, 2) counted from 0, which is
		// read back below.
		Get<ComboBox>("cbbSheet").SelectedIndex = 2;
		Get<TextBox>("txtRow").Text = "2";
		Get<TextBox>("txtCol").Text = "3";
		Get<TextBox>("txtValue").Text = " 42 ";
		Assert.Equal("写入至" + path + "成功，请打开查看！", Assert.Single(Click("button4_Click")));

		var book = Read();
		var cell = book.GetSheetAt(2).GetRow(1).GetCell(2);
		Assert.Equal("42", cell.StringCellValue);
		var font = cell.CellStyle.GetFont(book);
		Assert.Equal(new object[] { demo.Font.Name, 14.0, true, true, HSSFColor.Red.Index },
			new object[] { font.FontName, font.FontHeightInPoints, font.IsBold, font.IsItalic, font.Color });
		Assert.Equal(HSSFColor.Yellow.Index, cell.CellStyle.FillForegroundColor);
		Assert.Equal(FillPattern.SolidForeground, cell.CellStyle.FillPattern);
	}

	[Fact]
	public void StartRowShowsForReWriteAndInsertOnly()
	{
		var mode = Get<ComboBox>("comboBox1");
		// Select is lazy, so each mode is set and the box's visibility read one at a time as
		// Assert.Equal enumerates.
		var shown = new[] { "None", "重写", "追加", "插入" }.Select(m => { mode.Text = m; return Get<TextBox>("txtStartRow").Visible; });
		Assert.Equal(new[] { false, true, false, true }, shown);
	}

	[Fact]
	public void ExitClosesTheWindowFromButtonAndMenu()
	{
		Click("button1_Click");
		Assert.True(form.IsDisposed);
		var other = new WriteFile();
		other.Show();
		// The menu handler is invoked directly on a second window because the first is already
		// disposed.
		typeof(WriteFile).GetMethod("menuItem1_Click", Private).Invoke(other, new object[] { other, EventArgs.Empty });
		Assert.True(other.IsDisposed);
	}
}
