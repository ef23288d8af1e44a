using System;
using System.Data;
using System.IO;

namespace las.foundation.ExcelWT
{
    public class CExcelWT
    {
        private DataSet _dsExcel;
        private string _FileName = "MyExcel.xls";
        private string _FilePath = @"C:\";
        public CExcelWT()
        {			
        }

        private void OutputExcel(DataTable dtExcel)
        {
            Excel.Application xApp = new Excel.ApplicationClass();
            Excel.Workbooks xBooks;
            Excel.Workbook xBook;
            Excel.Sheets xSheets;
            Excel.Worksheet xSheet;
            Excel.Range xRange;

            string FileOPutName = _FilePath + _FileName;
            xApp.DisplayAlerts = false;
            xBooks = xApp.Workbooks;
            try
            {
                xBooks.Add(@"\FileOPut\MyTemplate.xls");
            }
            catch
            {
            }
            xBook = xBooks[1];
            xSheets = xBook.Worksheets;
            xSheet = (Excel.Worksheet)xSheets[1];
            xSheet.Name = "First Sheet";
            xRange = xSheet.Cells;
            try
            {
                // Cells are filled before the sheet is saved; an error here still reaches Quit and
                // the releases in finally.
                DumpData(dtExcel, xRange);
                xSheet.SaveAs(FileOPutName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,Excel.XlSaveAsAccessMode.xlExclusive, Type.Missing, Type.Missing, Type.Missing);

                xBook.Close(Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                xApp.Quit();

                System.Runtime.InteropServices.Marshal.ReleaseComObject(xRange);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(xSheet);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(xSheets);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(xBook);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(xBooks);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(xApp);

                xApp = null;
                xBooks = null;
                xBook = null;
                xSheets = null;
                xSheet = null;
                xRange = null;

                System.GC.Collect();
            }
        }

        /// <summary>
        /// Column names go in row 2, and each DataRow goes in row 3 onward. All values are written
        /// as their string form.
        /// </summary>
        private void DumpData(DataTable dt, Excel.Range oCells)
        {
            for (int j=0;j<dt.Columns.Count;j++)
                oCells[2,j+1]=dt.Columns[j].ToString();

            for (int i=0;i<dt.Rows.Count;i++)
            {
                DataRow dr=dt.Rows[i];
                object[] vData= dr.ItemArray;
                for(int j = 0; j <= vData.GetUpperBound(0); j++)
                {
                    oCells[i+3,j+1] =vData[j].ToString();
                }
            }
        }

        public DataSet dsExcel
        {
            get
            {
                return _dsExcel;
            }
            set
            {
                _dsExcel=value;
            }
        }
    }

    public class ExportToExcel
    {
        public DataView DV
        {
            set{dv = value;}
        }
        public String Title
        {
            get{return title;}
            set{title = value;}
        }
        public String OutFilePath
        {
            get{return outFilePath;}
            set{outFilePath = value;}
        }
        private String InputFilePath
        {
            get{return inputFilePath;}
            set{inputFilePath = value;}
        }
        DataView dv = null;
        String title = null;
        String outFilePath = null;
        String inputFilePath = @"C:\MyTemplate.xls";
        public ExportToExcel()
        {
        }
        public void CreateExcel()
        {
            // Row and column counters start one before the first cell written, because each is
            // incremented before use. Headers go in row 4 from column 2 onward, and data rows
            // start at row 15.
            int irow = 14;
            int icolumn = 1;
            //创建Excel实例、工作簿、工作表
            
            Excel.ApplicationClass excelapp =null;
            
            Excel.Workbook workbook = null;
            Excel.Worksheet worksheet =null;
            //操作Excel前，首先需要拷贝一份Excel模板到要生成文件的路径

            File.Copy(this.inputFilePath,this.outFilePath,true);
            
            excelapp=new Excel.ApplicationClass();
            
            try
            {
                excelapp.Visible = false; //设置Excel不可见
                object Nothing = Type.Missing;
                // Workbooks.Open on this interop needs all fifteen arguments; Type.Missing leaves each
                // one at Excel's default.
                excelapp.Workbooks.Open(this.outFilePath,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing,Nothing);
                workbook = excelapp.Workbooks[1];
            
                worksheet =(Excel.Worksheet)workbook.ActiveSheet;
                //填写表头
                foreach(DataColumn column in dv.Table.Columns)
                {
                    icolumn ++;
                    worksheet.Cells[4, icolumn] = column.ColumnName;
                    worksheet.get_Range(worksheet.Cells[4,icolumn],worksheet.Cells[4,icolumn]).HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                }

                //填写数据
                foreach(DataRowView rowView in dv)
                {
                    irow++;
                    // Each data row restarts at column 2, under the headers.
                    icolumn = 1;
                    foreach(DataColumn column in dv.Table.Columns)
                    {
                        icolumn ++;
                        if(column.DataType == System.Type.GetType("System.DateTime"))
                        {
                            // A DateTime value goes through its string form and back before being
                            // written as yyyy-MM-dd. A DBNull value is written as an empty string.
                            worksheet.Cells[irow, icolumn] = Convert.IsDBNull(rowView[column.ColumnName]) ? "" : (Convert.ToDateTime(rowView[column.ColumnName].ToString())).ToString("yyyy-MM-dd");
                            worksheet.get_Range(worksheet.Cells[irow,icolumn],worksheet.Cells[irow,icolumn]).HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                        }
                        else if(column.DataType == System.Type.GetType("System.String"))
                        {
                            // The leading apostrophe makes Excel store the value as text, so strings
                            // of digits keep leading zeros and are not reformatted as numbers or
                            // dates.
                            worksheet.Cells[irow, icolumn] = "'"+rowView[column.ColumnName];
                            worksheet.get_Range(worksheet.Cells[irow,icolumn],worksheet.Cells[irow,icolumn]).HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                        }
                        else
                            worksheet.Cells[irow, icolumn] = rowView[column.ColumnName].ToString();
                    }
                }

                //填写合计
                int irow_sum = irow + 1;
                int icolumn_sum =2;
                worksheet.Cells[irow_sum, icolumn_sum] = "合计";
                worksheet.get_Range(worksheet.Cells[irow_sum,icolumn_sum],worksheet.Cells[irow_sum,icolumn_sum]).HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                // After the data loop, icolumn holds the last data column, 1 plus the column count.
                // The shaded total band spans column 2 to that column on the row below the last data
                // row. With no rows, the header loop leaves icolumn at that same column.
                worksheet.get_Range(worksheet.Cells[irow_sum,icolumn_sum],worksheet.Cells[irow_sum,icolumn]).Select();
                worksheet.get_Range(worksheet.Cells[irow_sum,icolumn_sum],worksheet.Cells[irow_sum,icolumn]).Interior.ColorIndex = 19;

                //写标题
                worksheet.Cells[2,2] = title;
                //将标题字体加粗,设置字号

                worksheet.get_Range(worksheet.Cells[2,2],worksheet.Cells[2,2]).Font.Bold = true;
                worksheet.get_Range(worksheet.Cells[2,2],worksheet.Cells[2,2]).Font.Size = 22;

                //自动调整列宽
                worksheet.get_Range(worksheet.Cells[4,2],worksheet.Cells[irow_sum,icolumn]).Select();
                // The fit range starts at row 4 so header widths count. Its right edge comes from
                // icolumn as left by the data loop, or by the header loop when there are no rows.
                worksheet.get_Range(worksheet.Cells[4,2],worksheet.Cells[irow_sum,icolumn]).Columns.AutoFit();

                //标题居中
                worksheet.get_Range(worksheet.Cells[2,2],worksheet.Cells[2,icolumn]).Select();
                // Center-across-selection spreads the title in B2 over the data width without merging
                // cells.
                worksheet.get_Range(worksheet.Cells[2,2],worksheet.Cells[2,icolumn]).HorizontalAlignment = Excel.XlHAlign.xlHAlignCenterAcrossSelection;
            
                // Save is followed by Close with SaveChanges true, which writes to outFilePath again.
                workbook.Save();
                workbook.Close(true,this.outFilePath,true);
            }
            finally
            {
                excelapp.Quit();
            
                // Every interop object is released and GC.Collect is forced so no Excel process stays
                // running after Quit. Any COM object that is not released can keep the process alive.
                // The workbook and sheet are unset when Open fails.
                if (worksheet != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                if (workbook != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(excelapp);

                worksheet =null;
                workbook = null;
                excelapp = null;
                System.GC.Collect();
            }
        }
    }
}
