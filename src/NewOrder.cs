/*
 * Shows an empty order form in the browser Excel control. On the first request only, Page_Load
 * builds an ExcelResponse for the order sheet, marks the cells the control must send back and
 * fills a few defaults. It then configures a SOAOfficeCtrl, hands it the response with Assign and
 * opens doc/OrderForm.xls as a template. The control posts the submitted cells to SaveOrder.aspx,
 * which reads back the same cell addresses.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using SOAOfficeX;

namespace soaexcel{
	// 建立一个空白的新订单页面
	public class NewOrder : System.Web.UI.Page{
		private void Page_Load(object sender, System.EventArgs e){
			// 判断用户是否登录，没有则强制跳转到登录页面 Login.aspx
			if(Session["UserName"]==null)
				Response.Redirect("Login.aspx", true);
			// This runs after the session check, so UserName is set; it fills the maker cell D18
			// and is also passed to WebOpen.
			string UserName=Session["UserName"].ToString();
			// 首次加载页面，包含了网页刷新的情况
			if(!this.IsPostBack){
				// 创建一个ExcelResponse对象，将在其中设置编辑环境
				ExcelResponse excelResponse = new ExcelResponse();
				// 获得工作表对象
				IExcelResSheet excelResSheet = excelResponse.OpenSheet("销售订单");
				// 设置工作表为表单模式，用户通过Tab键可以在需要录入数据的单元格中逐个跳转
				excelResSheet.FormMode = true;
				// 下面以指定单元格的方式设置需要填写数据的单元格
				// 小优化： 非必填内容如供应商名称等可以不设置
				IExcelResCell excelResCell=excelResSheet.OpenCell("D5");
				excelResCell.NeedSubmit = true;
				excelResCell=excelResSheet.OpenCell("D6");
				excelResCell.NeedSubmit = true;

				// SaveOrder stores the value of I5 as the order number.
				excelResCell=excelResSheet.OpenCell("I5");
				excelResCell.NeedSubmit = true;				
				// 设置一个默认的客户编号
				excelResCell.Value = "20080101001";			

				// I6 and D18 get values but are not marked for submission. SaveOrder does not read
				// them and takes the order date from the server clock instead.
				excelResCell=excelResSheet.OpenCell("I6");
				// 设置当前编辑的日期为默认值
				excelResCell.Value = DateTime.Now.ToString("yyyy年MM月dd日");

				excelResCell=excelResSheet.OpenCell("H18");
				excelResCell.NeedSubmit = true;	
				excelResCell=excelResSheet.OpenCell("D18");
				excelResCell.Value = UserName;	

				excelResCell=excelResSheet.OpenCell("I16");
				excelResCell.NeedSubmit = true;

				// 订单的明细信息录入区域： 这里指定单独编辑单元格的方式逐个设置区域中的每个单元格
				// 也可以使用设置区域风格的方式，详见C#调用控件工作表端API OpenRange方法的使用
				for(int i=0;i<7;i++){
					// i runs from 0 to 6, giving rows 9 to 15. Columns C to H of each row hold the
					// product code, name, type, unit, quantity and price that SaveOrder reads.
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
				// The control sends the form to this page, where the posted cells are read with
				// ExcelRequest.
				excelClient.SaveDataURL="SaveOrder.aspx";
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
	}	// NewOrder类(结束)
}	// 命名空间soaexcel(结束)
