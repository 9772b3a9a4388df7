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

        private static IUnityContainer container;

        public static IUnityContainer Container
        {
            get
            {
                if (container == null)
                {
                    container = new UnityContainer();
                    // The field must be set before this call, because SetupFromConfigFile
                    // configures the static field rather than a returned instance.
                    SetupFromConfigFile(SectionName, ContainerName);
                }
                return container;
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
                    section.Configure(container, containerName);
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
