/*
 * Builds a generated table of sample purchase rows and writes it to a user-chosen .xls file
 * through an IExcelManager obtained from ExcelManagerFactory. The user picks a file, a sheet
 * number, a write mode and a sheet name. The write handlers then set the manager's properties,
 * call OpenCreate, select a sheet with ActiveSheet, and finish with Write or ReWrite, closing the
 * manager in a finally block when it was created. CreateDataSource supplies the rows for the list
 * preview, the bulk write and the chunked append path, and it reads the row count from the
 * load-rows box on each call. Two DateTime fields time each write, and a progress bar tracks
 * preview loading and chunked appends.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using las.foundation.ExcelManager;
using las.foundation.Interfaces;
using EnumType = las.foundation.Interfaces.EnumType;

namespace IExcelWin
{
	/// <summary>
	/// Holds the form's controls as fields. Their layout and event wiring are set in
	/// InitializeComponent, and the handlers below read the controls' current values at click time
	/// rather than keeping copies.
	/// </summary>
	public class WriteFile: System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.TextBox txtRow;
		private System.Windows.Forms.TextBox txtCol;
		private System.Windows.Forms.RichTextBox rtbDemo;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label lblBackColor;
		private System.Windows.Forms.Label label5;
		public System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.Button button8;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtSourceRow;
		private System.Windows.Forms.Label label8;
		/// <summary>
		/// Set at the start and at the end of a write in button3_Click and button9_Click, and their
		/// difference is shown in lblTimeSpan. Both handlers share these fields, so each run
		/// overwrites the previous values.
		/// </summary>
		private DateTime beforeTime; 
		private DateTime afterTime; 
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label lblTimeSpan;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.TextBox txtStartRow;
		private System.Windows.Forms.Label lblStartRow;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox txtSheetName;
		private System.Windows.Forms.ComboBox cbbSheet;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label9;


		/// <summary>
		/// InitializeComponent adds nothing to this container, so it stays null, and Dispose checks
		/// for null before using it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WriteFile()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a disposing call releases the container. The base call runs in both cases, so
			// the form's own controls are still released.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.button4 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.txtRow = new System.Windows.Forms.TextBox();
			this.button5 = new System.Windows.Forms.Button();
			this.rtbDemo = new System.Windows.Forms.RichTextBox();
			this.txtCol = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.button6 = new System.Windows.Forms.Button();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lblBackColor = new System.Windows.Forms.Label();
			this.button7 = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.button8 = new System.Windows.Forms.Button();
			this.button9 = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.txtSourceRow = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.lblTimeSpan = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.txtStartRow = new System.Windows.Forms.TextBox();
			this.lblStartRow = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.txtSheetName = new System.Windows.Forms.TextBox();
			this.cbbSheet = new System.Windows.Forms.ComboBox();
			this.label13 = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label9 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 72);
			this.label1.Name = "label1";
			this.label1.TabIndex = 12;
			this.label1.Text = "写入文件名：";
			this.label1.Size = new System.Drawing.Size(80, 23);
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(88, 392);
			this.button4.Name = "button4";
			this.button4.TabIndex = 11;
			this.button4.Text = "Cell写入";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			this.button4.Size = new System.Drawing.Size(192, 23);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(16, 176);
			this.button3.Name = "button3";
			this.button3.TabIndex = 10;
			this.button3.Text = "写入文件";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			this.button3.Visible = false;
			this.button3.Enabled = false;
			this.button3.Size = new System.Drawing.Size(24, 23);
			// 
			// txtFileName
			// 
			this.txtFileName.Location = new System.Drawing.Point(104, 72);
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.TabIndex = 9;
			this.txtFileName.Text = "";
			this.txtFileName.Size = new System.Drawing.Size(176, 21);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(288, 72);
			this.button2.Name = "button2";
			this.button2.TabIndex = 8;
			this.button2.Text = "选择文件";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.SystemColors.Control;
			this.button1.ForeColor = System.Drawing.Color.Black;
			this.button1.Location = new System.Drawing.Point(808, 496);
			this.button1.Name = "button1";
			this.button1.TabIndex = 7;
			this.button1.Text = "退出";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// txtRow
			// 
			this.txtRow.Location = new System.Drawing.Point(104, 240);
			this.txtRow.Name = "txtRow";
			this.txtRow.TabIndex = 13;
			this.txtRow.Text = "";
			this.txtRow.Size = new System.Drawing.Size(48, 21);
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(272, 288);
			this.button5.Name = "button5";
			this.button5.TabIndex = 14;
			this.button5.Text = "字体设置 ";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// rtbDemo
			// 
			this.rtbDemo.Location = new System.Drawing.Point(104, 288);
			this.rtbDemo.Name = "rtbDemo";
			this.rtbDemo.TabIndex = 15;
			this.rtbDemo.Text = "DemoStyle";
			this.rtbDemo.Size = new System.Drawing.Size(160, 64);
			// 
			// txtCol
			// 
			this.txtCol.Location = new System.Drawing.Point(192, 240);
			this.txtCol.Name = "txtCol";
			this.txtCol.TabIndex = 13;
			this.txtCol.Text = "";
			this.txtCol.Size = new System.Drawing.Size(48, 21);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(56, 240);
			this.label2.Name = "label2";
			this.label2.TabIndex = 12;
			this.label2.Text = "行：";
			this.label2.Size = new System.Drawing.Size(32, 23);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(152, 240);
			this.label3.Name = "label3";
			this.label3.TabIndex = 12;
			this.label3.Text = "列：";
			this.label3.Size = new System.Drawing.Size(32, 23);
			// 
			// button6
			// 
			this.button6.Location = new System.Drawing.Point(272, 320);
			this.button6.Name = "button6";
			this.button6.TabIndex = 14;
			this.button6.Text = "颜色设置 ";
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(104, 264);
			this.txtValue.Name = "txtValue";
			this.txtValue.TabIndex = 16;
			this.txtValue.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 264);
			this.label4.Name = "label4";
			this.label4.TabIndex = 12;
			this.label4.Text = "写入的数值：";
			this.label4.Size = new System.Drawing.Size(80, 23);
			// 
			// lblBackColor
			// 
			this.lblBackColor.Font = new System.Drawing.Font("宋体", 12F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)), ((System.Byte)(134)));
			this.lblBackColor.Location = new System.Drawing.Point(88, 360);
			this.lblBackColor.Name = "lblBackColor";
			this.lblBackColor.TabIndex = 17;
			this.lblBackColor.Text = "背景颜色";
			this.lblBackColor.Size = new System.Drawing.Size(112, 23);
			// 
			// button7
			// 
			this.button7.Location = new System.Drawing.Point(203, 360);
			this.button7.Name = "button7";
			this.button7.TabIndex = 14;
			this.button7.Text = "背景颜色设置 ";
			this.button7.Click += new System.EventHandler(this.button7_Click);
			this.button7.Size = new System.Drawing.Size(128, 23);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(24, 312);
			this.label6.Name = "label6";
			this.label6.TabIndex = 12;
			this.label6.Text = "字体颜色：";
			this.label6.Size = new System.Drawing.Size(72, 23);
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("宋体", 14F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)), ((System.Byte)(134)));
			this.label5.Location = new System.Drawing.Point(56, 24);
			this.label5.Name = "label5";
			this.label5.TabIndex = 18;
			this.label5.Text = "Excel数据文件写入测试DEMO";
			this.label5.Size = new System.Drawing.Size(384, 23);
			// 
			// listView1
			// 
			this.listView1.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2,
																						this.columnHeader3,
																						this.columnHeader4,
																						this.columnHeader5});
			this.listView1.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)), ((System.Byte)(134)));
			this.listView1.GridLines = true;
			this.listView1.Location = new System.Drawing.Point(400, 104);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(448, 288);
			this.listView1.TabIndex = 19;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "身份证号码";
			this.columnHeader1.Width = 110;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "图书单价";
			this.columnHeader2.Width = 65;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "购买数量";
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "总价格";
			this.columnHeader4.Width = 53;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "当前日期";
			this.columnHeader5.Width = 90;
			// 
			// button8
			// 
			this.button8.Location = new System.Drawing.Point(608, 72);
			this.button8.Name = "button8";
			this.button8.TabIndex = 20;
			this.button8.Text = "加载数据";
			this.button8.Click += new System.EventHandler(this.button8_Click);
			// 
			// button9
			// 
			this.button9.Location = new System.Drawing.Point(136, 176);
			this.button9.Name = "button9";
			this.button9.TabIndex = 10;
			this.button9.Text = "写入文件";
			this.button9.Click += new System.EventHandler(this.button9_Click);
			this.button9.Size = new System.Drawing.Size(96, 23);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(456, 72);
			this.label7.Name = "label7";
			this.label7.TabIndex = 12;
			this.label7.Text = "加载行数：";
			this.label7.Size = new System.Drawing.Size(72, 23);
			// 
			// txtSourceRow
			// 
			this.txtSourceRow.Location = new System.Drawing.Point(528, 72);
			this.txtSourceRow.Name = "txtSourceRow";
			this.txtSourceRow.TabIndex = 13;
			this.txtSourceRow.Text = "10";
			this.txtSourceRow.Size = new System.Drawing.Size(48, 21);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(88, 496);
			this.label8.Name = "label8";
			this.label8.TabIndex = 12;
			this.label8.Text = "说明：默认情况下写入至文件的数据行数为10行，若要加载更多，请在加载行数中输入，然后点击加载数据即可以看到当前的所需源数据！";
			this.label8.Size = new System.Drawing.Size(624, 32);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(24, 216);
			this.label10.Name = "label10";
			this.label10.TabIndex = 12;
			this.label10.Text = "写入用时：";
			this.label10.Size = new System.Drawing.Size(72, 23);
			// 
			// lblTimeSpan
			// 
			this.lblTimeSpan.Location = new System.Drawing.Point(104, 216);
			this.lblTimeSpan.Name = "lblTimeSpan";
			this.lblTimeSpan.TabIndex = 12;
			this.lblTimeSpan.Text = "0";
			this.lblTimeSpan.Size = new System.Drawing.Size(264, 23);
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Items.AddRange(new object[] {
														   "None",
														   "重写",
														   "追加",
														   "插入"});
			this.comboBox1.Location = new System.Drawing.Point(104, 120);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(121, 20);
			this.comboBox1.TabIndex = 21;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// txtStartRow
			// 
			this.txtStartRow.Location = new System.Drawing.Point(104, 144);
			this.txtStartRow.Name = "txtStartRow";
			this.txtStartRow.TabIndex = 22;
			this.txtStartRow.Text = "";
			this.txtStartRow.Visible = false;
			this.txtStartRow.Size = new System.Drawing.Size(64, 21);
			// 
			// lblStartRow
			// 
			this.lblStartRow.Location = new System.Drawing.Point(24, 144);
			this.lblStartRow.Name = "lblStartRow";
			this.lblStartRow.TabIndex = 23;
			this.lblStartRow.Text = "开始行：";
			this.lblStartRow.Visible = false;
			this.lblStartRow.Size = new System.Drawing.Size(56, 23);
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(16, 120);
			this.label11.Name = "label11";
			this.label11.TabIndex = 12;
			this.label11.Text = "写入方式：";
			this.label11.Size = new System.Drawing.Size(80, 23);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(176, 144);
			this.label12.Name = "label12";
			this.label12.TabIndex = 23;
			this.label12.Text = "Sheet名称：";
			this.label12.Size = new System.Drawing.Size(72, 23);
			// 
			// txtSheetName
			// 
			this.txtSheetName.Location = new System.Drawing.Point(256, 144);
			this.txtSheetName.Name = "txtSheetName";
			this.txtSheetName.TabIndex = 22;
			this.txtSheetName.Text = "";
			this.txtSheetName.Size = new System.Drawing.Size(64, 21);
			// 
			// cbbSheet
			// 
			this.cbbSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbbSheet.Location = new System.Drawing.Point(104, 96);
			this.cbbSheet.Name = "cbbSheet";
			this.cbbSheet.Size = new System.Drawing.Size(121, 20);
			this.cbbSheet.TabIndex = 26;
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)), ((System.Byte)(134)));
			this.label13.Location = new System.Drawing.Point(8, 96);
			this.label13.Name = "label13";
			this.label13.TabIndex = 27;
			this.label13.Text = "当前Sheet表：";
			this.label13.Size = new System.Drawing.Size(88, 23);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "退出";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(88, 440);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(752, 23);
			this.progressBar1.TabIndex = 28;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(48, 448);
			this.label9.Name = "label9";
			this.label9.TabIndex = 12;
			this.label9.Text = "进度：";
			this.label9.Size = new System.Drawing.Size(56, 23);
			// 
			// WriteFile
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(920, 542);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.cbbSheet);
			this.Controls.Add(this.lblStartRow);
			this.Controls.Add(this.txtStartRow);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.button8);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lblBackColor);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.rtbDemo);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.txtRow);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.txtFileName);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.txtCol);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.button6);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.button7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.button9);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.txtSourceRow);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.lblTimeSpan);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.txtSheetName);
			this.Controls.Add(this.label9);
			this.Menu = this.mainMenu1;
			this.Name = "WriteFile";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Excel数据文件写入测试DEMO";
			this.Load += new System.EventHandler(this.WriteFile_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms and the common dialogs opened by the handlers need a single-threaded
		/// apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until this form closes, which ends the program.
			Application.Run(new WriteFile());
		}

		
		/// <summary>
		///创建数据集
		/// </summary>
		public DataSet CreateDataSource()
		{
			DataSet ds=new DataSet();
			DataTable dt=new DataTable();
			DataRow dr;
			// This default of 10 rows is used when the load-rows box is blank after trimming.
			long    SourceRow=10;
			// Column order matters here. ConvertDataSetArray copies values by index 0 to 4, and
			// the list view's five headers follow the same order.
			dt.Columns.Add(new DataColumn("身份证号码",typeof(string)));
			dt.Columns.Add(new DataColumn("图书单价",typeof(float)));
			dt.Columns.Add(new DataColumn("购买数量",typeof(int)));
			dt.Columns.Add(new DataColumn("总价格",typeof(float)));
			dt.Columns.Add(new DataColumn("当前日期",typeof(DateTime)));
            // Non-numeric text makes Convert.ToInt32 throw, and every caller catches that and
            // shows the message. A zero or negative count skips the loop, which leaves a table
            // with columns but no rows.
            if(this.txtSourceRow.Text.Trim().ToString() != "")
                SourceRow=Convert.ToInt32(this.txtSourceRow.Text.Trim().ToString());
			// The table holds SourceRow rows, i running from 0 to SourceRow - 1.
			for(long i=0;i<SourceRow;i++)
			{
				dr=dt.NewRow();
				// Every row gets the same ID text.
				dr[0]="1234556789"; 
				// (100*i)/3 is long integer division, done before the value is stored in the float
				// column. For i = 1 the price is 33, not 33.33. Row 0 always has price 0.
				dr[1]=(100*i)/3; 
				dr[2]=i+5; 
				// The total is read back from the cells just set, unboxed as float and int to
				// match the column types. For i = 1: 33 * 6 = 198.
				dr[3]=(float)dr[1]*(int)dr[2];
				// Each row reads DateTime.Now separately, so the times in a large table can differ
				// slightly from row to row.
				dr[4]=DateTime.Now; 
				dt.Rows.Add(dr);
			}
			// This is the only table in the set, and callers read it as Tables[0].
			ds.Tables.Add(dt);
			return ds;
		}


		/// <summary>
		/// 将DataRow转换为string数组的方法
		/// </summary>
		private string[] ConvertToStringRow(DataRow dr)
		{   
			// The array has one slot per column in column order, so passing it to ListViewItem
			// fills one subitem under each header.
			string[]strRow=new string[dr.ItemArray.Length];
			for(int i=0;i<=dr.ItemArray.Length-1;i++)
			{
				// A database null is not C# null. It is turned into its ToString form, which is an
				// empty string.
				if(dr[i]==null)
					strRow[i]="";
				else
					strRow[i]=dr[i].ToString();
			}
			return strRow;
		}

		/// <summary>
		/// Lets the user pick any file and copies its full path into txtFileName. The write
		/// handlers later test that path for the .xls extension.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			try
			{
				Stream myStream;
				OpenFileDialog openFileDialog1 = new OpenFileDialog();
				// FilterIndex 2 preselects "All files", so .xls files are listed.
				openFileDialog1.InitialDirectory = "c:\\" ;
				openFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*"  ;
				openFileDialog1.FilterIndex = 2 ;
				openFileDialog1.RestoreDirectory = true ;
				if(openFileDialog1.ShowDialog() == DialogResult.OK)
				{
					// The file is opened only to confirm it can be read, then closed at once. Only
					// its path is kept.
					if((myStream = openFileDialog1.OpenFile())!= null)
					{
                        this.txtFileName.Text = openFileDialog1.FileName; 
						myStream.Close();
					}
				}
			}
			catch(Exception ex)
			{
				// A file that cannot be opened lands here, and because the path is assigned only
				// after OpenFile succeeds, txtFileName keeps its old text.
				MessageBox.Show(ex.Message.ToString());
			}
		}

		/// <summary>
		/// Writes the whole generated table with a title and the manager's default style, and times
		/// the run. Its button is created hidden and disabled.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			string filepath="";
			TimeSpan timespan;
			// GetExtension compares the extension exactly and is case-sensitive, so ".XLS" or
			// ".xlsx" are rejected.
			if (System.IO.Path.GetExtension(this.txtFileName.Text.Trim().ToString()) !=".xls")
				MessageBox.Show("请输入或选择Excel文件！");
			else
			{
                // Timing starts before the factory call, so the elapsed time includes creating and
                // opening the file.
                this.beforeTime= DateTime.Now; 
				this.button3.Enabled = false;
				IExcelManager em = null;
				filepath=this.txtFileName.Text;
				try
				{
					// A new manager is created on each click. Its properties are set before
					// OpenCreate, the same order every write handler here follows.
					em = ExcelManagerFactory.Instance().CreateExcelManager();
					em.FilePath = filepath;
					em.DataSource =this.CreateDataSource();
                    em.Title="这是表头，没啥好说的！";
					em.OpenCreate();
					em.Write();

                    // This line is reached only if Write returns without throwing, so after a
                    // failure lblTimeSpan keeps its previous value.
                    this.afterTime = DateTime.Now; 
                    timespan=afterTime.Subtract(beforeTime); 
                    this.lblTimeSpan.Text = timespan.ToString(); 
					MessageBox.Show("总计用时："+timespan.ToString() +"！已成功写入至" + filepath +"，请打开查看！");
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message.ToString());
				}
				finally
				{
					// The same pattern as above: Close and re-enabling the button both depend on
					// em having been created.
					if(em != null)
					{
						em.Close();
						this.button3.Enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Writes one trimmed value into one cell of the selected sheet, using the style chosen
		/// with the three style buttons. No DataSource is set on this path.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
		{
			string filepath="";
			if (System.IO.Path.GetExtension(this.txtFileName.Text.Trim().ToString()) !=".xls")
				MessageBox.Show("请输入或选择Excel文件！");
			else
			{
				this.button4.Enabled = false;
				IExcelManager em = null;
				filepath=this.txtFileName.Text;
				try
				{
					em = ExcelManagerFactory.Instance().CreateExcelManager();
					em.FilePath = filepath;
					// The background comes from lblBackColor.BackColor, which button7 sets. The
					// font and text colour come from rtbDemo, which button5 and button6 set.
					em.BackColor = this.lblBackColor.BackColor;
					em.ForeColor=this.rtbDemo.ForeColor;                     
					em.Font=this.rtbDemo.Font;                     
					em.OpenCreate();
                    // The sheet combo holds the numbers 1 to 32. Its text is cast to the sheet
                    // enum as it stands.
                    em.ActiveSheet((EnumType.SheetIndex)Convert.ToInt16(this.cbbSheet.Text));                    
					// Row, column and value are all trimmed. Non-numeric row or column text throws
					// and ends up in the catch.
					em.WriteCell(Convert.ToInt32(this.txtRow.Text.Trim().ToString()),Convert.ToInt32(this.txtCol.Text.Trim().ToString()),this.txtValue.Text.Trim().ToString());
					MessageBox.Show("写入至"+ filepath +"成功，请打开查看！");
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message.ToString());
				}
				finally
				{
					if(em != null)
					{
						em.Close();
					}
					// The button is re-enabled whether or not the manager was created.
					this.button4.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Closing the main form ends Application.Run and so ends the program.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Opens a font dialog preset to the sample box's current text colour. On any result other
		/// than Cancel, the chosen font goes to the selection and to the whole box, and button4
		/// passes that Font to the manager.
		/// </summary>
		private void button5_Click(object sender, System.EventArgs e)
		{
			FontDialog fontDialog1 = new FontDialog();
			fontDialog1.Color=this.rtbDemo.ForeColor;
			fontDialog1.AllowScriptChange =true;
			fontDialog1.ShowColor =true;
			if(fontDialog1.ShowDialog()!=DialogResult.Cancel)
			{
				rtbDemo.SelectionFont = fontDialog1.Font ;
				this.rtbDemo.Font =fontDialog1.Font;
			}
		}

		/// <summary>
		/// Picks a text colour, starting from black each time rather than from the current colour.
		/// The choice is applied to the selection and to rtbDemo.ForeColor, which button4 reads.
		/// </summary>
		private void button6_Click(object sender, System.EventArgs e)
		{
			ColorDialog colorDialog1 = new ColorDialog();
			colorDialog1.AllowFullOpen=true;
			colorDialog1.FullOpen =true;
			colorDialog1.ShowHelp=true;
			colorDialog1.Color=Color.Black;
			if(colorDialog1.ShowDialog()!=DialogResult.Cancel)
			{
				rtbDemo.SelectionColor = colorDialog1.Color;
				this.rtbDemo.ForeColor =colorDialog1.Color;
			}
		}

		/// <summary>
		/// Stores the chosen colour as the label's BackColor, so the label both previews the colour
		/// and carries it to button4.
		/// </summary>
		private void button7_Click(object sender, System.EventArgs e)
		{
			ColorDialog colorDialog1 = new ColorDialog();
			colorDialog1.AllowFullOpen=true;
			colorDialog1.FullOpen =true;
			colorDialog1.ShowHelp=true;
			colorDialog1.Color=Color.Black;
			if(colorDialog1.ShowDialog()!=DialogResult.Cancel)
				this.lblBackColor.BackColor=colorDialog1.Color;
		}

		/// <summary>
		/// The main write path. It builds the table, configures the manager for the mode chosen in
		/// comboBox1, selects the sheet and writes, timing the whole run.
		/// </summary>
		private void button9_Click(object sender, System.EventArgs e)
        {
            string filepath="";
            TimeSpan timespan;
            if (System.IO.Path.GetExtension(this.txtFileName.Text.Trim().ToString()) !=".xls")
                MessageBox.Show("请输入或选择Excel文件！");
            else
            {
                // Resets the bar, which only the chunked append path advances during a write.
                this.progressBar1.Value = 0 ;
                this.beforeTime= DateTime.Now; 
                this.button9.Enabled = false;
                IExcelManager em = null;
                filepath=this.txtFileName.Text;
                try
                {
                    // The table is built before the manager, so an invalid row count fails before
                    // the factory is called.
                    DataSet ds = this.CreateDataSource();
                    em = ExcelManagerFactory.Instance().CreateExcelManager();
                    em.FilePath = filepath;
                    // Exactly one branch runs, because the mode list is a drop-down list with
                    // these four fixed texts. The texts must match the items added in
                    // InitializeComponent.
                    if (comboBox1.Text == "None")
                    {
                        em.DataSource = ds;
                        em.WriteType = EnumType.WriteType.None;
                        em.SheetName = this.txtSheetName.Text.Trim().ToString();    
                        em.OpenCreate();
                        // In every mode the sheet is selected after OpenCreate and before the data
                        // is written.
                        em.ActiveSheet((EnumType.SheetIndex)Convert.ToInt16(this.cbbSheet.Text));                        
                        em.Write();                              
                    }
                    if (comboBox1.Text == "插入")
                    {
                        em.DataSource = ds;
                        em.WriteType = EnumType.WriteType.Insert;
                        em.SheetName = this.txtSheetName.Text.Trim().ToString();     
                        em.OpenCreate();
                        em.ActiveSheet((EnumType.SheetIndex)Convert.ToInt16(this.cbbSheet.Text));                        
                        // Convert.ToInt16 throws on an empty start row. The catch below shows that
                        // error as a message.
                        em.ReWrite(Convert.ToInt16(this.txtStartRow.Text.Trim().ToString()));    
                    }
                    // This branch makes the same calls as the insert branch, and only the
                    // WriteType set here differs.
                    if (comboBox1.Text == "重写")
                    {
                        em.DataSource = ds;
                        em.WriteType = EnumType.WriteType.ReWrite;
                        em.SheetName = this.txtSheetName.Text.Trim().ToString();      
                        em.OpenCreate();
                        em.ActiveSheet((EnumType.SheetIndex)Convert.ToInt16(this.cbbSheet.Text));                        
                        em.ReWrite(Convert.ToInt16(this.txtStartRow.Text.Trim().ToString()));    
                    }
                    if (comboBox1.Text == "追加")
                    {
                        // The same 60000-row threshold as ConvertDataSetArray. The array length
                        // computed here has to match the one computed there.
                        if(ds.Tables[0].Rows.Count> 60000)
                        {
                            int ArrayCount =ds.Tables[0].Rows.Count/60000;
                            progressBar1.Minimum=0;
                            // The loop calls PerformStep ArrayCount + 1 times against a maximum of
                            // ArrayCount. The extra step stops at the maximum.
                            progressBar1.Maximum=ArrayCount;
                            progressBar1.Step=1;
                            DataSet[] dsArray=ConvertDataSetArray(ds);
                            // Parsed once here so the loop can add the chunk index to it.
                            int SheetIndex=Convert.ToInt16(this.cbbSheet.Text);
                            for(long i=0;i<=ArrayCount;i++)
                            {
                                // dsArray has ArrayCount + 1 entries, the same count the loop runs
                                // through, so i stays within the array.
                                em.DataSource=dsArray[i];
                                em.WriteType=EnumType.WriteType.Append;
                                // Each chunk gets its own sheet name: the typed name plus the
                                // chunk index, for example "Data0", "Data1".
                                em.SheetName=this.txtSheetName.Text.Trim().ToString()+i.ToString(); 
                                em.OpenCreate();
                                // Each chunk moves one sheet further on from the selected sheet.
                                // Starting at sheet 32 with three chunks asks for sheets 32 to 34.
                                em.ActiveSheet((EnumType.SheetIndex)Convert.ToInt16(SheetIndex+i));                        
                                progressBar1.PerformStep();
                                // Each chunk opens the file and writes again through the same
                                // manager. Close is called only once, in the finally block.
                                em.Write();
                            }
                        }
                        else 
                        {
                            em.DataSource = ds;
                            em.WriteType = EnumType.WriteType.Append;
                            em.SheetName = this.txtSheetName.Text.Trim().ToString();     
                            em.OpenCreate();
                            em.ActiveSheet((EnumType.SheetIndex)Convert.ToInt16(this.cbbSheet.Text));                        
                            em.Write();  
                        }
                    }
                    // All four modes reach this line, but only when no earlier step threw.
                    this.afterTime = DateTime.Now; 
                    timespan=afterTime.Subtract(beforeTime); 
                    this.lblTimeSpan.Text = timespan.ToString(); 
                    
                    MessageBox.Show("写入至" + filepath +"，请打开查看！");
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                finally
                {
                    // Close only when the manager was created; the button is re-enabled either way.
                    if(em != null)
                    {
                        em.Close();
                    }
                    this.button9.Enabled = true;
                }
            }
        }

		/// <summary>
		/// Splits the first table of ds into consecutive slices of up to 60000 rows. Each slice
		/// goes into a new DataSet with a copy of the column schema, and the slices are returned in
		/// source order.
		/// </summary>
		private DataSet[] ConvertDataSetArray(DataSet ds)
		{
			// One chunk per 60000 rows, plus one for the remainder. For 130000 rows ArrayCount is
			// 2, giving chunks of 60000, 60000 and 10000. At exactly 120000 rows the third chunk
			// has no rows.
			int ArrayCount =ds.Tables[0].Rows.Count/60000;
			DataSet[] dsArray=new DataSet[ArrayCount+1];
			DataTable dt;
			int StartIndex=0;
			int EndIndex=0;
			try
			{
				for(long h=0;h<=ArrayCount;h++)
				{
					DataSet ds1= new DataSet();
					// Clone copies only the column schema, not the rows.
					dt=ds.Tables[0].Clone();
					// EndIndex is exclusive. For h = 1 the range covers rows 60000 to 119999.
					StartIndex=Convert.ToInt32(h*60000);
					EndIndex=Convert.ToInt32((h+1)*60000);
					for(int i=StartIndex;i<EndIndex;i++)
					{
						// Guards the last chunk, whose index range runs past the source row count.
						if(i<ds.Tables[0].Rows.Count)
						{
							DataRow dr=dt.NewRow();
							// Copies the five columns one by one. The source table is assumed to
							// have exactly the layout built by CreateDataSource.
							dr[0]=ds.Tables[0].Rows[i][0];
							dr[1]=ds.Tables[0].Rows[i][1];
							dr[2]=ds.Tables[0].Rows[i][2];
							dr[3]=ds.Tables[0].Rows[i][3];
							dr[4]=ds.Tables[0].Rows[i][4];
							dt.Rows.Add(dr);
						}
					}

					// Each slice gets its own DataSet, so a manager given one slice as DataSource
					// sees only that slice's rows.
					ds1.Tables.Add(dt);
					dsArray[h]=ds1;
				}
				return dsArray;
			}
			catch(Exception ex)
			{
				// Rethrows with the message only, so the original exception type and stack trace
				// are not passed on.
				throw new Exception(ex.Message.ToString());
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A start row is shown only for the two modes that call ReWrite with a start row.
			if(this.comboBox1.Text=="重写" ||this.comboBox1.Text=="插入")
			{
				this.txtStartRow.Visible=true;
				this.lblStartRow.Visible=true;
			}
			else
			{
				// Hiding the box does not clear its text. The None and append branches never read
				// it.
				this.txtStartRow.Visible=false;
				this.lblStartRow.Visible=false;
			}
		}

		/// <summary>
		/// Setting SelectedIndex here raises comboBox1_SelectedIndexChanged, which hides the
		/// start-row controls for the default mode.
		/// </summary>
		private void WriteFile_Load(object sender, System.EventArgs e)
		{
			// Index 0 selects "None" as the default write mode.
			comboBox1.SelectedIndex=0;
			// Sheet numbers are offered from 1 to 32. Index 0 selects sheet 1.
			for(int i=1; i<=32;i++)
				this.cbbSheet.Items.Add(i);
			cbbSheet.SelectedIndex=0;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Fills the list view with a preview of the same generated data the write buttons use, one
		/// item per row, and advances the progress bar once per row.
		/// </summary>
		private void button8_Click(object sender, System.EventArgs e)
		{
			// The button is disabled while the list fills and enabled again in finally. An error,
			// such as a row count that is not a number, is shown as a message.
			this.button8.Enabled = false;	
			try
			{
				// Cleared first, so each load replaces the preview instead of adding to it.
				listView1.Items.Clear();
				DataSet ds=this.CreateDataSource();		
				progressBar1.Value = 0 ;
				progressBar1.Minimum = 0 ;
				// The maximum is the row count, one step a row.
				progressBar1.Maximum = ds.Tables[0].Rows.Count;
				progressBar1.Step = 1;
			
				for(int i=0;i<=ds.Tables[0].Rows.Count-1;i++)
				{
					DataRow dr=ds.Tables[0].Rows[i];
					string[] sr=ConvertToStringRow(dr) ;
					progressBar1.PerformStep();						
					// The items are added in row order, so the list matches the order in which the
					// rows are written.
					this.listView1.Items.Add(new ListViewItem(sr));         
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message.ToString());
			}
			finally
			{
				this.button8.Enabled = true;
			}
		}
	}
}
