/*
 * Layer of DatumDTO values with string attributes and a spatial indexer. Validation requires the
 * data collection and the indexer to be present. The deep form also validates every datum, while
 * the shallow form only rejects null entries. Cloning validates shallowly, then copies the indexer
 * through its Clone, each datum through DatumDTO's copy constructor, and the attributes into a new
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    public class DataLayerDTO : LayerDTO
    {
        #region Constructors
        public DataLayerDTO()
        {
            Attributes = new Dictionary<string, string>();
            Data = new List<DatumDTO>();
            // The indexer starts null, so a new layer fails Validate and Clone throws until
            // SpatialIndexer is assigned.
            SpatialIndexer = null;
        }

        protected DataLayerDTO(DataLayerDTO dataLayer)
        {
            if (dataLayer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dataLayer");
            }
            Validate(dataLayer, false);

            // The indexer clone is cast with as, so a Clone result that isn't an ISpatialIndexer
            // leaves SpatialIndexer null on the copy.
            SpatialIndexer = dataLayer.SpatialIndexer.Clone() as ISpatialIndexer;
            Data = new List<DatumDTO>();
            foreach (var datum in dataLayer.Data)
            {
                // DatumDTO's copy constructor runs its full Validate, so even this
                // shallow-validated clone throws for a datum whose GeometryId is below 1 or whose
                // DataValue is below 0.
                Data.Add(datum.Clone() as DatumDTO);
            }
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in dataLayer.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        public Dictionary<string, string> Attributes { get; private set; }

        public ICollection<DatumDTO> Data { get; private set;}

        public ISpatialIndexer SpatialIndexer { get; set; }
        #endregion

        #region Methods
        public static void Validate(DataLayerDTO dataLayer)
        {
            Validate(dataLayer, true);
        }

        public static void Validate(DataLayerDTO dataLayer, bool deepValidate)
        {
            if (dataLayer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dataLayer");
            }

            if (dataLayer.Data == null)
            {
                throw new ArgumentException("Data cannot be null", "dataLayer");
            }

            if (dataLayer.SpatialIndexer == null)
            {
                throw new ArgumentException("SpatialIndexer cannot be null", "dataLayer");
            }

            if (deepValidate)
            {
                foreach (var datum in dataLayer.Data)
                {
                    DatumDTO.Validate(datum);
                }
            }
            else
            {
                if (dataLayer.Data.Any(datum => datum == null))
                {
                    throw new ArgumentException("Datum cannot not be null", "dataLayer");
                }
            }
        }

        public override object Clone()
        {
            return new DataLayerDTO(this);
        }

        public override void Validate()
        {
            Validate(this);
        }

        public override void Validate(bool deepValidate)
        {
            Validate(this, deepValidate);
        }
        #endregion
    }
}
