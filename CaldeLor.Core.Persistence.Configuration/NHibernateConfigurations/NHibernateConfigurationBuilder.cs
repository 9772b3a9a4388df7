/*
 * Turns an IRepositoryConfiguration into an NHibernate Configuration. It first checks that the
 * provider, driver, dialect, show_sql and session context keys are present and not empty. It then
 * copies those values and the connection string into NHibernate property names, translating the
 * stored enum name of the session context into NHibernate's own short name. Any other keys, such
 * as MappingTypeNames, are then copied as they are. Input built by NHibernateConfiguration always
 * passes the key checks, because that class adds each of these keys.
 */
using NH = NHibernate.Cfg;

namespace CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations
{
    public static class NHibernateConfigurationBuilder
    {
        /// <summary>
        /// Throws ArgumentNullException for a null argument and InvalidOperationException for the
        /// first required key that is missing or empty.
        /// </summary>
        public static NH.Configuration GetNHibernateConfiguration(IRepositoryConfiguration repositoryConfiguration)
        {
            if (repositoryConfiguration == null)
            {
                throw new System.ArgumentNullException("repositoryConfiguration");
            }
            if (!repositoryConfiguration.Properties.ContainsKey("connection.provider") || string.IsNullOrEmpty(repositoryConfiguration.Properties["connection.provider"]))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the connection provider setting.");
            }
            if (!repositoryConfiguration.Properties.ContainsKey("connection.driver_class") || string.IsNullOrEmpty(repositoryConfiguration.Properties["connection.driver_class"]))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the connection driver setting.");
            }
            if (!repositoryConfiguration.Properties.ContainsKey("dialect") || string.IsNullOrEmpty(repositoryConfiguration.Properties["dialect"]))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the dialect setting.");
            }
            if (!repositoryConfiguration.Properties.ContainsKey("show_sql") || string.IsNullOrEmpty(repositoryConfiguration.Properties["show_sql"]))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the show sql setting.");
            }
            if (!repositoryConfiguration.Properties.ContainsKey("current_session_context_class") || string.IsNullOrEmpty(repositoryConfiguration.Properties["current_session_context_class"]))
            {
                throw new System.InvalidOperationException("The repository configuration is missing the current session context setting.");
            }

            // The connection string comes from the ConnectionString property, not the dictionary,
            // and is stored as "connection.connection_string".
            NH.Configuration configuration = new NH.Configuration();
            configuration.Properties.Add("connection.provider", repositoryConfiguration.Properties["connection.provider"]);
            configuration.Properties.Add("connection.driver_class", repositoryConfiguration.Properties["connection.driver_class"]);
            configuration.Properties.Add("dialect", repositoryConfiguration.Properties["dialect"]);
            configuration.Properties.Add("show_sql", repositoryConfiguration.Properties["show_sql"]);
            configuration.Properties.Add("connection.connection_string", repositoryConfiguration.ConnectionString);
            // Enum.Parse needs the stored text to name a SessionContext member, for example
            // "ThreadStatic"; other text throws ArgumentException. The parsed value is then
            // mapped, so "ThreadStatic" becomes "thread_static".
            string sessionContext = GetSessionContextForConfiguration(
                (SessionContext)System.Enum.Parse(typeof(SessionContext), repositoryConfiguration.Properties["current_session_context_class"]));
            configuration.Properties.Add("current_session_context_class", sessionContext);

            if (repositoryConfiguration.Properties != null && repositoryConfiguration.Properties.Count > 0)
            {
                // Because the keys above are already set, the raw "ThreadStatic" value is skipped
                // and the translated "thread_static" stays; keys not yet present, like
                // MappingTypeNames, are copied unchanged.
                foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in repositoryConfiguration.Properties)
                {
                    if (!configuration.Properties.ContainsKey(kvp.Key))
                    {
                        configuration.Properties.Add(kvp.Key, kvp.Value);
                    }
                }
            }

            return configuration;
        }

        /// <summary>
        /// Maps each SessionContext member to the NHibernate session context name: Call to "call",
        /// WcfService to "wcf_operation", Web to "web".
        /// </summary>
        private static string GetSessionContextForConfiguration(SessionContext sessionContext)
        {
            // A value matching no case returns this empty string.
            string value = string.Empty;
            switch (sessionContext)
            {
                case SessionContext.Call:
                    value = "call";
                    break;
                case SessionContext.ThreadStatic:
                    value = "thread_static";
                    break;
                case SessionContext.WcfService:
                    value = "wcf_operation";
                    break;
                case SessionContext.Web:
                    value = "web";
                    break;
            }

            return value;
        }
    }
}
