// 替身（stand-in）：Linux 上没有 Jet，Mono 的 System.Data.OleDb 也没有实现。
// 这里只有网页调用的 System.Data.OleDb 成员，SQL 交给 SQLite（Mono.Data.Sqlite）执行；
// 数据库文件是连接串中 Data Source 指定的文件（SQLite 格式），不存在时用旁边同名的 .sql 建立。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb{
	public enum OleDbType{ Integer, VarWChar, Date, Double }

	public class OleDbConnection{
		internal SqliteConnection Sqlite;
		string file;

		public OleDbConnection(string connectionString){
			file = Regex.Match(connectionString, "Data Source=([^;]*)").Groups[1].Value;
			Sqlite = new SqliteConnection("Data Source=" + file);
		}

		public void Open(){
			bool isNew = !File.Exists(file);
			Sqlite.Open();
			if(isNew){
				using(SqliteCommand create = new SqliteCommand(File.ReadAllText(Path.ChangeExtension(file, ".sql")), Sqlite))
					create.ExecuteNonQuery();
			}
		}

		public OleDbTransaction BeginTransaction(){
			return new OleDbTransaction(Sqlite.BeginTransaction());
		}

		public void Close(){
			Sqlite.Close();
		}
	}

	// 连接关闭时未提交的事务回滚
	public class OleDbTransaction{
		internal SqliteTransaction Sqlite;

		internal OleDbTransaction(SqliteTransaction transaction){
			Sqlite = transaction;
		}

		public void Commit(){
			Sqlite.Commit();
		}
	}

	public class OleDbParameter{
		internal OleDbType Type;
		public object Value{ get; set; }

		// 与 Jet 一样把值转换为参数的类型（表单送来的都是字符串）
		internal object Converted(){
			if(Value==null)
				return DBNull.Value;
			switch(Type){
				case OleDbType.Integer: return Convert.ToInt32(Value);
				case OleDbType.Double: return Convert.ToDouble(Value);
				case OleDbType.Date: return Convert.ToDateTime(Value);
				default: return Convert.ToString(Value);
			}
		}
	}

	public class OleDbParameterCollection : List<OleDbParameter>{
		// Jet 不看参数名，? 按参数加入的顺序取值
		public OleDbParameter Add(string name, OleDbType type){
			OleDbParameter parameter = new OleDbParameter();
			parameter.Type = type;
			Add(parameter);
			return parameter;
		}
	}

	public class OleDbCommand{
		public OleDbConnection Connection{ get; set; }
		/// <summary>
		/// Only stored: commands run on the connection regardless, while the real OleDbCommand
		/// throws when its connection has a pending transaction that this is not set to.
		/// </summary>
		public OleDbTransaction Transaction{ get; set; }
		/// <summary>
		/// Never read, so all commands run as SQL text; the real class also runs StoredProcedure
		/// and TableDirect commands.
		/// </summary>
		public CommandType CommandType{ get; set; }
		public string CommandText{ get; set; }
		public OleDbParameterCollection Parameters{ get; } = new OleDbParameterCollection();

		public OleDbCommand(){}

		public OleDbCommand(string commandText, OleDbConnection connection){
			CommandText = commandText;
			Connection = connection;
		}

		// Jet 的 delete * from 在 SQLite 中写作 delete from，@@IDENTITY（本连接最后插入的编号）写作 last_insert_rowid()
		SqliteCommand ToSqlite(){
			string sql = Regex.Replace(CommandText, @"delete\s+\*\s+from", "delete from", RegexOptions.IgnoreCase);
			SqliteCommand command = new SqliteCommand(Regex.Replace(sql, "@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase), Connection.Sqlite);
			foreach(OleDbParameter parameter in Parameters)
				command.Parameters.Add(new SqliteParameter{ Value = parameter.Converted() });
			return command;
		}

		public int ExecuteNonQuery(){
			using(SqliteCommand command = ToSqlite())
				return command.ExecuteNonQuery();
		}

		public OleDbDataReader ExecuteReader(){
			SqliteCommand command = ToSqlite();
			return new OleDbDataReader(command, command.ExecuteReader());
		}
	}

	public class OleDbDataReader{
		SqliteCommand command;
		SqliteDataReader reader;

		internal OleDbDataReader(SqliteCommand command, SqliteDataReader reader){
			this.command = command;
			this.reader = reader;
		}

		public bool HasRows{ get{ return reader.HasRows; } }

		public bool Read(){
			return reader.Read();
		}

		public object this[int index]{ get{ return Jet(reader[index]); } }

		public object this[string name]{ get{ return Jet(reader[name]); } }

		// Jet 的整数是 Int32，SQLite 给出的是 Int64
		static object Jet(object value){
			return value is long ? (object)Convert.ToInt32(value) : value;
		}

		public void Close(){
			reader.Close();
			command.Dispose();
		}
	}
}
