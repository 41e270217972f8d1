/*
 * Runs SQL text against a Firebird database file in the application's startup folder, returning a
 * reader, a single value, an affected-row count or a filled DataSet. Each public method calls a
 * private worker that opens its own connection, and wraps that call in up to three nested retries
 * chosen by substrings of the exception message. Every failure is logged through LocalData.wlogMsg
 * together with the SQL text before the next step is decided. When a deadlock or timeout persists
 * to the third attempt, the Firebird Windows service is stopped and restarted while the static
 * IsDateBaseRun flag reads false.
 */
namespace dalretix
{
	using FirebirdSql.Data.FirebirdClient;
	using System;
	using System.Data;
	using System.Diagnostics;
	using System.Threading;
	using System.Windows.Forms;
	
	public class DBHelper
	{
		/// <summary>
		/// Static, so one value is shared by every instance; ReStartSvc sets it false during the
		/// service stop and start and true afterwards.
		/// </summary>
		public static bool IsDateBaseRun = true;
		/// <summary>
		/// Built per instance from Application.StartupPath, so the database file must sit beside
		/// the executable; pooling is enabled, so each connection opened and disposed by the
		/// workers returns to a shared pool.
		/// </summary>
		public string ConncetionString = "User=SYSDBA;Password=masterkey;Database=" + Application.StartupPath + @"\STUDENT.FDB" + ";DataSource=localhost; Port=3050;Dialect=3; Charset=NONE;Role=;Connection lifetime=15;Pooling=true; MinPoolSize=0;MaxPoolSize=50;Packet Size=8192;ServerType=0;";

		#region 数据库访问操作(SELECT,增删改操作,创建dataset)
		/// <summary>
		/// SELECT操作,读取记录集
		/// </summary>
		/// <param name="SELECT语句">SELECT语句</param>
		/// <returns>返回FbDataReader类型的记录集</returns>
		public FbDataReader SelectReader(string sql)
		{
			try
			{
				return GetFbReader(sql);
			}
			catch (Exception ex)
			{
				LocalData.wlogMsg(" SelectReader_返回FbRead对象_Reader_1" + ex.Message + "sql语句_" + sql, "FirebirdDBhelp异常");

				// A connection read error retries at once; a deadlock or timeout waits 500 ms and
				// then retries; any other message is rethrown. That rethrow lands in the next
				// catch, so it is logged again at each level before it reaches the caller.
				try
				{
					//错误:从连接中读取数据错误 
					if (ex.Message.IndexOf("Error reading data from the connection") >= 0)
						return GetFbReader(sql);

					//错误:死锁或超时
					if (ex.Message.IndexOf("deadlock") >= 0 || ex.Message.IndexOf("Timeout") >= 0)
					{
						Thread.Sleep(500);
						return GetFbReader(sql);
					}
					else
						throw ex;
				}
				catch (Exception ex2)
				{
					LocalData.wlogMsg(" SelectReader_返回FbRead对象_Reader_2" + ex2.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
					try
					{
						//错误:死锁或超时
						if (ex2.Message.IndexOf("deadlock") >= 0 || ex2.Message.IndexOf("Timeout") >= 0)
						{
							// The second retry runs with no delay.
							return GetFbReader(sql);
						}
						else
							throw ex2;
					}
					catch (Exception ex3)
					{
						LocalData.wlogMsg(" SelectReader_返回FbRead对象_Reader_3" + ex3.Message + "sql语句_" + sql, "FirebirdDBhelp异常");

						if (ex3.Message.IndexOf("deadlock") >= 0 || ex3.Message.IndexOf("Timeout") >= 0)
						{
							// On a third deadlock or timeout the service is restarted before the
							// last attempt; if that attempt fails, the exception goes to the
							// caller without being logged.
							ReStartSvc();
							return GetFbReader(sql);
						}
						else
							throw ex3;
					}
				}
			}
		}

		private FbDataReader GetFbReader(string sql)
		{
			// The connection is not in a using block because the returned reader must keep it
			// open.
			FbConnection Conn = new FbConnection(ConncetionString);
			FbCommand Command = new FbCommand(sql, Conn);
			Command.CommandType = System.Data.CommandType.Text;
			Conn.Open();
			// CommandBehavior.CloseConnection ties the connection's lifetime to the returned
			// reader, so the caller must dispose the reader; if the query fails, it is closed here.
			try
			{
				return Command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				Conn.Close();
				throw;
			}
		}
		/// <summary>
		/// SELECT操作,返回记录集的一个值
		/// </summary>
		/// <param name="SELECT语句">SELECT语句</param>
		/// <returns>返回object类型</returns>
		public object SelectScalar(string sql)
		{
			try
			{
				// Uses the same retry ladder as SelectReader.
				return SqlScalar(sql);
			}
			catch (Exception ex)
			{
				LocalData.wlogMsg(" SelectScalar_查询一个值_Query_1" + ex.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
				try
				{
					//错误:从连接中读取数据错误
					if (ex.Message.IndexOf("Error reading data from the connection") >= 0)
						return SqlScalar(sql);

					//错误:死锁或超时
					if (ex.Message.IndexOf("deadlock") >= 0 || ex.Message.IndexOf("Timeout") >= 0)
					{
						Thread.Sleep(500);
						return SqlScalar(sql);
					}
					else
						throw ex;
				}
				catch (Exception ex2)
				{
					LocalData.wlogMsg(" SelectScalar_查询一个值_Query_2" + ex2.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
					try
					{
						//错误:死锁或超时
						if (ex2.Message.IndexOf("deadlock") >= 0 || ex2.Message.IndexOf("Timeout") >= 0)
						{
							return SqlScalar(sql);
						}
						else
							throw ex2;
					}
					catch (Exception ex3)
					{
						LocalData.wlogMsg(" SelectScalar_查询一个值_Query_3" + ex3.Message + "sql语句_" + sql, "FirebirdDBhelp异常");

						if (ex3.Message.IndexOf("deadlock") >= 0 || ex3.Message.IndexOf("Timeout") >= 0)
						{
							ReStartSvc();
							return SqlScalar(sql);
						}
						else
							throw ex3;
					}
				}
			}
		}

		private object SqlScalar(string sql)
		{
			object Result = null;
			using (FbConnection Conn = new FbConnection(ConncetionString))
			{
				FbCommand Command = new FbCommand(sql, Conn);
				Command.CommandType = System.Data.CommandType.Text;
				Conn.Open();
				// ExecuteScalar returns the first column of the first row; the using block then
				// disposes the connection.
				Result = Command.ExecuteScalar();
			}				
			return Result;
		}
		/// <summary>
		/// 增删改操作
		/// </summary>
		/// <param name="增删改语句">增删改语句</param>
		/// <returns>返回影响记录个数</returns>
		public int Operate(string sql)
		{
			try
			{
				// Unlike the read methods, this has no case for connection read errors. Any
				// message other than deadlock or timeout on the first failure is rethrown
				// directly, without the second and third log entries.
				return SqlOperate(sql);
			}
			catch (Exception ex)
			{
				LocalData.wlogMsg(" Operate_增删改_Query_1" + ex.Message + "sql语句_" + sql, "FirebirdDBhelp异常");

				//错误:死锁或超时
				if (ex.Message.IndexOf("deadlock") >= 0 || ex.Message.IndexOf("Timeout") >= 0)
				{
					// Only the first retry waits 500 ms; the next attempt follows at once.
					Thread.Sleep(500);
					try
					{
						return SqlOperate(sql);
					}
					catch (Exception ex2)
					{
						LocalData.wlogMsg(" Operate_增删改_Query_2" + ex2.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
						//错误:死锁或超时
						if (ex2.Message.IndexOf("deadlock") >= 0 || ex2.Message.IndexOf("Timeout") >= 0)
						{
							try
							{
								return SqlOperate(sql);
							}
							catch (Exception ex3)
							{
								LocalData.wlogMsg(" Operate_增删改_Query_3" + ex3.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
								if (ex3.Message.IndexOf("deadlock") >= 0 || ex3.Message.IndexOf("Timeout") >= 0)
								{
									// Restarts the service before the final attempt, as the read
									// methods do.
									ReStartSvc();
									return SqlOperate(sql);
								}
								else
									throw ex3;

							}
						}
						else
							throw ex2;
					}
				}
				else
					throw ex;
			}
		}

		private int SqlOperate(string sql)
		{
			int Result = 0;
			using (FbConnection Conn = new FbConnection(ConncetionString))
			{
				FbCommand Command = new FbCommand(sql, Conn);
				Command.CommandType = System.Data.CommandType.Text;
				Conn.Open();
				// The count of affected rows becomes the method's result.
				Result = Command.ExecuteNonQuery();
			}
			return Result;
		}

		/// <summary>
		/// 有参查询获取数据集
		/// </summary>
		/// <param name="查询语句">查询语句</param>
		/// <returns>返回一个DataSet</returns>
		public DataSet FillDataSet(string sql)
		{
			try
			{
				// Uses the same retry ladder as SelectReader.
				return ReturnDataSet(sql);
			}
			catch (Exception ex)
			{
				LocalData.wlogMsg(" FillDataSet_获取数据集_Fill_1" + ex.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
				try
				{
					//错误:从连接中读取数据错误
					if (ex.Message.IndexOf("Error reading data from the connection") >= 0)
						return ReturnDataSet(sql);

					//错误:死锁或超时
					if (ex.Message.IndexOf("deadlock") >= 0 || ex.Message.IndexOf("Timeout") >= 0)
					{
						Thread.Sleep(500);
						return ReturnDataSet(sql);
					}
					else
						throw ex;
				}
				catch (Exception ex2)
				{
					LocalData.wlogMsg(" FillDataSet_获取数据集_Fill_2" + ex2.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
					try
					{
						//错误:死锁或超时
						if (ex2.Message.IndexOf("deadlock") >= 0 || ex2.Message.IndexOf("Timeout") >= 0)
						{
							return ReturnDataSet(sql);
						}
						else
							throw ex2;
					}
					catch (Exception ex3)
					{
						LocalData.wlogMsg(" FillDataSet_获取数据集_Fill_3" + ex3.Message + "sql语句_" + sql, "FirebirdDBhelp异常");
						//错误:死锁或超时
						if (ex3.Message.IndexOf("deadlock") >= 0 || ex3.Message.IndexOf("Timeout") >= 0)
						{
							ReStartSvc();
							return ReturnDataSet(sql);
						}
						else
							throw ex3;
					}
				}
			}
		}

		private DataSet ReturnDataSet(string sql)
		{
			using (FbConnection Conn = new FbConnection(ConncetionString))
			{
				Conn.Open();
				DataSet SubDataSet = new DataSet();
				FbDataAdapter Adap = new FbDataAdapter(sql, Conn);
				// Fill copies every row into memory, so the DataSet stays usable after the using
				// block disposes the connection.
				Adap.Fill(SubDataSet);
				return SubDataSet;
			}
		}

		/// <summary>
		/// 重启数据库服务
		/// </summary>
		private void ReStartSvc()
		{
			// The flag is false only while the two net.exe commands run.
			IsDateBaseRun = false;
			Process Pr;
			Pr = new Process();
			Pr.StartInfo.FileName = "net.exe ";
			Pr.StartInfo.Arguments = "stop FirebirdServerDefaultInstance";
			Pr.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
			// WaitForExit blocks the calling thread, so the database call that triggered the
			// restart waits until both commands finish.
			Pr.Start();
			Pr.WaitForExit();

			// The same Process object is started again, with the arguments now set to start the
			// service.
			Pr.StartInfo.FileName = "net.exe ";
			Pr.StartInfo.Arguments = "start FirebirdServerDefaultInstance";
			Pr.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
			Pr.Start();
			Pr.WaitForExit();
			IsDateBaseRun = true;
		}

		#endregion
	}
}
