/*
 * Runs a stored procedure into a DataTable, or a statement to one scalar value.
 */
using System.Data;

namespace ZALVOVEL.DAL.Contracts
{
    public interface IDataAccessObject
    {
        DataTable ExecStoredProcTable(string spName, params dynamic[] spParams);
        object ExecCmdScalar(string sqlStatement);
    }
}
