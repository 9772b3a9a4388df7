/*
 * SQL Server 2008 settings that pass the driver connection provider, the SqlClient driver and the
 * MsSql2008 dialect to the NHibernate base class; the caller supplies the rest.
 */
using System.Collections.Generic;

namespace CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations.Configurations
{
    public class SqlServer2008Configuration : NHibernateConfiguration
    {
        /// <summary>
        /// Same as the full constructor with no extra properties.
        /// </summary>
        public SqlServer2008Configuration(
            string connectionString,
            SessionContext sessionContext,
            bool showSql,
            IEnumerable<string> mappingTypeNames)
            : this(connectionString, sessionContext, showSql, mappingTypeNames, null)
        {
        }

        public SqlServer2008Configuration(
            string connectionString,
            SessionContext sessionContext,
            bool showSql,
            IEnumerable<string> mappingTypeNames,
            IDictionary<string, string> properties)
            : base(
                connectionString,
                "NHibernate.Connection.DriverConnectionProvider",
                "NHibernate.Driver.SqlClientDriver",
                "NHibernate.Dialect.MsSql2008Dialect",
                sessionContext,
                showSql,
                mappingTypeNames,
                properties)
        {
        }
    }
}
