/*
 * Shared test fixture around the running site. Client gives each session its own cookie jar, Get
 * and Inputs turn a page's input fields into a form dictionary, and Post sends it back, so tests
 * move through pages like a browser; Count reads the database file directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using Xunit;

namespace soaexcel.Tests{
	// 用 README 中的 start.sh 启动网站，测试结束时结束它启动的进程并删除数据库
	public class Site : IDisposable{
		/// <summary>
		/// Four levels above the build output folder, e.g. from tests/bin/Debug/&lt;framework&gt;/
		/// up to the folder holding tests and src.
		/// </summary>
		public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
		public static readonly string Database = Path.Combine(Root, "src/demodata/soademo.mdb");
		public readonly Uri Url;
		Process process;

		static int FreePort(){
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public Site(){
			int port = FreePort();
			Url = new Uri("http://127.0.0.1:" + port + "/");
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh"));
			start.Environment["PORT"] = port.ToString();
			start.Environment["FCGI_PORT"] = FreePort().ToString();
			process = Process.Start(start);
			using(HttpClient client = new HttpClient()){
				// Up to 120 tries 500 ms apart, about a minute; a refused connection surfaces from
				// .Result as AggregateException and is retried like a non-OK status.
				for(int i = 0; i < 120; i++){
					try{
						if(client.GetAsync(new Uri(Url, "Login.aspx")).Result.StatusCode == HttpStatusCode.OK)
							return;
					}catch(AggregateException){}
					Thread.Sleep(500);
				}
			}
			// Kill(true) also ends the processes that start.sh started, not only bash.
			process.Kill(true);
			throw new TimeoutException("网站没有启动");
		}

		public void Dispose(){
			process.Kill(true);
			process.WaitForExit();
			File.Delete(Database);
		}

		// 直接查看数据库中的记录数
		public static long Count(string table){
			// Pooling=False lets the connection really close, so the database file is not held
			// open when it is later deleted.
			using(SqliteConnection connection = new SqliteConnection("Data Source=" + Database + ";Pooling=False")){
				connection.Open();
				using(SqliteCommand command = new SqliteCommand("select count(*) from " + table, connection))
					return (long)command.ExecuteScalar();
			}
		}

		/// <summary>
		/// A fresh CookieContainer per client keeps each client a separate session; BaseAddress
		/// lets tests pass relative page paths.
		/// </summary>
		public HttpClient Client(){
			HttpClientHandler handler = new HttpClientHandler();
			handler.CookieContainer = new CookieContainer();
			HttpClient client = new HttpClient(handler);
			client.BaseAddress = Url;
			return client;
		}

		// 页面中的 input（名称、值），包括登录页的隐藏字段和控件替身的单元格
		public static Dictionary<string, string> Inputs(string html){
			Dictionary<string, string> inputs = new Dictionary<string, string>();
			foreach(Match match in Regex.Matches(html, "<input [^>]*name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\""))
				inputs[WebUtility.HtmlDecode(match.Groups[1].Value)] = WebUtility.HtmlDecode(match.Groups[2].Value);
			return inputs;
		}

		public static HttpResponseMessage Post(HttpClient client, string path, Dictionary<string, string> fields){
			return client.PostAsync(path, new FormUrlEncodedContent(fields)).Result;
		}

		public static string Get(HttpClient client, string path){
			return client.GetStringAsync(path).Result;
		}

		public HttpResponseMessage SignIn(HttpClient client, string password){
			Dictionary<string, string> fields = Inputs(Get(client, "Login.aspx"));
			fields["TextUserName"] = "admin";
			fields["TextPassword"] = password;
			return Post(client, "Login.aspx", fields);
		}

		public HttpClient SignedIn(){
			HttpClient client = Client();
			SignIn(client, "123");
			return client;
		}
	}

	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<Site>{}
}
