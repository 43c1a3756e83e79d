/*
 * Shows one sales order as a read-only Excel form. On first load it reads the order header and its
 * detail lines from an Access database, using the ID in the query string, and writes them into
 * fixed cells of the 销售订单 sheet through an ExcelResponse. It then hands that response to a
 * SOAOfficeCtrl, which opens the OrderForm.xls template in review mode for the session's user.
 * Requests without a session user name or an ID, or whose ID matches no order, are redirected to
 * Login.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SOAOfficeX;

namespace soaexcel
{
	public class ViewOrder : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
		    // Redirect with true ends the request here, so the lines below run only for a session
		    // that holds a user name.
		    if(Session["UserName"] == null) Response.Redirect("Login.aspx" , true);
		    string sID = Request.QueryString["ID"];
		    if(sID == null) Response.Redirect("Login.aspx" , true);

		    string sUserName = Session["UserName"].ToString();

			if(!this.IsPostBack)
			{
				// 创建 ExcelResponse
				ExcelResponse cExcelResponse = new ExcelResponse();
				cExcelResponse.DisableSheetDoubleClick = true;
				cExcelResponse.DisableSheetRightClick = true;
				cExcelResponse.DisableSheetSelection = true;

				// 打开 Sheet
				IExcelResSheet cSheet = cExcelResponse.OpenSheet("销售订单");

				// 打开数据表
				IExcelResCell cCell;
				string sConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;"
                + "Data Source="
                + Server.MapPath("demodata/soademo.mdb");

				string sSQL = "select * from OrderMaster where ID=?";

				System.Data.OleDb.OleDbConnection cOleDbConnection = new System.Data.OleDb.OleDbConnection( sConnectionString );
				System.Data.OleDb.OleDbCommand cOleDbCommand = new System.Data.OleDb.OleDbCommand(sSQL, cOleDbConnection);
				// int.Parse throws FormatException for an ID that is not an integer. The detail
				// query below reuses this same bound parameter.
				cOleDbCommand.Parameters.Add("ID", System.Data.OleDb.OleDbType.Integer).Value = int.Parse(sID);
				cOleDbConnection.Open();
				cOleDbCommand.CommandType = System.Data.CommandType.Text; 
				System.Data.OleDb.OleDbDataReader cOleDbDataReader = cOleDbCommand.ExecuteReader();
				string sDate;

				if(cOleDbDataReader.Read())
				{
					cCell = cSheet.OpenCell("D5"); cCell.Value = cOleDbDataReader["CustName"].ToString();
					cCell = cSheet.OpenCell("D6"); cCell.Value = cOleDbDataReader["CustDistrict"].ToString();
					cCell = cSheet.OpenCell("I5"); cCell.Value = cOleDbDataReader["OrderNum"].ToString();
					cCell = cSheet.OpenCell("I6"); sDate = cOleDbDataReader["OrderDate"].ToString();
					// Reformats the stored date as a four-digit year and two-digit month and day,
					// each followed by its 年, 月 or 日 marker.
					sDate = System.DateTime.Parse(sDate).ToString("yyyy年MM月dd日"); cCell.Value = sDate;
					cCell = cSheet.OpenCell("H18"); cCell.Value = cOleDbDataReader["SalesName"].ToString();
					cCell = cSheet.OpenCell("D18"); cCell.Value = cOleDbDataReader["MakerName"].ToString();
				}
				else
				{
					// The reader and connection are closed before Redirect because Redirect with
					// true ends the request, so the closing lines further down would not run.
					cOleDbDataReader.Close();
					cOleDbConnection.Close();
					Response.Redirect("Login.aspx" , true);
				}

				cOleDbDataReader.Close();

				sSQL = "select  * from OrderDetail"
					+ " where  OrderID =?";		// 条件子句
				// Only the text changes. The ID parameter added earlier stays on the command, so
				// the ? here is bound to the same order ID.
				cOleDbCommand.CommandText = sSQL;

				cOleDbDataReader = cOleDbCommand.ExecuteReader();
				int iCount = 0;
				while(cOleDbDataReader.Read())
				{
					// Detail rows start at sheet row 9, so the first line fills C9 to H9 and the
					// third fills C11 to H11.
					cCell = cSheet.OpenCell("C" + (9 + iCount).ToString());
					cCell.Value = cOleDbDataReader["ProductCode"].ToString();
					cCell = cSheet.OpenCell("D" + (9 + iCount).ToString());
					cCell.Value = cOleDbDataReader["ProductName"].ToString();
					cCell = cSheet.OpenCell("E" + (9 + iCount).ToString());
					cCell.Value = cOleDbDataReader["ProductType"].ToString();
					cCell = cSheet.OpenCell("F" + (9 + iCount).ToString());
					cCell.Value = cOleDbDataReader["Unit"].ToString();
					cCell = cSheet.OpenCell("G" + (9 + iCount).ToString());
					cCell.Value = cOleDbDataReader["Quantity"].ToString();
					cCell = cSheet.OpenCell("H" + (9 + iCount).ToString());
					cCell.Value = cOleDbDataReader["Price"].ToString();
					iCount ++;
				}
				cOleDbDataReader.Close();

				cOleDbConnection.Close();

				// 设置服务器参数
				SOAOfficeCtrl cSOAOfficeCtrl = new SOAOfficeCtrl();
				// Takes the host from the request's Host header, so the control contacts the same
				// host the page was reached through.
				cSOAOfficeCtrl.Server =  Request.ServerVariables["HTTP_HOST"];
				cSOAOfficeCtrl.ServerPort = "4357";
				
				// 打开文件
				cSOAOfficeCtrl.Assign(cExcelResponse);
				cSOAOfficeCtrl.WebOpen("doc/OrderForm.xls" , soaWorkMode.modeReview , sUserName , "Excel.Sheet" );


			}
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent hooks Page_Load to the Load event before base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
