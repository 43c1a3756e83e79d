/*
 * Deletes one order and its detail rows from the Access database, then returns to the order list.
 * The request must come from a logged-in session, carry an ID in the query string and carry a Key
 * equal to the session's DeleteKey, which Login creates; each failed check ends the request with a
 * redirect.
 */
using System;using System.Collections;using System.ComponentModel;using System.Data;using System.Drawing;using System.Web;using System.Web.SessionState;using System.Web.UI;using System.Web.UI.WebControls;using System.Web.UI.HtmlControls;using System.Data.OleDb;
namespace soaexcel{
	// 根据URL参数中的ID删除某个订单
	public class DelOrder : System.Web.UI.Page{
		private void Page_Load(object sender, System.EventArgs e){
			// 判断用户是否登录，没有则强制跳转到登录页面 Login.aspx
			if(Session["UserName"]==null)
				Response.Redirect("Login.aspx", true);
			// 删除的订单ID
			string ID = Request.QueryString["ID"];
			// Response.Redirect with true ends the request, so no later line runs after a failed
			// check.
			if(ID==null)
				Response.Redirect("Login.aspx", true);
			// 只接受订单列表页面给出的删除链接
			if(Request.QueryString["Key"]!=(string)Session["DeleteKey"])
				Response.Redirect("OrderList.aspx", true);
			string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + 
				Server.MapPath("demodata/soademo.mdb");
			OleDbConnection MyConnection = new OleDbConnection(strConn);
			MyConnection.Open();
			try{
				OleDbCommand MyCommand = new OleDbCommand();
				MyCommand.Connection = MyConnection;
				MyCommand.CommandType = CommandType.Text;
				string strSQL = "delete * from OrderDetail  where OrderID=?";
				MyCommand.CommandText = strSQL;
				MyCommand.Parameters.Add("@ID", OleDbType.Integer).Value = ID;
				MyCommand.ExecuteNonQuery();
				// The @ID parameter added above stays on the command and fills the ? of this
				// second statement, so the detail rows and the master row are removed by the same
				// ID.
				strSQL="delete * from OrderMaster  where ID=?";
				MyCommand.CommandText = strSQL;
				MyCommand.ExecuteNonQuery();
			} finally{
				// Closing in finally releases the database file even when one of the deletes
				// throws.
				MyConnection.Close();
			}
			// 返回到订单列表页面
			Response.Redirect("OrderList.aspx", true);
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
