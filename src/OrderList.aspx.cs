/*
 * Builds the order list as raw HTML table rows and puts them into the LiteralGrid control. On the
 * first request it reads every OrderMaster row, highest ID first. Each order becomes one row with
 * its number, date, customer, salesperson and amount, plus links that edit, view or delete it by
 * ID. An empty table gets a single message row instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace soaexcel{
	// 销售订单列表页面
	public class OrderList : System.Web.UI.Page{
		// 对应OrderList.aspx页面中显示订单项的Literal控件
		protected System.Web.UI.WebControls.Literal LiteralGrid;

		private void Page_Load(object sender, System.EventArgs e){
			// 判断用户是否登录，没有则强制跳转到登录页面 Login.aspx
			if(Session["UserName"]==null)
				Response.Redirect("Login.aspx", true);
			// 页面加载过程中生成列表
			if(!this.IsPostBack){
				string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("demodata/soademo.mdb");
				string strSQL = "select * from OrderMaster order by ID DESC";
				OleDbConnection MyConnection = new OleDbConnection(strConn);
				OleDbCommand MyCommand = new OleDbCommand(strSQL, MyConnection);
				MyConnection.Open();

				MyCommand.CommandType = CommandType.Text;
				OleDbDataReader myReader;
				myReader=MyCommand.ExecuteReader();
				System.Text.StringBuilder sb=new System.Text.StringBuilder();
				// The message cell uses colspan 6 to cover the six columns that each order row
				// has.
				if (!myReader.HasRows){
					sb.Append("<tr class='XYDataGrid1-table-data-tr'>\r\n");
					sb.Append("<td colspan=6 width='100%' height='100' class='XYDataGrid1-data-cell' align='center'>" +
						"对不起，暂时没有销售订单。\r\n");
					sb.Append("</td></tr>\r\n");
				}
				else{
					while(myReader.Read()){
						// 每个数据行对应一个表格行
						sb.Append("<tr onmouseover='onColor(this)' onmouseout='offColor(this)' class='XYDataGrid1-table-data-tr'>\r\n");
						// Text taken from the database is HTML-encoded before it goes into the
						// markup.
						sb.Append("<td width='10%' height='16' bgcolor='' class='XYDataGrid1-data-cell'><div align='left'>" +
							HttpUtility.HtmlEncode(myReader["OrderNum"].ToString()) + "</div></td>\r\n");
						// The date comes back as text and is parsed so it can be shown as year,
						// month and day with Chinese unit characters.
						string sDate = myReader["OrderDate"].ToString();
						sDate = DateTime.Parse(sDate).ToString("yyyy年MM月dd日");
						sb.Append("<td width='15%' height='16' bgcolor='' class='XYDataGrid1-data-cell'><div align='left'>" +
							sDate + "</div></td>\r\n");
						sb.Append("<td width='30%' height='16' bgcolor='' class='XYDataGrid1-data-cell'><div align='left'><font face='宋体'>" +
							HttpUtility.HtmlEncode(myReader["CustName"].ToString()) + "</font></div></td>\r\n");
						sb.Append("<td width='10%' height='16' bgcolor='' class='XYDataGrid1-data-cell'><div align='center'><font face='宋体'>" +
							HttpUtility.HtmlEncode(myReader["SalesName"].ToString()) + "</font></div></td>\r\n");
						// Amount is converted through its string form and printed with the c
						// format, which uses the currency symbol and decimals of the current
						// culture.
						double dAmount=System.Convert.ToDouble(myReader["Amount"].ToString());
						sb.Append("<td width='10%' height='16' bgcolor='' class='XYDataGrid1-data-cell'><div align='center'><font face='宋体'>" +
							dAmount.ToString("c") + "</font></div></td>\r\n");
						sb.Append("<td width='25%' height='16' bgcolor='' class='XYDataGrid1-data-cell'><div align='center'>\r\n");
						// Each link carries the numeric ID. The delete link calls a makeSureDelete
						// script function with the ID instead of linking to DelOrder.aspx
						// directly.
						sb.Append("<a class=OPLink href=\"OpenOrder.aspx?ID=" + myReader["ID"].ToString() + "\">修改</a>&nbsp;&nbsp;&nbsp;\r\n");
						sb.Append("<a class=OPLink href=\"ViewOrder.aspx?ID=" + myReader["ID"].ToString() + "\">只读查看&打印</a>&nbsp;&nbsp;&nbsp;\r\n");
						sb.Append("<a class=OPLink href=\"javascript:makeSureDelete(" + myReader["ID"].ToString() + ");\">删除</a>\r\n");
						sb.Append("</div></td></tr>\r\n");
					}
				}
				// The reader and connection are closed before the finished HTML is handed to the
				// control.
				myReader.Close();
				MyConnection.Close();

				LiteralGrid.Text=sb.ToString();
			}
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
