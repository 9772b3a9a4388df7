/*
 * Hands out the shared Unity container by matching a container-type name, which GetContainerType
 * supplies.
 */
using System;
using Microsoft.Practices.Unity;

namespace CaldeLor.Core.Utility.DependencyInjection
{
    public static class DependencyInjectionContainerFactory
    {
        public static IUnityContainer GetContainer()
        {
            switch (GetContainerType())
            {
                case "UnityDependencyInjectionContainer":
                    // The first read of Container builds and configures the shared container, so
                    // configuration errors can surface from this line.
                    return UnityDependencyInjectionContainer.Container;
                default:
                    throw new InvalidOperationException("Invalid Configuration");
            }
        }

        private static string GetContainerType()
        {
            return "UnityDependencyInjectionContainer";
        }
    }
}
