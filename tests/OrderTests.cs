/*
 * End-to-end tests of the order pages, run over HTTP against the site that the shared Site fixture
 * starts. Each test signs in, opens a page, turns its input fields into a form dictionary with
 * Site.Inputs, overwrites cells by their "sheet!address" names through Fill, and posts the form
 * back as a browser would. Results are checked in the returned HTML and, through Site.Count,
 * directly in the database file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace soaexcel.Tests{
	/// <summary>
	/// Joins the collection defined by SiteCollection, so xUnit builds one Site for all these tests
	/// and runs them one at a time, which they need because they share one database file.
	/// </summary>
	[Collection("site")]
	public class OrderTests{
		const string NoOrders = "对不起，暂时没有销售订单。";
		Site site;

		// 每个测试从空数据库开始
		public OrderTests(Site site){
			this.site = site;
			// xUnit makes a new instance for each test, so this runs before every one; File.Delete
			// does not throw when the file is already gone.
			File.Delete(Site.Database);
		}

		// 填写表单中的客户名称、业务员、金额和明细行（每行依次为 C 到 H 列）
		static Dictionary<string, string> Fill(Dictionary<string, string> form, string customer, string sales, string amount, params string[][] lines){
			form["销售订单!D5"] = customer;
			form["销售订单!H18"] = sales;
			form["销售订单!I16"] = amount;
			for(int i = 0; i < lines.Length; i++)
				for(int column = 0; column < 6; column++)
					form["销售订单!" + "CDEFGH"[column] + (9 + i)] = lines[i][column];
			return form;
		}

		// 像用户一样打开新订单，填写后保存
		static string Save(HttpClient client, string customer, string sales, string amount, params string[][] lines){
			Dictionary<string, string> form = Fill(Site.Inputs(Site.Get(client, "NewOrder.aspx")), customer, sales, amount, lines);
			return Site.Post(client, "SaveOrder.aspx", form).Content.ReadAsStringAsync().Result;
		}

		static List<string> Ids(string list){
			List<string> ids = new List<string>();
			foreach(Match match in Regex.Matches(list, @"OpenOrder\.aspx\?ID=(\d+)"))
				ids.Add(match.Groups[1].Value);
			return ids;
		}

		[Fact]
		public void SignInReachesTheEmptyOrderList(){
			// HttpClient follows redirects, so RequestMessage holds the last URL, here the list
			// page reached after signing in.
			HttpResponseMessage response = site.SignIn(site.Client(), "123");
			Assert.EndsWith("/OrderList.aspx", response.RequestMessage.RequestUri.AbsolutePath);
			string list = response.Content.ReadAsStringAsync().Result;
			Assert.Contains(NoOrders, list);
			Assert.Contains("href=\"NewOrder.aspx\"", list);
		}

		[Fact]
		public void WrongPasswordStaysOnSignIn(){
			HttpClient client = site.Client();
			HttpResponseMessage response = site.SignIn(client, "12");
			Assert.EndsWith("/Login.aspx", response.RequestMessage.RequestUri.AbsolutePath);
			// A later request from the same client still ends at Login.aspx, so the failed sign-in
			// left no usable session.
			Assert.EndsWith("/Login.aspx", client.GetAsync("OrderList.aspx").Result.RequestMessage.RequestUri.AbsolutePath);
		}

		[Fact]
		public void PagesWithoutSessionOrIdGoToSignIn(){
			HttpClient visitor = site.Client();
			foreach(string page in new[]{ "OrderList.aspx", "NewOrder.aspx", "SaveOrder.aspx", "OpenOrder.aspx?ID=1", "UpdateOrder.aspx?ID=1",
				"ViewOrder.aspx?ID=1", "DelOrder.aspx?ID=1", "OrderStat.aspx", "OrderStat2.aspx" })
				Assert.EndsWith("/Login.aspx", visitor.GetAsync(page).Result.RequestMessage.RequestUri.AbsolutePath);
			HttpClient admin = site.SignedIn();
			foreach(string page in new[]{ "OpenOrder.aspx", "UpdateOrder.aspx", "ViewOrder.aspx", "DelOrder.aspx" })
				Assert.EndsWith("/Login.aspx", admin.GetAsync(page).Result.RequestMessage.RequestUri.AbsolutePath);
		}

		[Fact]
		public void NewOrderOpensABlankFormWithDefaults(){
			string page = Site.Get(site.SignedIn(), "NewOrder.aspx");
			Dictionary<string, string> form = Site.Inputs(page);
			// D5 and H15 come back as empty inputs while I5 is pre-filled; the date and user name
			// appear as plain cells, not inputs.
			Assert.Equal("", form["销售订单!D5"]);
			Assert.Equal("20080101001", form["销售订单!I5"]);
			Assert.Equal("", form["销售订单!H15"]);
			Assert.Contains("<td>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</td>", page);
			Assert.Contains("<td>admin</td>", page);
			Assert.Contains("action=\"SaveOrder.aspx\"", page);
		}

		[Fact]
		public void SavedOrderShowsInTheListWithItsLines(){
			HttpClient client = site.SignedIn();
			Assert.Contains("保存成功", Save(client, "华东贸易", "张三", "12345.5",
				new[]{ "P01", "打印机", "A4", "台", "2", "1000" }, new[]{ "P02", "纸", "", "箱", "5", "20" }));
			string list = Site.Get(client, "OrderList.aspx");
			Assert.Contains("华东贸易", list);
			Assert.Contains("张三", list);
			// 12345.5 is listed with a thousands separator and two decimals, as 12,345.50.
			Assert.Contains("12,345.50", list);
			Assert.Equal(2, Site.Count("OrderDetail"));
			Dictionary<string, string> form = Site.Inputs(Site.Get(client, "OpenOrder.aspx?ID=" + Assert.Single(Ids(list))));
			Assert.Equal("打印机", form["销售订单!D9"]);
			Assert.Equal("20", form["销售订单!H10"]);
			Assert.Equal("", form["销售订单!C11"]);

			// 明细中数量不是数字：保存失败，订单和已写入的明细都不留下
			Save(client, "华南商行", "李四", "66", new[]{ "P03", "墨盒", "黑", "个", "3", "22" }, new[]{ "P04", "纸", "", "箱", "五", "20" });
			Assert.DoesNotContain("华南商行", Site.Get(client, "OrderList.aspx"));
			Assert.Equal(2, Site.Count("OrderDetail"));
		}

		[Fact]
		public void OpenedOrderIsUpdatedAndItsLinesReplaced(){
			HttpClient client = site.SignedIn();
			Save(client, "华东贸易", "张三", "100", new[]{ "P01", "打印机", "A4", "台", "2", "30" }, new[]{ "P02", "纸", "", "箱", "5", "8" });
			string id = Ids(Site.Get(client, "OrderList.aspx"))[0];
			string page = Site.Get(client, "OpenOrder.aspx?ID=" + id);
			Assert.Contains("action=\"UpdateOrder.aspx?ID=" + id + "\"", page);
			Dictionary<string, string> form = Site.Inputs(page);
			Assert.Equal("华东贸易", form["销售订单!D5"]);
			Assert.Equal("张三", form["销售订单!H18"]);
			Assert.Equal("纸", form["销售订单!D10"]);
			// The second line is sent as six empty strings rather than left out, so its old cells
			// are posted empty; the detail count of 1 below shows an empty line is not stored.
			Fill(form, "华南商行", "李四", "66", new[]{ "P03", "墨盒", "黑", "个", "3", "22" }, new[]{ "", "", "", "", "", "" });
			Assert.Contains("保存成功", Site.Post(client, "UpdateOrder.aspx?ID=" + id, form).Content.ReadAsStringAsync().Result);
			string list = Site.Get(client, "OrderList.aspx");
			Assert.Contains("华南商行", list);
			Assert.DoesNotContain("华东贸易", list);
			Assert.Contains("66.00", list);
			form = Site.Inputs(Site.Get(client, "OpenOrder.aspx?ID=" + id));
			Assert.Equal("墨盒", form["销售订单!D9"]);
			Assert.Equal("", form["销售订单!D10"]);
			Assert.Equal(1, Site.Count("OrderDetail"));

			// 修改失败（数量不是数字）时原来的订单和明细不变
			Fill(form, "华北公司", "王五", "70", new[]{ "P05", "硒鼓", "", "个", "1", "70" }, new[]{ "P06", "纸", "", "箱", "五", "20" });
			Site.Post(client, "UpdateOrder.aspx?ID=" + id, form);
			Assert.Contains("华南商行", Site.Get(client, "OrderList.aspx"));
			Assert.Equal("墨盒", Site.Inputs(Site.Get(client, "OpenOrder.aspx?ID=" + id))["销售订单!D9"]);
			Assert.Equal(1, Site.Count("OrderDetail"));
		}

		[Fact]
		public void ViewShowsTheOrderWithoutInputs(){
			HttpClient client = site.SignedIn();
			Save(client, "华东贸易", "张三", "100", new[]{ "P01", "打印机", "A4", "台", "2", "50" });
			string page = Site.Get(client, "ViewOrder.aspx?ID=" + Ids(Site.Get(client, "OrderList.aspx"))[0]);
			Assert.DoesNotContain("<input", page);
			Assert.DoesNotContain("<form", page);
			Assert.Contains("<td>华东贸易</td>", page);
			Assert.Contains("<td>P01</td><td>打印机</td><td>A4</td><td>台</td><td>2</td><td>50</td>", page);
		}

		[Fact]
		public void DeleteRemovesTheOrderAndItsLines(){
			HttpClient client = site.SignedIn();
			Save(client, "华东贸易", "张三", "100", new[]{ "P01", "打印机", "A4", "台", "2", "50" });
			string list = Site.Get(client, "OrderList.aspx");
			string id = Ids(list)[0];
			// 不是列表页面给出的删除链接（没有随机码）不删除
			client.GetAsync("DelOrder.aspx?ID=" + id).Wait();
			Assert.Contains("华东贸易", Site.Get(client, "OrderList.aspx"));
			// The Key is copied from the first &Key= link in the list page and sent with the ID of
			// the only order.
			HttpResponseMessage response = client.GetAsync("DelOrder.aspx?ID=" + id + "&Key=" + Regex.Match(list, @"&Key=(\w+)").Groups[1].Value).Result;
			Assert.EndsWith("/OrderList.aspx", response.RequestMessage.RequestUri.AbsolutePath);
			Assert.Contains(NoOrders, response.Content.ReadAsStringAsync().Result);
			Assert.Equal(0, Site.Count("OrderDetail"));
		}

		[Fact]
		public void MissingCustomerOrSalespersonIsListedAndNothingStored(){
			HttpClient client = site.SignedIn();
			string answer = Save(client, "", "张三", "100", new[]{ "P01", "打印机", "A4", "台", "2", "50" });
			// Each missing field is named in its own list item, and a field that was given is not
			// listed.
			Assert.Contains("<li>客户名称</li>", answer);
			Assert.DoesNotContain("<li>业务员</li>", answer);
			answer = Save(client, "华东贸易", "", "100");
			Assert.Contains("<li>业务员</li>", answer);
			Assert.DoesNotContain("<li>客户名称</li>", answer);
			Assert.Contains("href=\"" + site.Url + "OrderList.aspx\"", answer);
			Assert.Contains(NoOrders, Site.Get(client, "OrderList.aspx"));
			Assert.Equal(0, Site.Count("OrderDetail"));

			// An order with no detail lines passes the check, so the update below has an order to
			// work on.
			Save(client, "华东贸易", "张三", "100");
			string id = Ids(Site.Get(client, "OrderList.aspx"))[0];
			Dictionary<string, string> form = Fill(Site.Inputs(Site.Get(client, "OpenOrder.aspx?ID=" + id)), "华南商行", "", "66");
			Assert.Contains("<li>业务员</li>", Site.Post(client, "UpdateOrder.aspx?ID=" + id, form).Content.ReadAsStringAsync().Result);
			Assert.Contains("华东贸易", Site.Get(client, "OrderList.aspx"));
		}

		[Fact]
		public void SalesChartSumsQuantityAndAmountPerSalespersonAndProduct(){
			HttpClient client = site.SignedIn();
			Save(client, "华东贸易", "张三", "20", new[]{ "P01", "打印机", "A4", "台", "2", "10" });
			Save(client, "华南商行", "张三", "60", new[]{ "P01", "打印机", "A4", "台", "3", "20" });
			string page = Site.Get(client, "OrderStat.aspx");
			Assert.Contains("<caption>统计图表</caption>", page);
			// The summed row is expected on sheet row 5. Both orders are for 张三 and P01: quantity
			// 2 + 3 = 5, and 80 equals both the line totals 2 × 10 + 3 × 20 and the order amounts
			// 20 + 60.
			Assert.Contains("<th>5</th><td>张三</td><td>打印机</td><td>5</td><td>80</td>", page);
		}

		[Fact]
		public void QuerySheetListsEveryOrderNewestFirst(){
			HttpClient client = site.SignedIn();
			Save(client, "华东贸易", "张三", "20");
			Save(client, "华南商行", "李四", "60");
			string page = Site.Get(client, "OrderStat2.aspx");
			Assert.Contains("<caption>查询表</caption>", page);
			// The later order is on row 5 and the earlier on row 6; both carry the default number
			// 20080101001 from the new-order form, and the date cell is matched as any text.
			Assert.Matches("<th>5</th><td>20080101001</td><td>[^<]+</td><td>华南商行</td><td>李四</td><td>60</td>", page);
			Assert.Matches("<th>6</th><td>20080101001</td><td>[^<]+</td><td>华东贸易</td><td>张三</td><td>20</td>", page);
		}
	}
}
