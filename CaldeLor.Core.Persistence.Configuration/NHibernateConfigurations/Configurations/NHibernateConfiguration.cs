/*
 * Base for repository settings that validates the required NHibernate values and stores them in a
 * property dictionary, with the connection string kept apart. Derived classes supply the fixed
 * provider, driver and dialect strings, and callers supply the connection string, session context,
 * SQL logging flag and mapping type names. NHibernateConfigurationBuilder later reads these keys
 * back and expects the session context under its enum member name.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations.Configurations
{
    public abstract class NHibernateConfiguration : IRepositoryConfiguration
    {
        /// <summary>
        /// Checks run in order, so with several values missing only the first failure is reported;
        /// string settings throw InvalidOperationException, and a null mappingTypeNames throws
        /// ArgumentNullException.
        /// </summary>
        protected NHibernateConfiguration(
            string connectionString,
            string connectionProvider,
            string connectionDriver,
            string dialect,
            SessionContext sessionContext,
            bool showSql,
            IEnumerable<string> mappingTypeNames,
            IDictionary<string, string> properties)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the connection string.");
            }

            if (string.IsNullOrEmpty(connectionProvider))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the connection provider setting.");
            }

            if (string.IsNullOrEmpty(connectionDriver))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the connection driver setting.");
            }

            if (string.IsNullOrEmpty(dialect))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the dialect setting.");
            }

            if (mappingTypeNames == null)
            {
                throw new System.ArgumentNullException("mappingTypeNames");
            }

            this.ConnectionString = connectionString;
            // Keys added here are fixed, so caller-supplied properties cannot replace them.
            this.Properties = new Dictionary<string, string>();
            this.Properties.Add("connection.provider", connectionProvider);
            this.Properties.Add("connection.driver_class", connectionDriver);
            this.Properties.Add("dialect", dialect);
            // Stores the enum member name, for example "ThreadStatic"; the builder parses this
            // name back before translating it.
            this.Properties.Add("current_session_context_class", sessionContext.ToString());
            // Invariant culture gives "True" or "False".
            this.Properties.Add("show_sql", System.Convert.ToString(showSql, CultureInfo.InvariantCulture));
            // Names ["A.Map", "B.Map"] become "A.Map;B.Map", and an empty sequence gives an empty
            // string.
            this.Properties.Add("MappingTypeNames", string.Join(";", mappingTypeNames));

            if (properties != null)
            {
                foreach (KeyValuePair<string, string> item in properties)
                {
                    // A caller key that matches a fixed key, such as "dialect", is skipped, not
                    // added.
                    if (!this.Properties.ContainsKey(item.Key))
                    {
                        this.Properties.Add(item);
                    }
                }
            }
        }

        public string ConnectionString { get; private set; }

        public IDictionary<string, string> Properties { get; private set; }
    }
}
