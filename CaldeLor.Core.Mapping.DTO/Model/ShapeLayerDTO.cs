/*
 * Layer of shapes with string attributes and a spatial indexer, validated and cloned through the
 * shapes' own virtual methods. Validate requires the shape collection and the indexer. The deep
 * form calls Validate(true) on each shape, and the shallow form only rejects null entries. Clone
 * validates shallowly, clones the indexer and each shape, and copies the attributes; the indexer
 * isn't part of the data contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public class ShapeLayerDTO : LayerDTO
    {
        #region Constructors
        public ShapeLayerDTO()
        {
            Attributes = new Dictionary<string, string>();
            Shapes = new List<ShapeDTO>();
            // The indexer starts null, so a new layer fails Validate and Clone throws until
            // SpatialIndexer is set.
            SpatialIndexer = null;
        }

        protected ShapeLayerDTO(ShapeLayerDTO shapeLayer)
        {
            if (shapeLayer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "shapeLayer");
            }
            Validate(shapeLayer, false);

            // Cast with as, so a clone of another type leaves the copy's indexer null.
            SpatialIndexer = shapeLayer.SpatialIndexer.Clone() as ISpatialIndexer;
            Shapes = new List<ShapeDTO>();
            foreach (var shape in shapeLayer.Shapes)
            {
                // The virtual Clone keeps each entry's concrete type, so a RingDTO is copied
                // through RingDTO's copy constructor and stays a RingDTO.
                Shapes.Add(shape.Clone() as ShapeDTO);
            }
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in shapeLayer.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public ICollection<ShapeDTO> Shapes
        {
            get; private set;
        }

        public ISpatialIndexer SpatialIndexer { get; set; }
        #endregion

        #region Methods
        public static void Validate(ShapeLayerDTO shapeLayer)
        {
            Validate(shapeLayer, true);
        }

        public static void Validate(ShapeLayerDTO shapeLayer, bool deepValidate)
        {
            if (shapeLayer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "shapeLayer");
            }

            if (shapeLayer.Shapes == null)
            {
                throw new ArgumentException("Shapes cannot be null", "shapeLayer");
            }

            if (shapeLayer.SpatialIndexer == null)
            {
                throw new ArgumentException("SpatialIndexer cannot be null", "shapeLayer");
            }

            if (deepValidate)
            {
                foreach (var shape in shapeLayer.Shapes)
                {
                    // In deep mode a null entry throws NullReferenceException from this call,
                    // rather than the ArgumentException of the shallow branch.
                    shape.Validate(true);
                }
            }
            else
            {
                if (shapeLayer.Shapes.Any(shape => shape == null))
                {
                    throw new ArgumentException("Shape cannot not be null", "shapeLayer");
                }
            }
        }

        public override object Clone()
        {
            return new ShapeLayerDTO(this);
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
