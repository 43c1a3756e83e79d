/*
 * Opens an existing order in the browser Excel control for editing. On the first request Page_Load
 * reads the OrderMaster row for the query-string ID into the header cells and marks the same cells
 * as NewOrder for submission. It then fills the detail rows from OrderDetail and opens the
 * template with the control. The save target carries the ID, so UpdateOrder.aspx knows which order
 * to rewrite. A missing ID, or an ID with no master row, sends the browser to Login.aspx.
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

namespace soaexcel{
	// 打开URL参数中ID指定的订单进行编辑
	public class OpenOrder : System.Web.UI.Page{
		private void Page_Load(object sender, System.EventArgs e){
			// 判断用户是否登录，没有则强制跳转到登录页面 Login.aspx
			if(Session["UserName"]==null)
				Response.Redirect("Login.aspx", true);
						
			// 打开的订单ID， 也可以直接通过URL传入文档ID（必须是数据库中存在）
			string ID = Request.QueryString["ID"];
			if(ID==null)
				Response.Redirect("Login.aspx", true);
			string UserName=Session["UserName"].ToString();			
			// 首次加载页面，包含了网页刷新的情况
			if(!this.IsPostBack){
				SOAOfficeX.ExcelResponse excelResponse = new ExcelResponse();
				IExcelResSheet excelResSheet = excelResponse.OpenSheet("销售订单");
				excelResSheet.FormMode = true;
				IExcelResCell excelResCell;
				// 根据ID参数，直接从OLEDB数据库读取订单数据打开表单
				string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + 
					Server.MapPath("demodata/soademo.mdb");
				string strSQL = "select * from OrderMaster where ID=?";
				OleDbConnection MyConnection = new OleDbConnection(strConn);
				OleDbCommand MyCommand = new OleDbCommand(strSQL, MyConnection);
				
				// 以下是操作数据库的核心语句
				MyConnection.Open();

				MyCommand.CommandType = CommandType.Text;
				// The OLE DB provider binds parameters by position, so this one parameter fills
				// the single ? and is reused unchanged by the detail query below.
				MyCommand.Parameters.Add("@ID", OleDbType.Integer).Value = ID;
				OleDbDataReader myReader;	
				myReader=MyCommand.ExecuteReader();
		
				if(myReader.Read()){				
					excelResCell=excelResSheet.OpenCell("D5");
					excelResCell.NeedSubmit = true;
					excelResCell.Value = myReader["CustName"].ToString();
					excelResCell=excelResSheet.OpenCell("D6");
					excelResCell.NeedSubmit = true;				
					excelResCell.Value = myReader["CustDistrict"].ToString();
					
					// 加载订单的主要信息
					excelResCell=excelResSheet.OpenCell("I5");				
					excelResCell.NeedSubmit = true;	
					excelResCell.Value = myReader["OrderNum"].ToString();
				
					excelResCell=excelResSheet.OpenCell("I6");
					// The stored date is read as text and parsed again so it is shown in the same
					// year-month-day form NewOrder uses. I6 is not marked for submission, and
					// UpdateOrder leaves OrderDate unchanged.
					string sDate = myReader["OrderDate"].ToString();
					sDate = DateTime.Parse(sDate).ToString("yyyy年MM月dd日");
					excelResCell.Value =  sDate;

					excelResCell=excelResSheet.OpenCell("H18");
					excelResCell.NeedSubmit = true;	
					excelResCell.Value =myReader["SalesName"].ToString();	

					excelResCell=excelResSheet.OpenCell("D18");
					excelResCell.Value = myReader["MakerName"].ToString();	

					excelResCell=excelResSheet.OpenCell("I16");
					excelResCell.NeedSubmit = true;
				}
				else{
					// The reader and connection are closed here because the redirect below ends
					// the request, so the close calls further down would not run.
					myReader.Close();
					MyConnection.Close();
					Response.Redirect("Login.aspx", true);	// 没有对应的文档
				}
				// The reader is closed before the command runs again on the same connection, which
				// stays busy while a reader is open.
				myReader.Close();
				
				// 设置可编辑的单元格
				int i=0;
				// Every detail cell in rows 9 to 15 is marked for submission, whether or not a
				// detail record fills it, so new lines can be typed into empty rows.
				for(i=0;i<7;i++){
					excelResCell=excelResSheet.OpenCell("C" + (9 + i).ToString());
					excelResCell.NeedSubmit = true;	

					excelResCell=excelResSheet.OpenCell("D" + (9 + i).ToString());
					excelResCell.NeedSubmit = true;	

					excelResCell=excelResSheet.OpenCell("E" + (9 + i).ToString());
					excelResCell.NeedSubmit = true;	

					excelResCell=excelResSheet.OpenCell("F" + (9 + i).ToString());
					excelResCell.NeedSubmit = true;	

					excelResCell=excelResSheet.OpenCell("G" + (9 + i).ToString());
					excelResCell.NeedSubmit = true;	

					excelResCell=excelResSheet.OpenCell("H" + (9 + i).ToString());
					excelResCell.NeedSubmit = true;	
				}
				
				// 加载订单的明细
				strSQL="select  * from OrderDetail where  OrderID =?";
				MyCommand.CommandText =  strSQL;
				
				myReader=MyCommand.ExecuteReader();
				// i restarts at 0, so the first detail record goes to row 9, the second to row 10,
				// and so on in the order the query returns them.
				i=0;
				while(myReader.Read()){
					excelResCell=excelResSheet.OpenCell("C" + (9 + i).ToString());
					excelResCell.Value = myReader["ProductCode"].ToString();	
					excelResCell=excelResSheet.OpenCell("D" + (9 + i).ToString());
					excelResCell.Value = myReader["ProductName"].ToString();	    
					excelResCell=excelResSheet.OpenCell("E" + (9 + i).ToString());
					excelResCell.Value = myReader["ProductType"].ToString();	
					excelResCell=excelResSheet.OpenCell("F" + (9 + i).ToString());
					excelResCell.Value = myReader["Unit"].ToString();	
					excelResCell=excelResSheet.OpenCell("G" + (9 + i).ToString());
					excelResCell.Value = myReader["Quantity"].ToString();	
					excelResCell=excelResSheet.OpenCell("H" + (9 + i).ToString());
					excelResCell.Value = myReader["Price"].ToString();	
					i++;
				}
				myReader.Close();
				MyConnection.Close();
			

				// 以下是控件的端代码，一般为创建网页控件对象、设置各种参数、设置服务器、打开工作簿和提交表单几个步骤
				// 该部分代码都可以直接复制到需要调用控件的网页中，但需视具体情况来修改部分参数
				// 创建一个SOAOffice.SOAOfficeCtrl对象
				SOAOfficeCtrl excelClient = new SOAOfficeCtrl();
				// 服务器地址和端口号，
				excelClient.Server = Request.ServerVariables["HTTP_HOST"];
				excelClient.ServerPort = "4357";
				// 以下缺省参数一般不用设置，用户可以自己参考帮助文档修改外观
				excelClient.MainStyle = (SOAOfficeX.soaMainStyle)2;
				excelClient.Caption = "您可以修改这里的文字，正式版本的控件不会出现示例厂商的关于对话框";
				excelClient.BorderStyle = (SOAOfficeX.soaBorderStyle)0;
				// For ID 12 this gives UpdateOrder.aspx?ID=12.
				excelClient.SaveDataURL="UpdateOrder.aspx?ID=" + ID;
				// 将创建的编辑环境设置给webExcel上下文
				excelClient.Assign(excelResponse);
				// 打开第一个工作簿， 编辑模式为文档模板模式（每次打开的都是空白文档）
				excelClient.WebOpen("doc/OrderForm.xls", soaWorkMode.smDocumentTemplate, 
					UserName,"Excel.Sheet");
			}	// 首次加载页面结束
		}	// Page_Load(结束)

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
