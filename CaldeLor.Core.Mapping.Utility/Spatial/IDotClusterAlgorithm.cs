namespace CaldeLor.Core.Mapping.Utility.Spatial
{

    using System.Collections.Generic;

    using CaldeLor.Core.Mapping.DTO.Model;
    
    /// <summary>
    /// Merges dots that lie close together at a zoom level into fewer dots.
    /// </summary>
    public interface IDotClusterAlgorithm
    {

        /// <summary>
        /// Clusters the specified dots
        /// </summary>
        /// <param name="dots">Dots to be clustered</param>
        /// <param name="zoomLevel">The zoom level.</param>
        /// <returns>Collection of clustered dots</returns>
        ICollection<DotDTO> Cluster(ICollection<DotDTO> dots, int zoomLevel);

    }

}
