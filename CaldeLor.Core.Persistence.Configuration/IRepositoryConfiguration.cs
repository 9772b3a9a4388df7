/*
 * Contract for a repository setup: a connection string plus named string settings.
 */
using System.Collections.Generic;

namespace CaldeLor.Core.Persistence.Configuration
{
    public interface IRepositoryConfiguration
    {
        string ConnectionString { get; }

        IDictionary<string, string> Properties { get; }
    }
}
