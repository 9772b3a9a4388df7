namespace CaldeLor.Core.Mapping.Utility.Spatial
{

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldeLor.Core.Mapping.DTO;
    using CaldeLor.Core.Mapping.DTO.Model;
    
    public class SpecifiedHeightWidthDotCluster
    {

        public SpecifiedHeightWidthDotCluster()
        {
            // -1 marks a pixel position that has not yet been computed.
            this.PixelX = -1;
            this.PixelY = -1;
            this.Bounds = null;
            this.Dots = new List<DotDTO>();
            this.IsClustered = false;
            this.Point = null;
        }

        public BoundsDTO Bounds { get; set; }

        public ICollection<DotDTO> Dots { get; private set; }

        public bool IsClustered { get; set; }

        public PointDTO Point { get; private set; }

        private int PixelX { get; set; }

        private int PixelY { get; set; }
        
        public void AddDot(DotDTO dot)
        {
            if (dot == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dot");
            }
            // Point keeps the first dot's location even as more dots join, so pixel distances are
            // measured from it.
            if (this.Point == null)
            {
                this.Point = dot.Location.Clone() as PointDTO;
            }
            // The first dot starts a zero-size box at its own location; later dots stretch the
            // existing box.
            if (this.Bounds == null)
            {
                this.Bounds = new BoundsDTO
                              {
                                  MinPoint = dot.Location.Clone() as PointDTO,
                                  MaxPoint = dot.Location.Clone() as PointDTO
                              };
            }
            else
            {
                this.Bounds.ExpandToInclude(dot.Location);    
            }
            
            this.Dots.Add(dot);
        }
        
        public int GetPixelX(int zoomLevel)
        {
            // The value is cached on the first call, so later calls return it whatever zoomLevel
            // they pass; AddDot must have run first or Point is null.
            if (this.PixelX < 0)
            {
                this.PixelX = PointToXYHelper.LongitudeToXForArc(this.Point.Longitude, zoomLevel);
            }
            return this.PixelX;   
        }

        public int GetPixelY(int zoomLevel)
        {
            if (this.PixelY < 0)
            {
                this.PixelY = PointToXYHelper.LatitudeToYForArc(this.Point.Latitude, zoomLevel);
            }
            return this.PixelY;
        }
        
        public DotDTO ToDot()
        {
            // Location is filled through a nested initializer, which sets properties on the
            // Location object the new DotDTO already holds; the dot also shares this cluster's
            // Bounds object.
            DotDTO dot = new DotDTO
                       {
                           Bounds = this.Bounds,
                           Density = this.Dots.Count,
                           Location =
                           {
                               Latitude =
                           		(this.Bounds.MinPoint.Latitude +
                           				this.Bounds.MaxPoint.Latitude)/2,
                               Longitude =
                           		(this.Bounds.MinPoint.Longitude +
                           				this.Bounds.MaxPoint.Longitude)/2
                           }
                       };
            // Attributes are copied only when the group holds one dot; a merged group comes back
            // with none added.
            if (this.Dots.Count == 1)
            {
                foreach (KeyValuePair<string,string> keyValueTuple in this.Dots.ElementAt(0).Attributes)
                {
                    dot.Attributes.Add(keyValueTuple.Key, keyValueTuple.Value);
                }
            }
            return dot;
        }

    }

}
