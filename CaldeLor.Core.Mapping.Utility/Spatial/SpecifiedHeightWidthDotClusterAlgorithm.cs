/*
 * Merges dots that would sit close together on screen at a given zoom into single cluster dots.
 * Cluster copies and sorts the input with the supplied comparer, wraps each dot in its own
 * cluster, and hands the list to MakeClusters. MakeClusters walks the list in order. Each cluster
 * not yet absorbed seeds a new final cluster, and AddDotsWithinRange pulls in later unabsorbed
 * clusters within ClusterWidth by ClusterHeight pixels of the seed. The IsClustered flags on the
 * single-dot clusters are the shared state that keeps every dot in exactly one result.
 */
namespace CaldeLor.Core.Mapping.Utility.Spatial
{

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldeLor.Core.Mapping.DTO;
    using CaldeLor.Core.Mapping.DTO.Model;
    
    public class SpecifiedHeightWidthDotClusterAlgorithm : IDotClusterAlgorithm
    {

        public SpecifiedHeightWidthDotClusterAlgorithm(IComparer<DotDTO> dotComparer)
        {
            if (dotComparer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dotComparer");    
            }
            this.DotComparer = dotComparer;
            this.ClusterHeight = 60; //Let's be reasonable here - assume a nice default height
            this.ClusterWidth = 60; //Let's be reasonable here - assume a nice default width 
        }

        /// <summary>
        /// Pixel gaps strictly smaller than these values merge; with the default of 60, a gap of 59
        /// joins and a gap of 60 does not.
        /// </summary>
        public int ClusterHeight { get; set; }

        public int ClusterWidth { get; set; }

        private IComparer<DotDTO> DotComparer { get; set; }
            
        public ICollection<DotDTO> Cluster(ICollection<DotDTO> dots, int zoomLevel)
        {
            if (dots == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dots");
            }
            if (zoomLevel < 0)
            {
                throw new ArgumentException("Parameter cannot be less than 0", "zoomLevel");
            }
            // Sorting a copy leaves the caller's collection untouched; the order set by
            // DotComparer decides which dots seed clusters and where AddDotsWithinRange stops
            // scanning. An empty input gives an empty result.
            List<DotDTO> sortedDots = dots.ToList();
            sortedDots.Sort(this.DotComparer);
            List<SpecifiedHeightWidthDotCluster> clusters = new List<SpecifiedHeightWidthDotCluster>(sortedDots.Count);
            foreach (DotDTO dot in sortedDots)
            {
                SpecifiedHeightWidthDotCluster cluster = new SpecifiedHeightWidthDotCluster();
                cluster.AddDot(dot);
                clusters.Add(cluster);
            }
            IEnumerable<SpecifiedHeightWidthDotCluster> superClusters = MakeClusters(clusters, zoomLevel);
            return
                    superClusters.Select(delegate(SpecifiedHeightWidthDotCluster cluster)
                                         {
                                             return cluster.ToDot();
                                         }).ToList();
        }

        private void AddDotsWithinRange(SpecifiedHeightWidthDotCluster currentCluster, List<SpecifiedHeightWidthDotCluster> list, int indexOfCurrentCluster, int zoomLevel)
        {
            if (currentCluster == null)
            {
                throw new ArgumentException("Parameter cannot be null", "currentCluster");
            }
            if (list == null || list.Count == 0)
            {
                throw new ArgumentException("Parameter cannot be null or empty", "list");
            }
            if (indexOfCurrentCluster < 0)
            {
                throw new ArgumentException("Parameter cannot be less than 0", "indexOfCurrentCluster");
            }
            if (indexOfCurrentCluster >= list.Count)
            {
                throw new ArgumentException("Parameter cannot be greater than or equal to the number of clusters in the list", "indexOfCurrentCluster");
            }

            bool thereAreNoMoreClustersInRange = false;
            int indexOfNextCluster = indexOfCurrentCluster + 1; //Start at the next index
            // Distances are measured from the seed's own single-dot cluster, not from the growing
            // result, so with width 60 dots at X 0, 50 and 100 do not all join: 50 joins, and 100
            // ends the scan.
            SpecifiedHeightWidthDotCluster currentClusterBeingEvaluated = list[indexOfCurrentCluster]; //Get the current cluster
            while (!thereAreNoMoreClustersInRange)
            {
                if (indexOfNextCluster >= list.Count || indexOfNextCluster < 0)
                {
                    thereAreNoMoreClustersInRange = true;
                }
                else
                {
                    SpecifiedHeightWidthDotCluster nextClusterBeingEvaluated = list[indexOfNextCluster];
                    // Clusters already absorbed are skipped but do not end the scan.
                    if (!nextClusterBeingEvaluated.IsClustered)
                    {
                        // With ClusterWidth 60: seed X 100 and next X 150 give a gap of 50, so the
                        // Y gap is checked; a next X of 160 gives 60, and the scan ends.
                        if (Math.Abs(nextClusterBeingEvaluated.GetPixelX(zoomLevel) - currentClusterBeingEvaluated.GetPixelX(zoomLevel)) < this.ClusterWidth)
                        {
                            if (Math.Abs(nextClusterBeingEvaluated.GetPixelY(zoomLevel) - currentClusterBeingEvaluated.GetPixelY(zoomLevel)) < this.ClusterHeight)
                            {
                                foreach (DotDTO dot in nextClusterBeingEvaluated.Dots)
                                {
                                    currentCluster.AddDot(dot);
                                }
                                // Marking stops MakeClusters from seeding a new cluster from this
                                // entry and stops later scans from absorbing it again.
                                nextClusterBeingEvaluated.IsClustered = true;    
                            }
                        }
                        else 
                        {
                            // The scan stops at the first unabsorbed cluster whose X gap reaches
                            // ClusterWidth, so later clusters are never checked; this is only
                            // complete when DotComparer orders dots by non-decreasing pixel X.
                            thereAreNoMoreClustersInRange = true;   
                        }
                    }
                    ++indexOfNextCluster;
                }
            }
        }

        private IEnumerable<SpecifiedHeightWidthDotCluster> MakeClusters(List<SpecifiedHeightWidthDotCluster> initialClusters, int zoomLevel)
        {
            if (initialClusters == null)
            {
                throw new ArgumentException("Parameter cannot be null", "initialClusters");    
            }
            List<SpecifiedHeightWidthDotCluster> finalClusters = new List<SpecifiedHeightWidthDotCluster>();
            for (int index = 0; index < initialClusters.Count; ++index)
            {
                SpecifiedHeightWidthDotCluster initialClusterBeingCompared = initialClusters[index];
                if (!initialClusterBeingCompared.IsClustered)
                {
                    // A fresh cluster collects the dots, while the seed entry in the list keeps
                    // its own Point and pixel cache, which AddDotsWithinRange compares against.
                    SpecifiedHeightWidthDotCluster newFinalCluster = new SpecifiedHeightWidthDotCluster();
                    foreach (DotDTO dot in initialClusterBeingCompared.Dots)
                    {
                        newFinalCluster.AddDot(dot);
                    }
                    initialClusterBeingCompared.IsClustered = true;
                    AddDotsWithinRange(newFinalCluster, initialClusters, index, zoomLevel);
                    finalClusters.Add(newFinalCluster);
                }
            }
            return finalClusters;
        }
    }

}
