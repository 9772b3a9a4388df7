/*
 * SQLite settings that pass fixed connection provider, SQLite20 driver and SQLite dialect names to
 * the NHibernate base class, so callers give only the connection string, session context, logging
 * flag and mappings.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations.Configurations
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lite", Justification = "SQLite is the appropriate naming.")]
    public class SQLiteConfiguration : NHibernateConfiguration
    {
        /// <summary>
        /// Delegates with null extra properties, which the base class treats as having none.
        /// </summary>
        public SQLiteConfiguration(
            string connectionString,
            SessionContext sessionContext,
            bool showSql,
            IEnumerable<string> mappingTypeNames)
            : this(connectionString, sessionContext, showSql, mappingTypeNames, null)
        {
        }

        /// <summary>
        /// Keys in properties that match the fixed keys are ignored by the base class.
        /// </summary>
        public SQLiteConfiguration(
            string connectionString,
            SessionContext sessionContext,
            bool showSql,
            IEnumerable<string> mappingTypeNames,
            IDictionary<string, string> properties)
            : base(
                connectionString,
                "NHibernate.Connection.DriverConnectionProvider",
                "NHibernate.Driver.SQLite20Driver",
                "NHibernate.Dialect.SQLiteDialect",
                sessionContext,
                showSql,
                mappingTypeNames,
                properties)
        {
        }
    }
}
