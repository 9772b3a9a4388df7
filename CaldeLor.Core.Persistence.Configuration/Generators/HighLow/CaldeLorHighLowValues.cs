using System.Globalization;
using CaldeLor.Core.Persistence.Configuration;

namespace CaldeLor.Core.Persistence.Generators.HighLow
{
    /// <summary>
    /// Seed and batch size of the high-low keys, shared by every repository in the process. They
    /// come from the repository properties "HighLowSeed" and "HighLowBatchSize" when given.
    /// </summary>
    public class CaldeLorHighLowValues
    {
        private const int DefaultSeed = 1;
        private const int DefaultBatchSize = 100;

        public static int HighLowSeed { get; set; }

        public static int HighLowBatchSize { get; set; }

        /// <summary>
        /// With regenerateSchema false the configured values are loaded where none is held yet;
        /// with true both are reset to the configured values for a freshly exported schema.
        /// </summary>
        public void Initialize(bool regenerateSchema, IRepositoryConfiguration repositoryConfiguration)
        {
            if (regenerateSchema || HighLowSeed < 1)
            {
                HighLowSeed = GetConfiguredValue(repositoryConfiguration, "HighLowSeed", DefaultSeed);
            }

            if (regenerateSchema || HighLowBatchSize < 1)
            {
                HighLowBatchSize = GetConfiguredValue(repositoryConfiguration, "HighLowBatchSize", DefaultBatchSize);
            }
        }

        private static int GetConfiguredValue(IRepositoryConfiguration repositoryConfiguration, string key, int defaultValue)
        {
            string value;
            return repositoryConfiguration.Properties.TryGetValue(key, out value)
                ? int.Parse(value, CultureInfo.InvariantCulture)
                : defaultValue;
        }
    }
}
