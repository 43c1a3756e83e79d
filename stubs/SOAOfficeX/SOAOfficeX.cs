// 替身（stand-in）：浏览器中的电子表格控件在这里无法运行，这里只有网页调用的成员。
// WebOpen 把各工作表中用到的单元格画成普通的 HTML 表格，NeedSubmit 的单元格是输入框，表单提交到 SaveDataURL；
// ExcelRequest 从提交的表单中读回这些单元格。只影响真实控件外观和按键的设置只作为普通属性保存。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

namespace SOAOfficeX{
	public enum soaMainStyle{}
	public enum soaBorderStyle{}
	public enum soaWorkMode{ smDocumentTemplate, wmEditDocument, modeReview }

	public interface IExcelResCell{
		bool NeedSubmit{ get; set; }
		string Value{ get; set; }
	}

	public interface IExcelResSheet{
		bool FormMode{ get; set; }
		IExcelResCell OpenCell(string address);
		void UseRangeFormat(string range);
	}

	class ExcelResCell : IExcelResCell{
		public bool NeedSubmit{ get; set; }
		public string Value{ get; set; }
	}

	class ExcelResSheet : IExcelResSheet{
		// 单元格地址（如 D5）对应的单元格
		public Dictionary<string, ExcelResCell> Cells = new Dictionary<string, ExcelResCell>();
		public bool FormMode{ get; set; }

		public IExcelResCell OpenCell(string address){
			ExcelResCell cell;
			if(!Cells.TryGetValue(address, out cell))
				Cells[address] = cell = new ExcelResCell();
			return cell;
		}

		public void UseRangeFormat(string range){}
	}

	public class ExcelResponse{
		internal Dictionary<string, ExcelResSheet> Sheets = new Dictionary<string, ExcelResSheet>();
		public bool DisableSheetDoubleClick{ get; set; }
		public bool DisableSheetRightClick{ get; set; }
		public bool DisableSheetSelection{ get; set; }

		public IExcelResSheet OpenSheet(string name){
			ExcelResSheet sheet;
			if(!Sheets.TryGetValue(name, out sheet))
				Sheets[name] = sheet = new ExcelResSheet();
			return sheet;
		}
	}

	public class SOAOfficeCtrl{
		ExcelResponse response = new ExcelResponse();
		public string Server{ get; set; }
		public string ServerPort{ get; set; }
		public soaMainStyle MainStyle{ get; set; }
		public string Caption{ get; set; }
		public soaBorderStyle BorderStyle{ get; set; }
		public string SaveDataURL{ get; set; }

		public void Assign(ExcelResponse excelResponse){
			response = excelResponse;
		}

		// 列号与列字母：1 为 A，27 为 AA
		static string Letters(int column){
			return (column > 26 ? Letters((column - 1) / 26) : "") + (char)('A' + (column - 1) % 26);
		}

		public void WebOpen(string document, soaWorkMode mode, string userName, string progId){
			HttpContext context = HttpContext.Current;
			// 与真实控件一样，网站上没有的文档打不开
			if(!File.Exists(context.Server.MapPath(document)))
				throw new FileNotFoundException("文档不存在：" + document);
			bool edit = mode != soaWorkMode.modeReview;
			bool form = edit && !String.IsNullOrEmpty(SaveDataURL);
			StringBuilder html = new StringBuilder();
			html.Append("<h3>" + HttpUtility.HtmlEncode(Caption) + "</h3>\r\n<p>" + HttpUtility.HtmlEncode(document) + "</p>\r\n");
			if(form)
				html.Append("<form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(SaveDataURL) + "\">\r\n");
			foreach(KeyValuePair<string, ExcelResSheet> sheet in response.Sheets){
				// 表格从用到的第一行、第一列到最后一行、最后一列
				int top = int.MaxValue, bottom = 0, left = int.MaxValue, right = 0;
				foreach(string address in sheet.Value.Cells.Keys){
					Match match = Regex.Match(address, "^([A-Z]+)([0-9]+)$");
					int column = 0;
					foreach(char letter in match.Groups[1].Value)
						column = column * 26 + letter - 'A' + 1;
					int row = int.Parse(match.Groups[2].Value);
					top = Math.Min(top, row);
					bottom = Math.Max(bottom, row);
					left = Math.Min(left, column);
					right = Math.Max(right, column);
				}
				html.Append("<table border=\"1\"><caption>" + HttpUtility.HtmlEncode(sheet.Key) + "</caption>\r\n<tr><th></th>");
				for(int column = left; column <= right; column++)
					html.Append("<th>" + Letters(column) + "</th>");
				for(int row = top; row <= bottom; row++){
					html.Append("</tr>\r\n<tr><th>" + row + "</th>");
					for(int column = left; column <= right; column++){
						string address = Letters(column) + row;
						ExcelResCell cell;
						sheet.Value.Cells.TryGetValue(address, out cell);
						string value = cell == null ? "" : cell.Value;
						if(cell != null && cell.NeedSubmit && edit)
							html.Append("<td><input name=\"" + HttpUtility.HtmlAttributeEncode(sheet.Key + "!" + address) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\"></td>");
						else
							html.Append("<td>" + HttpUtility.HtmlEncode(value) + "</td>");
					}
				}
				html.Append("</tr></table>\r\n");
			}
			if(form)
				html.Append("<input type=\"submit\" value=\"保存\"></form>\r\n");
			context.Response.Write(html.ToString());
		}
	}

	public interface IExcelReqCell{
		string Value{ get; }
	}

	public interface IExcelReqSheet{
		IExcelReqCell OpenCell(string address);
	}

	class ExcelReqCell : IExcelReqCell{
		public string Value{ get; set; }
	}

	class ExcelReqSheet : IExcelReqSheet{
		public string Name;

		// 单元格提交的值，没有提交的单元格为 null
		public IExcelReqCell OpenCell(string address){
			ExcelReqCell cell = new ExcelReqCell();
			cell.Value = HttpContext.Current.Request.Form[Name + "!" + address];
			return cell;
		}
	}

	public class ExcelRequest{
		public IExcelReqSheet OpenSheet(string name){
			ExcelReqSheet sheet = new ExcelReqSheet();
			sheet.Name = name;
			return sheet;
		}

		// 保存成功：浏览器收到控件的应答，网页本身的输出不再显示
		public void ReturnOK(){
			HttpContext context = HttpContext.Current;
			context.Response.Write("<p>保存成功。</p><a href=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(context.Request.UrlReferrer)) + "\">返回</a>\r\n");
			((Page)context.Handler).Visible = false;
		}

		// 浏览器显示的是网页本身的输出（错误信息）
		public void ShowPage(int width, int height){}
	}
}
