/*
 * Lists every order, newest first, in the query sheet of doc/OrderQuery.xls and opens it in the
 * browser Excel control with double-click, right-click and selection disabled. One query reads all
 * OrderMaster rows and writes each one into columns B to F. No save target is set.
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
	// 查询功能
	public class OrderStat2 : System.Web.UI.Page{
		private void Page_Load(object sender, System.EventArgs e){
			// 判断用户是否登录，没有则强制跳转到登录页面 Login.aspx
			if(Session["UserName"]==null)
				Response.Redirect("Login.aspx", true);	
			string UserName=Session["UserName"].ToString();
			// 首次加载页面，包含了网页刷新的情况
			if(!this.IsPostBack){
				// 创建一个ExcelResponse对象，将在其中设置编辑环境
				ExcelResponse excelResponse = new ExcelResponse();
				excelResponse.DisableSheetDoubleClick=true;
				excelResponse.DisableSheetRightClick=true;
				excelResponse.DisableSheetSelection=true;
				// 获得工作表对象
				IExcelResSheet excelResSheet = excelResponse.OpenSheet("查询表");

				// 从数据库中读取所有的订单
				string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + 
					Server.MapPath("demodata/soademo.mdb");
				string strSQL="SELECT * from OrderMaster order by ID desc";				
				OleDbConnection MyConnection = new OleDbConnection(strConn);
				OleDbCommand MyCommand = new OleDbCommand(strSQL, MyConnection);
				MyConnection.Open();
				MyCommand.CommandType = CommandType.Text;
				// The reader is read forward once; an empty table leaves all data rows unwritten.
				OleDbDataReader myReader=MyCommand.ExecuteReader();

				// j is the record index, and record j lands on sheet row 5 + j, so the third order
				// (j = 2) goes to row 7.
				int j=0;
				excelResSheet.UseRangeFormat("B5:F7");
				while(myReader.Read()){					
					excelResSheet.OpenCell("B" + (5 + j).ToString()).Value=myReader["OrderNum"].ToString();
					// Unlike the order list, the date is written as the text the reader returns,
					// without reformatting.
					excelResSheet.OpenCell("C" + (5 + j).ToString()).Value=myReader["OrderDate"].ToString();	
					excelResSheet.OpenCell("D" + (5 + j).ToString()).Value=myReader["CustName"].ToString();	    
					excelResSheet.OpenCell("E" + (5 + j).ToString()).Value = myReader["SalesName"].ToString();
					// Amount is also written in its string form.
					excelResSheet.OpenCell("F" + (5 + j).ToString()).Value = myReader["Amount"].ToString();
					j++;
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
				// This caption and the template path are the only control settings that differ
				// from OrderStat.
				excelClient.Caption = "查询表";
				excelClient.BorderStyle = (SOAOfficeX.soaBorderStyle)0;
				// 将创建的编辑环境设置给webExcel上下文
				excelClient.Assign(excelResponse);
				// 打开第一个工作簿， 编辑模式为文档编辑模式
				excelClient.WebOpen("doc/OrderQuery.xls", soaWorkMode.wmEditDocument, 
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
