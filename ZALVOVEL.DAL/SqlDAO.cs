/*
 * Runs SQL text and stored procedures against one configured SQL Server database, reading the
 * connection string name, connection string and timeout from web.config at construction. Every
 * Exec method opens its own SqlConnection, runs one command and disposes the connection before
 * returning, so an instance keeps only configuration between calls. The text methods and the
 * stored procedure methods differ only in how the result comes back: nothing, a loaded DataTable,
 * or a single value.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using ZALVOVEL.DAL.Contracts;

namespace ZALVOVEL.DAL
{
    public class SqlDAO : IDataAccessObject
    {
        private string _ActiveConnStrName;    // Active Database Connection String Name
        private string _ConnStr;                    // Database Connection String
        private int _TimeOut;             // Database Connection Timeout

        public SqlDAO()
        {
            Initialize();
        }

        public SqlDAO(string connStrName)
        {
            Initialize(connStrName);
        }

        /// <summary>
        /// A null or empty name selects the name held in the DefaultConnStringName app setting; the
        /// public setters let a caller change the connection string or timeout afterwards, and
        /// later calls use the new values.
        /// </summary>
        private void Initialize(string connStrName = null)
        {
            try
            {
                ActiveConnStrName = string.IsNullOrEmpty(connStrName)
                    ? WebConfigurationManager.AppSettings["DefaultConnStringName"]
                    : connStrName;

                // An unknown name makes the ConnectionStrings indexer return null, so this throws
                // NullReferenceException and the object is never built.
                ConnStr = WebConfigurationManager.ConnectionStrings[ActiveConnStrName].ConnectionString;

                // DBConnTimeOut must be an integer, or int.Parse throws; it becomes
                // SqlCommand.CommandTimeout, which counts seconds and treats 0 as no limit.
                TimeOut = int.Parse(WebConfigurationManager.AppSettings["DBConnTimeOut"]);
            }
            catch
            {
                throw;
            }
        }

        public string ActiveConnStrName
        {
            get { return _ActiveConnStrName; }
            set { _ActiveConnStrName = value; }
        }

        public string ConnStr
        {
            get { return _ConnStr; }
            set { _ConnStr = value; }
        }

        public int TimeOut
        {
            get { return _TimeOut; }
            set { _TimeOut = value; }
        }

        /// <summary>
        /// Fits statements with no result set; the rows-affected count from ExecuteNonQuery is
        /// discarded.
        /// </summary>
        public void ExecCmd(string sqlStatement)
        {
            using (var cn = new SqlConnection(ConnStr))
            {
                using (var sc = new SqlCommand(sqlStatement, cn))
                {
                    sc.CommandTimeout = TimeOut;
                    sc.CommandType = CommandType.Text;
                    cn.Open();
                    sc.ExecuteNonQuery();
                    sc.Parameters.Clear();
                }
            }
        }

        public DataTable ExecCmdTable(string sqlStatement)
        {
            using (var cn = new SqlConnection(ConnStr))
            {
                using (var sc = new SqlCommand(sqlStatement, cn))
                {
                    sc.CommandTimeout = TimeOut;
                    sc.CommandType = CommandType.Text;
                    cn.Open();
                    // CloseConnection ties the connection to the reader, so closing the reader
                    // closes it, and the outer using blocks also dispose both when the method
                    // returns.
                    SqlDataReader sdr = sc.ExecuteReader(CommandBehavior.CloseConnection);
                    sc.Parameters.Clear();

                    using (var dtbl = new DataTable())
                    {
                        dtbl.Load(sdr);
                        return dtbl;
                    }
                }
            }
        }

        public object ExecCmdScalar(string sqlStatement)
        {
            using (var cn = new SqlConnection(ConnStr))
            {
                using (var sc = new SqlCommand(sqlStatement, cn))
                {
                    sc.CommandTimeout = TimeOut;
                    sc.CommandType = CommandType.Text;
                    cn.Open();
                    // ExecuteScalar returns null when there are no rows and DBNull.Value when the
                    // first column is NULL, so callers must handle both.
                    object result = sc.ExecuteScalar();
                    sc.Parameters.Clear();

                    return result;
                }
            }
        }

        /// <summary>
        /// Parameters are dynamic, so any object with ParameterName and Value members fits, such as
        /// the SqlParameter array from ClickAnalysisRepository or the anonymous objects from
        /// DataRetriever; a missing member throws RuntimeBinderException only when this runs.
        /// </summary>
        public void ExecStoredProc(string spName, params dynamic[] spParams)
        {
            using (var cn = new SqlConnection(ConnStr))
            {
                using (var sc = new SqlCommand(spName, cn))
                {
                    sc.CommandTimeout = TimeOut;
                    sc.CommandType = CommandType.StoredProcedure;

                    //-------------------------- Adding Sql Parameters -------------------------- 
                    foreach (var param in spParams)
                    {
                        // Only name and value are copied, so size, direction and SqlDbType of a
                        // passed SqlParameter are dropped and the type is inferred from the value.
                        sc.Parameters.Add(new SqlParameter { ParameterName = param.ParameterName, Value = param.Value });
                    }
                    //-------------------------------------------------------------------------- 

                    cn.Open();
                    sc.ExecuteNonQuery();
                    sc.Parameters.Clear();
                }
            }
        }

        public DataTable ExecStoredProcTable(string spName, params dynamic[] spParams)
        {
            using (var cn = new SqlConnection(ConnStr))
            {
                using (var sc = new SqlCommand(spName, cn))
                {
                    sc.CommandTimeout = TimeOut;
                    sc.CommandType = CommandType.StoredProcedure;

                    //-------------------------- Adding Sql Parameters -------------------------- 
                    foreach (var param in spParams)
                    {
                        sc.Parameters.Add(new SqlParameter { ParameterName = param.ParameterName, Value = param.Value });
                    }
                    //-------------------------------------------------------------------------- 

                    cn.Open();
                    SqlDataReader sdr = sc.ExecuteReader(CommandBehavior.CloseConnection);
                    sc.Parameters.Clear();

                    using (var dtbl = new DataTable())
                    {
                        dtbl.Load(sdr);
                        return dtbl;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row of the procedure's first result set, with the
        /// same null and DBNull cases as ExecCmdScalar.
        /// </summary>
        public object ExecStoredProcScalar(string spName, params dynamic[] spParams)
        {
            using (var cn = new SqlConnection(ConnStr))
            {
                using (var sc = new SqlCommand(spName, cn))
                {
                    sc.CommandTimeout = TimeOut;
                    sc.CommandType = CommandType.StoredProcedure;

                    //-------------------------- Adding Sql Parameters -------------------------- 
                    foreach (var param in spParams)
                    {
                        sc.Parameters.Add(new SqlParameter { ParameterName = param.ParameterName, Value = param.Value });
                    }
                    //-------------------------------------------------------------------------- 

                    cn.Open();
                    object result = sc.ExecuteScalar();
                    sc.Parameters.Clear();

                    return result;
                }
            }
        }
    }
}
