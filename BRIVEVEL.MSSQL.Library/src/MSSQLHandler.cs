using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace BRIVEVEL.MSSQL.Library
{
    /// <summary>
    /// MSSQL访问类
    /// </summary>
    public class MSSQLHandler
    {
        #region 获取连接
        /// <summary>
        /// 获取一个连接
        /// </summary>
        /// <returns>SqlConnection对象</returns>
        public static SqlConnection GetConn()
        {
                
            // Each call returns a new, unopened connection that the caller owns and must open and
            // close. A missing MSDC key yields a null connection string, so the failure shows up
            // at Open rather than here.
            return new SqlConnection(ConfigurationManager.AppSettings["MSDC"]);
            
        }
        /// <summary>
        /// 获取一个连接
        /// </summary>
        /// <param name="connstring">连接字符串</param>
        /// <returns>SqlConnection对象</returns>
        public static SqlConnection GetConn(string connstring)
        {
            

            // The string is parsed here, so a malformed one throws from this call. An unreachable
            // server only fails later, at Open.
            return new SqlConnection(connstring);
            
        }
        #endregion

        #region 不返回结果集的执行方式
        /// <summary>
        /// 执行一条不返回结果集的Sql语句，如Insert，Update，delete语句,时间可控
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="isStoredProcedure">是存储过程否</param>
        /// <param name="connstring">连接字符串</param>
        /// <param name="timeout">sql执行命令时间</param>
        /// <returns></returns>
        public static bool SqlExcute(string sql,bool isStoredProcedure=false,string connstring="",int timeout=-1)
        {
            // A null or empty connstring selects the MSDC connection. This line sits outside the
            // try, so a malformed connstring throws from the constructor instead of returning
            // false.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);

            try
            {
                
                SqlCommand cmd = new SqlCommand(sql, conn);
                // In stored-procedure mode, sql must be only the procedure name. This overload
                // adds no parameters.
                if (isStoredProcedure)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                // A negative timeout (default -1) keeps the command's default of 30 seconds. 0
                // means wait without limit, and 120 allows two minutes.
                if (timeout >=0)
                {
                    cmd.CommandTimeout = timeout;
                }
                conn.Open();
                // The affected-row count is discarded. True means only that no exception occurred,
                // so an UPDATE that matches zero rows still returns true.
                cmd.ExecuteNonQuery();
                
                conn.Close();
                return true;
            }
            catch (System.Exception)
            {
                // Failures from Open, from execution or from the command itself all end here. The
                // state check closes only a connection that actually got opened, and the error
                // detail is dropped.
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return false;
            }
        }

        /// <summary>
        /// 执行一条不返回结果集的Sql语句，如Insert，Update，delete语句,时间可控
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="timeout">时间</param>
        /// <returns></returns>
        public static bool SqlExcute(string sql, string connstring = "", int timeout = -1)
        {
            // A call with sql and a string as the second argument binds here, because a string
            // cannot convert to the bool of the overload above. This variant offers no
            // stored-procedure mode.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);

            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                if (timeout >= 0)
                {
                    cmd.CommandTimeout = timeout;
                }
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();

                return true;
            }
            catch (SqlException)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                // The message is not returned. Callers see only false.
                return false;
            }
            catch (System.Exception)
            {
                // Non-SQL exceptions get the same treatment as SqlException, so both catch blocks
                // return false after closing.
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return false;
            }
        }
        /// <summary>
        /// 执行一条不返回结果集的Sql语句，如Insert，Update，delete语句
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="throwException">是否在异常时抛出异常</param>
        /// <returns></returns>
        public static bool SqlExcute(string sql, bool throwException, string connstring)
        {
            // connstring has no default, but passing null or empty still falls back to MSDC.
            // throwException decides whether failures propagate or become false.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);

            try
            {
                
                SqlCommand SqlCmd = new SqlCommand(sql, conn);
                
                conn.Open();
                SqlCmd.ExecuteNonQuery();
                
                conn.Close();

                return true;
            }
            catch (SqlException ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                // The connection is closed before the rethrow, so the caller never receives an
                // open connection from this method either way.
                if (throwException)
                {
                    throw ex;
                }

                return false;
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                if (throwException)
                {
                    throw ex;
                }
                return false;
            }
        }

        /// <summary>
        /// 执行一条不返回结果集的Sql语句，如Insert，Update，delete语句,用于事务处理
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="trans">事务体</param>
        /// <returns>返回此语句执行是否成功</returns>
        public static bool SqlExcute(string sql, SqlTransaction trans, bool isStoredProcedure = false, int timeout = -1)
        {
            try
            {
                // The command runs on the caller's transaction connection, which must already be
                // open. This method never opens or closes it.
                SqlCommand cmd = new SqlCommand(sql, trans.Connection);
                if (isStoredProcedure)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                if (timeout >= 0)
                {
                    cmd.CommandTimeout = timeout;
                }
                // Setting Transaction is required: a command on a connection with a pending local
                // transaction throws InvalidOperationException without it, and the
                // SqlException-only catch below would not stop that.
                cmd.Transaction = trans;
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (SqlException)
            {
                // Only SqlException becomes false, and the transaction is left untouched, so the
                // caller decides on rollback. Other exceptions, such as a null trans, propagate.
                return false;
            }
        }

        /// <summary>
        /// 参数化查询执行一条不返回结果集的Sql语句，如Insert，Update，delete语句,时间可控
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="timeout">sql执行命令时间</param>
        /// <returns></returns>
        public static bool SqlExcute(string sql, List<SqlParameter> param, bool isStoredProcedure = false, string connstring = "", int timeout = -1)
        {
            // The connection source is chosen the same way as in the other overloads: null or
            // empty means MSDC.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);

            try
            {
                
                SqlCommand cmd = new SqlCommand(sql, conn);
                if (isStoredProcedure)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                if (timeout >= 0)
                {
                    cmd.CommandTimeout = timeout;
                }
                // SqlParameter objects join this command's collection and cannot be added to a
                // second one. Each call therefore needs fresh instances: reusing the same list in
                // a later call throws here and is reported as false, as is a null list.
                cmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                cmd.ExecuteNonQuery();

                conn.Close();
                return true;
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return false;
            }
        }

        /// <summary>
        /// 参数化查询执行一条不返回结果集的Sql语句，如Insert，Update，delete语句,时间可控
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="timeout">sql执行命令时间</param>
        /// <returns></returns>
        public static bool SqlExcute(string sql, List<SqlParameter> param, string connstring = "", int timeout = -1)
        {
            // This overload is chosen when the third argument is a string. It has no
            // stored-procedure flag.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);

            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                if (timeout >= 0)
                {
                    cmd.CommandTimeout = timeout;
                }
                cmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                cmd.ExecuteNonQuery();

                conn.Close();
                return true;
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return false;
            }
        }

        /// <summary>
        /// param 执行sql 返回影响的行数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <param name="connstring"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static int SqlExecWithCount(string sql, List<SqlParameter> param, string connstring = "", int timeout = -1)
        {
            // Same setup as the parameterized SqlExcute, but the row count is returned instead of
            // a bool.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);

            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                if (timeout >= 0)
                {
                    cmd.CommandTimeout = timeout;
                }
                cmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                // ExecuteNonQuery returns rows affected by INSERT, UPDATE and DELETE, summed over
                // the batch. It returns -1 for a SELECT or when SET NOCOUNT ON suppresses counts.
                int ret= cmd.ExecuteNonQuery();

                conn.Close();
                return ret;
            }
            catch (SqlException ex)
            {
                // Unlike the bool overloads, this rethrows SqlException after closing. Other
                // exception types are not caught and propagate directly.
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                throw ex;
            }

        }




        /// <summary>
        /// 参数化执行一条不返回结果集的Sql语句，如Insert，Update，delete语句
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns></returns>
        public static bool SqlExcute(string sql, List<SqlParameter> param)
        {
            // Always uses the MSDC connection. A call with just sql and a parameter list binds
            // here, because C# prefers the overload that needs no default arguments; to reach
            // another connection, pass connstring explicitly.
            SqlConnection conn = GetConn();

            try
            {

                SqlCommand SqlCmd = new SqlCommand(sql, conn);
                SqlCmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                SqlCmd.ExecuteNonQuery();

                conn.Close();

                return true;
            }
            catch (SqlException)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                return false;
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                return false;
            }
        }
        /// <summary>
        /// 参数化执行一条不返回结果集的Sql语句，如Insert，Update，delete语句
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="throwException">是否在异常时抛出异常</param>
        /// <returns></returns>
        public static bool SqlExcute(string sql, List<SqlParameter> param, bool throwException,string connstring)
        {
            // The error policy matches the non-parameterized throwException overload, now with
            // parameters that must be fresh instances on each call.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);

            try
            {
                SqlCommand SqlCmd = new SqlCommand(sql, conn);
                SqlCmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                SqlCmd.ExecuteNonQuery();
                conn.Close();

                return true;
            }
            catch (SqlException ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                // With throwException set, the original exception surfaces after the close;
                // otherwise the caller gets false and no detail.
                if (throwException)
                {
                    throw ex;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                if (throwException)
                {
                    throw ex;
                }
                return false;
            }
        }

        /// <summary>
        /// 参数化执行一条不返回结果集的Sql语句，如Insert，Update，delete语句,用于事务处理
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="trans">事务体</param>
        /// <returns>返回此语句执行是否成功</returns>
        public static bool SqlExcute(string sql, List<SqlParameter> param, SqlTransaction trans, bool isStoredProcedure = false, int timeout = -1)
        {
            try
            {
                // The three-argument constructor enlists the command in trans directly, which has
                // the same effect as setting Transaction afterwards.
                SqlCommand cmd = new SqlCommand(sql, trans.Connection, trans);
                if (isStoredProcedure)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                if (timeout >= 0)
                {
                    cmd.CommandTimeout = timeout;
                }
                cmd.Parameters.AddRange(param.ToArray());
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (System.Exception)
            {
                // Every exception, including a null trans or reused parameters, yields false. The
                // transaction is left for the caller to roll back.
                return false;
            }
        }

        /// <summary>
        /// 参数化执行一条不返回结果集的Sql语句，如Insert，Update，delete语句,用于事务处理
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="trans">事务体</param>
        /// <returns>返回此语句执行是否成功</returns>
        public static bool SqlExcute(string sql, List<SqlParameter> param, SqlTransaction trans, bool throwException)
        {
            try
            {
                // Parameterized transactional variant without procedure mode or timeout, so the
                // default 30-second limit applies.
                SqlCommand cmd = new SqlCommand(sql, trans.Connection, trans);
                cmd.Parameters.AddRange(param.ToArray());
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (System.Exception ex)
            {
                // Whether the exception is rethrown or false is returned, the transaction and its
                // connection stay as they were.
                if (throwException)
                {
                    throw ex;
                }
                return false;
            }
        }


        /// <summary>
        /// 执行非查询语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="trans"></param>
        /// <param name="throwException"></param>
        /// <returns></returns>
        public static bool SqlExcute(string sql, SqlTransaction trans, bool throwException)
        {
            try
            {
                // Plain transactional variant with no parameters, procedure mode or timeout.
                SqlCommand cmd = new SqlCommand(sql, trans.Connection, trans);

                cmd.ExecuteNonQuery();

                return true;
            }
            catch (System.Exception ex)
            {
                if (throwException)
                {
                    throw ex;
                }
                return false;
            }
        }


        /// <summary>
        /// 提交事务
        /// </summary>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static bool SqlTransCommit(SqlTransaction trans)
        {
            try
            {
                // After Commit the transaction is complete and cannot be committed or rolled back
                // again. The connection stays open for the caller to close.
                trans.Commit();
                return true;
            }
            catch (SqlException ex)
            {
                // The method returns true or throws, never false. Other exception types, such as
                // InvalidOperationException for a transaction that has already completed, are not
                // caught.
                throw ex;
            }
        }
        #endregion

        #region 返回DataTable,DataSet格式
        /// <summary>
        /// 获取一个DataTable
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回一个DataTable</returns>
        public static DataTable GetTable(string sql, bool isStoredProcedure = false, string connstring = "")
        {
            // A null or empty connstring means MSDC. Only the first result set is returned; any
            // later ones are filled into ds and dropped.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                if (isStoredProcedure)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
                

                DataSet ds = new DataSet();
                // Fill opens the closed connection itself and closes it again when it finishes. No
                // Open call is needed, and the Close below finds the connection already closed.
                Adapter.Fill(ds);
                
                conn.Close();
                // A batch that produces no result set, such as a lone UPDATE, leaves ds.Tables
                // empty. This index then throws, and the catch turns that into an empty DataTable.
                return ds.Tables[0];
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                // An error returns a table with no columns, while a query that matches nothing
                // returns its columns with zero rows. Checking only Rows.Count cannot tell the two
                // apart.
                return new DataTable();
            }
        }

        /// <summary>
        /// 获取一个DataTable
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回一个DataTable</returns>
        public static DataTable GetTable(string sql,string connstring="")
        {
            // GetTable(sql, connstring) binds here, since a string argument cannot fill the bool
            // of the overload above.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
                
                DataSet ds = new DataSet();
                Adapter.Fill(ds);
                
                conn.Close();
                return ds.Tables[0];
            }
            catch (SqlException)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return new DataTable();
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return new DataTable();
            }
        }
        /// <summary>
        /// 获取一个DataTable
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="throwException">是否让该方法内抛出异常</param>
        /// <returns>返回一个DataTable</returns>
        public static DataTable GetTable(string sql,string connstring, bool throwException)
        {
            // The first GetEntityFromDataTable overload forwards its throwExcption flag here, so
            // its error behavior follows this method's.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
                
                DataSet ds = new DataSet();
                Adapter.Fill(ds);
                
                conn.Close();
                return ds.Tables[0];
            }
            catch (SqlException ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                // The connection is already closed when the exception is rethrown; without the
                // flag, an empty DataTable stands in for the error.
                if (throwException)
                {
                    throw ex;
                }
                return new DataTable();
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                if (throwException)
                {
                    throw ex;
                }
                return new DataTable();
            }
        }


        /// <summary>
        /// 参数化获取一个DataTable
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回一个DataTable</returns>
        public static DataTable GetTable(string sql, List<SqlParameter> param, bool isStoredProcedure = false, string connstring = "")
        {
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                if (isStoredProcedure)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                // As in SqlExcute, these SqlParameter objects become bound to this command, so
                // each call needs new instances.
                cmd.Parameters.AddRange(param.ToArray());
                SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
                
                DataSet ds = new DataSet();
                Adapter.Fill(ds);
                
                conn.Close();
                return ds.Tables[0];
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return new DataTable();
            }
        }

        /// <summary>
        /// 参数化获取一个DataTable
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回一个DataTable</returns>
        public static DataTable GetTable(string sql, List<SqlParameter> param,string connstring = "")
        {
            // Used for a sql, parameter list and optional connstring call. Every failure gives an
            // empty DataTable.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddRange(param.ToArray());
                SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
                
                DataSet ds = new DataSet();
                Adapter.Fill(ds);
                
                conn.Close();
                return ds.Tables[0];
            }
            catch (SqlException)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return new DataTable();
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return new DataTable();
            }
        }
        /// <summary>
        /// 参化获取一个DataTable
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="throwException">是否让该方法内抛出异常</param>
        /// <returns>返回一个DataTable</returns>
        public static DataTable GetTable(string sql,  List<SqlParameter> param,string connstring, bool throwException)
        {
            // The parameterized GetEntityFromDataTable overload relies on this one, passing its
            // throwExcption flag through.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddRange(param.ToArray());
                SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
                
                DataSet ds = new DataSet();
                Adapter.Fill(ds);
                
                conn.Close();
                return ds.Tables[0];
            }
            catch (SqlException ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                if (throwException)
                {
                    throw ex;
                }
                return new DataTable();
            }
            catch (Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                if (throwException)
                {
                    throw ex;
                }
                return new DataTable();
            }
        }

        /// <summary>
        /// 参化获取一个DataTable
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="trans">事务体</param>
        /// <returns>返回一个DataTable</returns>
        public static DataTable GetTable(string sql, List<SqlParameter> param, SqlTransaction trans, bool isStoredProcedure = false)
        {
            try
            {
                // The transaction's connection must already be open; Fill finds it open and leaves
                // it open.
                SqlCommand cmd = new SqlCommand(sql, trans.Connection, trans);
                if (isStoredProcedure)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                cmd.Parameters.AddRange(param.ToArray());
                SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                Adapter.Fill(ds);
                return ds.Tables[0];
            }
            catch (System.Exception)
            {
                // Any failure closes the caller's connection, which rolls back the pending
                // transaction on the server. trans cannot be committed afterwards, and an empty
                // DataTable replaces the error.
                trans.Connection.Close();
                return new DataTable();
            }
        }

        #endregion

        #region 返回SqlDateReader或object

        /// <summary>
        /// 获取SqlDateReader
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回SqlDateReader</returns>
        public static SqlDataReader GetDataReader(string sql,string connstring="")
        {
            // Unlike the bool-returning overloads, errors are always rethrown after closing. A
            // caller gets either an open reader or an exception.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                conn.Open();
                // The connection stays open after this returns. Closing or disposing the returned
                // reader, the only handle to this connection, closes the connection too.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                throw ex;
            }
        }

        //参数化
        /// <summary>
        /// 获取SqlDateReader
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回SqlDateReader</returns>
        public static SqlDataReader GetDataReader(string sql, List<SqlParameter> param, string connstring = "")
        {
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);
            try
            {
                // Parameters become bound to this command, as in the other parameterized methods.
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                // As above, the open connection lives on with the returned reader and is
                // released when the caller closes it.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                throw ex;
            }
        }


        /// <summary>
        /// 获取一个结果集中的首行首列
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回一个结果集中的首行首列,其余忽略</returns>
        public static object GetScalar(string sql,string connstring = "")
        {
            // GetScalar(sql, connstring) binds to this rethrowing overload, not to the one with
            // throwExcption, because C# prefers the candidate that needs no default arguments.
            // Pass the bool explicitly to get null on failure instead.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                conn.Open();
                // ExecuteScalar returns null when there are no rows and DBNull.Value when the
                // first column of the first row is NULL. Both pass through unchanged.
                object o = cmd.ExecuteScalar();
                
                conn.Close();
                return o;
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                throw (ex);
            }
        }

        /// <summary>
        /// 获取一个结果集中的首行首列(参数化)
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <returns>返回一个结果集中的首行首列,其余忽略</returns>
        public static object GetScalar(string sql, List<SqlParameter> param, string connstring = "")
        {
            // Calls with sql and a parameter list, with or without connstring, land here rather
            // than on the throwExcption overload, so errors are rethrown.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                object o = cmd.ExecuteScalar();

                conn.Close();
                return o;
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                throw (ex);
            }
        }
        /// <summary>
        /// 获取一个结果集中的首行首列
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="throwExcption">异常是否抛出</param>
        /// <returns>返回一个结果集中的首行首列,其余忽略</returns>
        public static object GetScalar(string sql, string connstring = "", bool throwExcption = false)
        {
            // Reached only when the bool is supplied. With it false, null means either failure or
            // no rows, and the two cannot be told apart.
            SqlConnection conn = string.IsNullOrEmpty(connstring) ? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                conn.Open();
                object o = cmd.ExecuteScalar();
                
                conn.Close();
                return o;
            }
            catch (SqlException ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                if (throwExcption)
                {
                    throw ex;
                }

                return null;
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                if (throwExcption)
                {
                    throw ex;
                }
                return null;
            }




        }

        /// <summary>
        /// 获取一个结果集中的首行首列
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="throwExcption">异常是否抛出</param>
        /// <returns>返回一个结果集中的首行首列,其余忽略</returns>
        public static object GetScalar(string sql, List<SqlParameter> param, string connstring = "", bool throwExcption = false)
        {
            // Parameterized form of the flag-controlled overload. It is likewise reached only when
            // the bool is passed.
            SqlConnection conn = string.IsNullOrEmpty(connstring)? GetConn() : GetConn(connstring);
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddRange(param.ToArray());
                conn.Open();
                object o = cmd.ExecuteScalar();
                
                conn.Close();
                return o;
            }
            catch (SqlException ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                if (throwExcption)
                {
                    throw ex;
                }
                
                return null;
            }
            catch (System.Exception ex)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                if (throwExcption)
                {
                    throw ex;
                }

                return null;
            }
        }

        /// <summary>
        /// 获取一个结果集中的首行首列
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="trans">事务体</param>
        /// <returns>返回一个结果集中的首行首列,其余忽略</returns>
        public static object GetScalar(string sql, List<SqlParameter> param, SqlTransaction trans)
        {
            try
            {
                // Runs inside the caller's transaction. The result is null when the query has no
                // rows, and also after a failure.
                SqlCommand cmd = new SqlCommand(sql, trans.Connection, trans);
                cmd.Parameters.AddRange(param.ToArray());
                return cmd.ExecuteScalar();
            }
            catch (System.Exception)
            {
                // As in the transactional GetTable, closing the connection here rolls back the
                // pending transaction.
                trans.Connection.Close();
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Lists database names on the server given by ConnectionString. The string is used
        /// directly, not through GetConn, so there is no fallback to the MSDC setting.
        /// </summary>
        public static List<string> LoadCatalog(string ConnectionString)
        {

            List<string> databaseCatalog = new List<string>();


            // Master..SysDatabases is the older compatibility view of all databases. ORDER BY Name
            // keeps the list sorted.
            string sql = "SELECT Name FROM Master..SysDatabases ORDER BY Name";


            SqlConnection conn = new SqlConnection(ConnectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);

            try
            {
                conn.Open();
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {

                    //判断是不是 用户数据库
                    string dbName = dr["name"].ToString();

                    // Names are compared exactly and case-sensitively against a fixed list of
                    // system and sample databases, and any other name, including those names in
                    // different casing, is kept. dr["name"] finds the Name column because the
                    // reader's name lookup falls back to a case-insensitive match.
                    if ((dbName != "master") && (dbName != "Northwind")
                        && (dbName != "model") && (dbName != "tempdb")
                        && (dbName != "msdb") && (dbName != "pubs")
                        && (dbName != "ReportServerTempDB") && (dbName != "ReportServer"))
                    {
                        databaseCatalog.Add(dbName);
                    }

                }
                dr.Close();
                conn.Close();
                return databaseCatalog;
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught here, closed and rethrown. Other exceptions, such as
                // an invalid connection string failing at Open, propagate.
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                throw ex;
            }

        }

        /// <summary>
        ///  测试数据库连接
        /// </summary>
        /// <returns></returns>
        public static bool TestConn()
        {
            try
            {
                // GetConn sits inside the try here, so any error, including a missing MSDC
                // setting, gives false.
                SqlConnection conn = GetConn();
                conn.Open();
                conn.Close();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
           
        }
        /// <summary>
        ///  测试数据库连接
        /// </summary>
        /// <returns></returns>
        public static bool TestConn(string connstr)
        {
            try
            {
                // A malformed connstr throws from the constructor inside the try and also gives
                // false. A successful open is closed at once, which returns the connection to the
                // pool.
                SqlConnection conn = GetConn(connstr);
                conn.Open();
                conn.Close();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }
        #region 获取本机数据服务名称列表
        /// <summary>
        /// 获取本机数据服务名称列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetDBServices()
        {
            // Inspects the local machine's service list rather than querying SQL Server, so no
            // connection string is needed. Any failure returns whatever was collected so far.
            List<string> instancenames = new List<string>();
            try
            {
                string hostname = System.Net.Dns.GetHostName();
                System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
                foreach (System.ServiceProcess.ServiceController ser in services)
                {
                    // The default instance runs as the MSSQLSERVER service, compared in lowercase.
                    // Replacing the entire host name with the fixed label leaves just that label,
                    // so every default instance is reported the same way.
                    if (ser.ServiceName.ToLower() == "mssqlserver")
                    {
                        instancenames.Add(hostname.Replace(hostname, "(默认实例名)").Replace("\\", ""));
                    }
                    else if (ser.ServiceName.ToLower().IndexOf("mssql$")!=-1)
                    {
                        // Named instances run as MSSQL$name; the text after the first '$' is the
                        // instance name, so MSSQL$DEV gives DEV. The test matches 'mssql$'
                        // anywhere in the lowercased service name.
                        instancenames.Add(ser.ServiceName.Substring(ser.ServiceName.IndexOf("$")+1));
                    }
                }
                return instancenames;
            }
            catch (System.Exception)
            {
                return instancenames;
            }            
        }
        #endregion

        #region 生成系统数据库列表GetMSDBList()
        /// <summary>
        /// 生成系统数据库列表
        /// </summary>
        /// <param name="connString"></param>
        public static List<string> GetMSDBList(string connString = "")
        {
            List<string> databaseCatalog = new List<string>();


            string sql = "select name from sys.databases where state_desc='ONLINE'";//判断当前数据库是否处于在线状态



            // Null or empty connString means MSDC. The first attempt uses sys.databases and
            // returns only ONLINE databases.
            SqlConnection conn = string.IsNullOrEmpty(connString)? GetConn() : GetConn(connString);
            SqlCommand cmd = new SqlCommand(sql, conn);

            try
            {
                conn.Open();
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {

                    //判断是不是 用户数据库
                    string dbName = dr["name"].ToString();

                    // Uses the same exact, case-sensitive exclusions as LoadCatalog, plus any name
                    // beginning ReportServer$ and one further fixed name.
                    if ((dbName != "master") && (dbName != "Northwind")
                        && (dbName != "model") && (dbName != "tempdb")
                        && (dbName != "msdb") && (dbName != "pubs")
                        && (dbName != "ReportServerTempDB") && (dbName != "ReportServer") && !dbName.StartsWith("ReportServer$")
                        && (dbName != "IndustryTradeSystem"))
                    {
                        databaseCatalog.Add(dbName);
                    }

                }
                dr.Close();
                conn.Close();
            }
            catch (SqlException)
            {
                #region 第一种方法执行错误转入第二种方法

                // Only SqlException triggers this second attempt; other exceptions leave the
                // method. The list is not cleared first, and this view has no ONLINE filter, so
                // offline databases can appear.
                cmd = new SqlCommand("SELECT * FROM Master..SysDatabases", conn);
                try
                {
                    // The connection may still be open from the first attempt, so it is opened
                    // only when needed.
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    IDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {

                        //判断是不是 用户数据库
                        string dbName = dr["name"].ToString();

                        // This filter drops the one extra fixed name that the first query
                        // excludes, so that database is listed here.
                        if ((dbName != "master") && (dbName != "Northwind")
                            && (dbName != "model") && (dbName != "tempdb")
                            && (dbName != "msdb") && (dbName != "pubs")
                            && (dbName != "ReportServerTempDB") && (dbName != "ReportServer") && !dbName.StartsWith("ReportServer$"))
                        {
                            databaseCatalog.Add(dbName);
                        }

                    }
                    dr.Close();
                    conn.Close();
                }
                catch (SqlException)
                {
                    // A failure in the fallback is swallowed. The caller receives whatever was
                    // collected, possibly an empty list.
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();


                }


                #endregion
            }
            return databaseCatalog;
        }
        #endregion

        #region 获取指定数据库文件大小GetDBSize()
        /// <summary>
        /// 获取指定数据库文件大小
        /// </summary>
        /// <param name="db_name"></param>
        /// <returns></returns>
        public static double GetDBSize(string db_name,string connString = "", bool ishaslog=true)
        {
            // Returns a size in megabytes computed from sysfiles page counts. 0 stands for any
            // failure and for an empty or NULL result.
            SqlConnection conn = string.IsNullOrEmpty(connString)? GetConn() : GetConn(connString);
            try
            {
                // Doubling ']' keeps the name inside the bracketed identifier, so a]b becomes
                // [a]]b]. A null name becomes empty instead of throwing.
                string safeName = db_name == null ? "" : db_name.Replace("]", "]]");
                string sql;
                if (ishaslog)
                {
                    // Adds one data file (groupid 1) and one log file (groupid 0), each picked by
                    // TOP 1 without ORDER BY. Sizes are 8 KB pages, so size * 8192/1024/1024 gives
                    // MB: 1280 data pages give 10 and 128 log pages give 1, total 11. If either
                    // part is NULL, the sum is NULL. The outer FROM only supplies a row, and in
                    // LIKE the '_' matches any single character.
                    sql = "select ((select top 1 (convert(float,(select top 1 size from [" + safeName + "].[dbo].[sysfiles] where groupid=1)) * (8192.0/1024.0)/1024) as size from [" + safeName + "].[dbo].[sysfiles] where name not like '%_Log')+(select top 1 (convert(float,(select top 1 size from [" + safeName + "].[dbo].[sysfiles] where groupid=0)) * (8192.0/1024.0)/1024) as size from [" + safeName + "].[dbo].[sysfiles] where name not like '%_Log')) as size";
                    
                }
                else
                {
                    // Data file only: 1280 pages yield 10.0. No matching row in the outer query
                    // gives no result.
                    sql = "select top 1(convert(float, (select top 1 size from[" + safeName + "].[dbo].[sysfiles] where groupid = 1)) * (8192.0 / 1024.0) / 1024) as size from[" + safeName + "].[dbo].[sysfiles] where name not like '%_Log'";
                }

                SqlCommand SqlCmd = new SqlCommand(sql, conn);

                conn.Open();
                double size = Convert.ToDouble(SqlCmd.ExecuteScalar());

                conn.Close();
                return size;
            }
            catch (SqlException)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                return 0;
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return 0;
            }
        }
        #endregion


        #region 判断某个表是否存在ExitsTable()
        /// <summary>
        /// 判断某个表是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static bool ExitsTable(string tableName,string connString="")
        {
            SqlConnection conn = string.IsNullOrEmpty(connString) ? GetConn() : GetConn(connString);
            try
            {
                // Counts user tables whose id equals object_id of the name. object_id resolves in
                // the connection's current database.
                string sql = "select count(*) from dbo.sysobjects where id = object_id(@tableName) and OBJECTPROPERTY(id, N'IsUserTable') = 1";

                SqlCommand SqlCmd = new SqlCommand(sql, conn);
                // The name is bracketed before object_id parses it, so Orders becomes [Orders]. A
                // dotted name like dbo.Orders is read as one identifier containing a dot, not as
                // schema and table, so pass a bare table name.
                SqlCmd.Parameters.Add(new SqlParameter("@tableName", SqlDbType.NVarChar) { Value = "[" + tableName + "]" });
                conn.Open();
                double count = Convert.ToDouble(SqlCmd.ExecuteScalar());
                conn.Close();
                // Any count above 0 means found. Errors also give false, so false does not prove
                // the table is absent.
                if (count>0)
                {
                    return true;
                }
                
                return false;
            }
            catch (System.Exception)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 获取实体对象类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sql"></param>
        /// <param name="throwExcption"></param>
        /// <returns></returns>
        public static List<T> GetEntityFromDataTable<T>(string sql,string connString = "", bool throwExcption = false) where T : class
        {
            List<T> list = new List<T>();
            try
            {
                var type = typeof(T);
                // Binds to GetTable(string, string, bool), so throwExcption also decides whether
                // query errors surface. With it false, a failed query yields an empty table and so
                // an empty list.
                foreach (DataRow item in GetTable(sql, connString, throwExcption).Rows)
                {
                    // T needs a public parameterless constructor. Without one, this throws
                    // MissingMethodException, which the outer catch handles.
                    var o = Activator.CreateInstance(type);
                    foreach (var p in type.GetProperties())
                    {
                        if (p.CanWrite)
                        {
                            try
                            {
                                // Reads the column named like the property (DataRow lookup ignores
                                // case when unambiguous) and assigns the raw value. A missing
                                // column, a DBNull value, or a type mismatch such as an int column
                                // into a long property throws and is swallowed, so that property
                                // keeps its default.
                                p.SetValue(o, item[p.Name], null);
                            }
                            catch (System.Exception)
                            {

                            }
                        }
                    }
                    if (o != null)
                        list.Add(o as T);
                }
                return list;
            }
            catch (SqlException ex)
            {
                // GetTable only rethrows when throwExcption is set. Without the flag, the rows
                // mapped so far are returned.
                if (throwExcption)
                {
                    throw ex;
                }
                return list;

            }
            catch (Exception ex)
            {
                // Catches failures such as a missing constructor. With the flag off, a partial or
                // empty list comes back.
                if (throwExcption)
                {
                    throw ex;
                }
                return list;
            }

        }

        /// <summary>
        ///  通过param 参数查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <param name="connString"></param>
        /// <param name="throwExcption"></param>
        /// <returns></returns>
        public static List<T> GetEntityFromDataTable<T>(string sql, List<SqlParameter> param, string connString = "", bool throwExcption = false) where T : class
        {
            List<T> list = new List<T>();
            try
            {
                var type = typeof(T);

                // Same mapping as the overload above, fed by the parameterized GetTable(string,
                // List<SqlParameter>, string, bool). The parameters must be fresh instances on
                // each call.
                foreach (DataRow item in GetTable(sql, param,connString, throwExcption).Rows)
                {
                    var o = Activator.CreateInstance(type);
                    foreach (var p in type.GetProperties())
                    {
                        if (p.CanWrite)
                        {
                            try
                            {
                                // Each property is matched and assigned as in the
                                // non-parameterized overload. Failures are swallowed per property.
                                p.SetValue(o, item[p.Name], null);
                            }
                            catch (System.Exception)
                            {

                            }
                        }
                    }
                    if (o != null)
                        list.Add(o as T);
                }
                return list;
            }
            catch (SqlException ex)
            {
                if (throwExcption)
                {
                    throw ex;
                }
                return list;

            }
            catch (Exception ex)
            {
                // With throwExcption false, errors leave the rows mapped so far as the result.
                if (throwExcption)
                {
                    throw ex;
                }
                return list;
            }

        }
    }
}
