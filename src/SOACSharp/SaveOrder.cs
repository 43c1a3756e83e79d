/*
 * Receives the form that the browser Excel control posts from NewOrder and inserts a new order.
 * Page_Load reads the header cells through ExcelRequest and records a missing customer or
 * salesperson name in ErrorMsg. When nothing is missing, it writes one OrderMaster row and up to
 * seven OrderDetail rows in one transaction, then answers with ReturnOK. Otherwise it answers with
 * ShowPage and writes nothing. Afterwards it computes BaseUrl from the request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using SOAOfficeX;

namespace SOACSharp{
	// 将数据提取出来写入数据库
	public class SaveOrder : System.Web.UI.Page{
		// 错误信息保存在这里，一般情况下如果这个字段数据不为空，则表示出现错误，此时不会修改数据库
		public string ErrorMsg="";
		// 获得Web应用的基本URL
		public string BaseUrl="";

		private void Page_Load(object sender, System.EventArgs e){
			// 判断用户是否登录，没有则强制跳转到登录页面 Login.aspx
			if(Session["UserName"]==null)
				Response.Redirect("Login.aspx", true);

			string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + 
				Server.MapPath("demodata/soademo.mdb");
			
			OleDbConnection MyConnection = new OleDbConnection(strConn);
			MyConnection.Open();
			OleDbCommand MyCommand = new OleDbCommand();
			MyCommand.Connection = MyConnection;
			MyCommand.CommandType = CommandType.Text;
			string strSQL;
			
			// 创建webExcel上下文请求对象，用于读取服务器返回的数据
			SOAOfficeX.ExcelRequest excelRequest = new ExcelRequest();
			IExcelReqSheet excelReqSheet = excelRequest.OpenSheet("销售订单");
			IExcelReqCell excelReqCell = excelReqSheet.OpenCell("I5");
			string OrderNum=excelReqCell.Value;
			// The order date is the server's current time as a string, passed below to a Date
			// parameter. The sheet's I6 cell is not read.
			string OrderDate=System.DateTime.Now.ToString();
			
			excelReqCell = excelReqSheet.OpenCell("D5");
			string CustName=excelReqCell.Value;
			// Each missing required value appends one HTML list item, so two missing names give
			// two items, and any item blocks the insert.
			if (CustName=="")
				ErrorMsg+="<li>客户名称</li>";
			excelReqCell = excelReqSheet.OpenCell("D6");
			string CustDistrict=excelReqCell.Value;

			excelReqCell = excelReqSheet.OpenCell("H18");
			string SalesName=excelReqCell.Value;
			if (SalesName=="")
				ErrorMsg+="<li>业务员</li>";

			excelReqCell = excelReqSheet.OpenCell("I16");
			string OrderAmount=excelReqCell.Value;
			
			try{
				if(ErrorMsg==""){
					// 订单和明细在同一事务中写入，出错时关闭连接即回滚
					MyCommand.Transaction = MyConnection.BeginTransaction();
					// 书写插入订单SQL语句
					strSQL="Insert into OrderMaster(OrderNum, OrderDate, " + 
						"CustName, CustDistrict, MakerName, SalesName, Amount) values(?, ?, ?, ?, 'admin', ?, ?)";
					// The ? markers are bound by position, so the Add calls must follow the column
					// order of the VALUES list. MakerName is the fixed text admin, not a
					// parameter.
					MyCommand.CommandText = strSQL;
					// ?? turns a null cell value into an empty string. Date, Amount, Quantity and
					// Price are passed as strings and converted to their declared OleDbType when
					// the command runs.
					MyCommand.Parameters.Add("@OrderNum", OleDbType.VarWChar).Value = OrderNum ?? "";
					MyCommand.Parameters.Add("@OrderDate", OleDbType.Date).Value = OrderDate;
					MyCommand.Parameters.Add("@CustName", OleDbType.VarWChar).Value = CustName ?? "";
					MyCommand.Parameters.Add("@CustDistrict", OleDbType.VarWChar).Value = CustDistrict ?? "";
					MyCommand.Parameters.Add("@SalesName", OleDbType.VarWChar).Value = SalesName ?? "";
					MyCommand.Parameters.Add("@Amount", OleDbType.Double).Value = OrderAmount;
					MyCommand.ExecuteNonQuery();
					// Clearing empties the parameter list so the next statement starts with only
					// its own parameters.
					MyCommand.Parameters.Clear();
				
					// 书写获取刚新增记录的SQL语句
					strSQL="select @@IDENTITY";
					// @@IDENTITY returns the last AutoNumber created on this connection, which is
					// the ID of the order just inserted; the detail rows use it as OrderID.
					MyCommand.CommandText = strSQL;
					OleDbDataReader myReader;	
					myReader=MyCommand.ExecuteReader();
					string ID="1";
					if(myReader.Read())
						ID=myReader[0].ToString();
					myReader.Close();
			
					// 添加明细记录
					for(int i=0;i<7;i++){
						// Rows 9 to 15 match the cells NewOrder marked for submission. A row is
						// stored only when code, name, quantity and price are all non-empty, so
						// blank rows are skipped.
						string ProductCode=excelReqSheet.OpenCell("C" + (9 + i).ToString()).Value;
						string ProductName=excelReqSheet.OpenCell("D" + (9 + i).ToString()).Value;
						string ProductType=excelReqSheet.OpenCell("E" + (9 + i).ToString()).Value;
						string Unit=excelReqSheet.OpenCell("F" + (9 + i).ToString()).Value;

						string Quantity=excelReqSheet.OpenCell("G" + (9 + i).ToString()).Value;
						string Price=excelReqSheet.OpenCell("H" + (9 + i).ToString()).Value;
						if(ProductCode!="" && ProductName!="" && Quantity!="" && Price!=""){
							strSQL="Insert into OrderDetail(OrderID, ProductCode, ProductName, " + 
								"ProductType, Unit, Quantity, Price) values(?, ?, ?, ?, ?, ?, ? )";
							MyCommand.CommandText = strSQL;	
							MyCommand.Parameters.Add("@OrderID", OleDbType.Integer).Value = ID;
							MyCommand.Parameters.Add("@ProductCode", OleDbType.VarWChar).Value = ProductCode ?? "";
							MyCommand.Parameters.Add("@ProductName", OleDbType.VarWChar).Value = ProductName ?? "";
							MyCommand.Parameters.Add("@ProductType", OleDbType.VarWChar).Value = ProductType ?? "";
							MyCommand.Parameters.Add("@Unit", OleDbType.VarWChar).Value = Unit ?? "";
							MyCommand.Parameters.Add("@Quantity", OleDbType.Double).Value = Quantity;
							MyCommand.Parameters.Add("@Price", OleDbType.Double).Value = Price;
							MyCommand.ExecuteNonQuery();
							MyCommand.Parameters.Clear();
						}
					}
					MyCommand.Transaction.Commit();
					// 反馈请求结果
					excelRequest.ReturnOK();
				} else
					// excelRequest.ShowPage很重要，它使原始请求中的数据提交失效
					// 而重新请求服务器要求弹出一个网页，显示错误信息（标识一个错误发生）
					excelRequest.ShowPage(578, 252);	// 请注意：这里不能使用Response.Redirect，这是由于IE的一个BUG引起	
	
			} finally{
				MyConnection.Close();
			}

			// 获得BaseURL
			string BaseScriptFileName="saveorder.aspx";
			string CurrentLocation="http://" + Request.ServerVariables["HTTP_HOST"] +  
				Request.ServerVariables["SCRIPT_NAME"];
			// Cuts the length of saveorder.aspx, 14 characters, off the end of the current URL, so
			// a script path of /app/SaveOrder.aspx gives a result ending in /app/. Only the length
			// is used, so letter case does not matter.
			BaseUrl= CurrentLocation.Substring(0, CurrentLocation.Length - BaseScriptFileName.Length);
		}

		override protected void OnInit(EventArgs e){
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
		private void InitializeComponent(){    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
