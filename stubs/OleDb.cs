// Stand-in for the Jet OLE DB provider (System.Data.OleDb), which Mono does not implement:
// the members that frmMain calls, handing on to Mono.Data.Sqlite. The file that Data Source
// names is opened as an SQLite database; the SQL is sent as it is.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbException : DbException
	{
		/// <summary>
		/// Public here, unlike the real OleDbException, which has no public constructor, so only
		/// the provider raises it.
		/// </summary>
		public OleDbException(string message) : base(message)
		{
		}
	}

	public class OleDbConnection : IDisposable
	{
		internal SqliteConnection m_conn = new SqliteConnection();

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string ConnectionString { get; set; }

		public void Open()
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = ConnectionString;
			// Only Data Source is kept from the connection string; Provider and the other keys are
			// dropped, unlike OleDb, which hands them to the named provider.
			string strFile = ((string)builder["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
			if (!File.Exists(strFile))
			{
				throw new OleDbException(String.Format("{0} が見つかりません。", strFile));
			}
			m_conn.ConnectionString = "Data Source=" + strFile;
			m_conn.Open();
		}

		public OleDbCommand CreateCommand()
		{
			return new OleDbCommand(m_conn.CreateCommand());
		}

		public void Close()
		{
			m_conn.Close();
		}

		public void Dispose()
		{
			m_conn.Dispose();
		}
	}

	public class OleDbCommand : IDisposable
	{
		internal SqliteCommand m_cmd;

		internal OleDbCommand(SqliteCommand cmd)
		{
			m_cmd = cmd;
		}

		public string CommandText
		{
			get { return m_cmd.CommandText; }
			set { m_cmd.CommandText = value; }
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader(m_cmd.ExecuteReader());
		}

		public void Dispose()
		{
			m_cmd.Dispose();
		}
	}

	public class OleDbDataReader : IDisposable
	{
		private SqliteDataReader m_reader;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			m_reader = reader;
		}

		public object this[int i]
		{
			get { return m_reader[i]; }
		}

		public bool Read()
		{
			return m_reader.Read();
		}

		public void Close()
		{
			m_reader.Close();
		}

		public void Dispose()
		{
			m_reader.Dispose();
		}
	}

	public class OleDbDataAdapter : IDisposable
	{
		public OleDbCommand SelectCommand { get; set; }

		public int Fill(DataTable dataTable)
		{
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(SelectCommand.m_cmd))
			{
				return adapter.Fill(dataTable);
			}
		}

		public void Dispose()
		{
		}
	}
}
