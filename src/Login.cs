/*
 * Signs in the one administrator account. On a postback whose user name is admin and whose
 * password matches the AdminPassword app setting, it stores the user in the session together with
 * a new DeleteKey and goes to the order list.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace soaexcel{
	// 后台用户登录
	public class Login : System.Web.UI.Page{
		private void Page_Load(object sender, System.EventArgs e){
			// 这里我们选择的是最简单的方法，对于真实应用应修改为根据数据库内的记录决定；密码在 Web.config 的 appSettings 中设置
			if(IsPostBack && Request.Form["TextUserName"].ToString()=="admin" && Request.Form["TextPassword"].ToString()==System.Web.Configuration.WebConfigurationManager.AppSettings["AdminPassword"]){
				Session["UserName"] = "admin";
				// 删除订单时核对的随机码，其他网站引导浏览器打开的删除链接没有它
				Session["DeleteKey"] = Guid.NewGuid().ToString("N");
				Response.Redirect("OrderList.aspx", true);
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
