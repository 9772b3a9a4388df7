using System;
using System.IO;
using System.Configuration;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Configuration;

namespace CaldeLor.Core.Utility.DependencyInjection
{
    /// <summary>
    /// Shared container, built on first read of Container from the "Unity" section's
    /// "CaldeLorContainer" entry.
    /// </summary>
    public static class UnityDependencyInjectionContainer
    {
        private const string SectionName = "Unity";
        private const string ContainerName = "CaldeLorContainer";
        private const string UnityNotSetupCorrectly = "The Unity section was not set up in the web config correctly.";

        private static readonly object ContainerLock = new object();

        private static IUnityContainer container;

        /// <summary>
        /// Readers wait while the first read configures the container; a failed setup is tried
        /// again on the next read.
        /// </summary>
        public static IUnityContainer Container
        {
            get
            {
                lock (ContainerLock)
                {
                    if (container == null)
                    {
                        container = new UnityContainer();
                        try
                        {
                            // The field must be set before this call, because SetupFromConfigFile
                            // configures the shared container rather than a returned instance.
                            SetupFromConfigFile(SectionName, ContainerName);
                        }
                        catch
                        {
                            container = null;
                            throw;
                        }
                    }
                    return container;
                }
            }
        }

        public static void SetupFromConfigFile(string sectionName, string containerName)
        {
            try
            {
                var section = 
                    ConfigurationManager.GetSection(sectionName) as UnityConfigurationSection;

                // A missing section, or one of another type, leaves the container empty without
                // raising an error.
                if (section != null)
                {
                    section.Configure(Container, containerName);
                }
            }
            catch (FileLoadException e)
            {
                // Load and configuration failures both surface as one exception type, with the
                // original kept as the inner exception.
                throw new InvalidOperationException(UnityNotSetupCorrectly, e);
            }
            catch (ConfigurationErrorsException e)
            {
                throw new InvalidOperationException(UnityNotSetupCorrectly, e);
            }
        }
    }
}
