using System.Data;

namespace ZALVOVEL.DAL.Contracts
{
    /// <summary>
    /// Runs a named report query with that query's arguments in order.
    /// </summary>
    public interface IDataRetriever
    {
        DataTable GetDataTable(string method, params object[] methodParams);
        object GetDataScalar(string method, params object[] methodParams);
    }
}
