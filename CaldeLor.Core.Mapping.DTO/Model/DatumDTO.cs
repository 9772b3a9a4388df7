/*
 * A single data value tied to a geometry id, with string attributes. Validate requires attributes,
 * a DataValue of at least 0 and a GeometryId of at least 1, and cloning copies the values and
 * rebuilds the attribute dictionary.
 */
using System;
using System.Collections.Generic;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    public class DatumDTO : ICloneable, IValidate
    {
        #region Constructors
        public DatumDTO()
        {
            Attributes = new Dictionary<string, string>();
            DataValue = 0;
            // GeometryId starts at -1, so a new datum fails Validate and cannot be cloned until an
            // id of 1 or more is assigned; a DataValue of 0 is accepted.
            GeometryId = -1;
        }

        protected DatumDTO(DatumDTO datum)
        {
            if (datum == null)
            {
                throw new ArgumentException("Parameter cannot be null", "datum");
            }
            // The complete check runs here; a datum holds no nested objects, so there is nothing
            // deeper to skip.
            Validate(datum);

            DataValue = datum.DataValue;
            GeometryId = datum.GeometryId;
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in datum.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        public Dictionary<string, string> Attributes { get; private set; }

        public int DataValue { get; set; }

        public int GeometryId { get; set; }
        #endregion

        #region Methods
        public static void Validate(DatumDTO datum)
        {
            if (datum == null)
            {
                throw new ArgumentException("Parameter cannot be null", "datum");
            }

            if (datum.Attributes == null)
            {
                throw new ArgumentException("Attributes cannot be null", "datum");
            }

            if (datum.DataValue < 0)
            {
                throw new ArgumentException("DataValue cannot be less than 0", "datum");
            }

            if (datum.GeometryId < 1)
            {
                throw new ArgumentException("GeometryId cannot be less than 1", "datum");
            }
        }

        public object Clone()
        {
            return new DatumDTO(this);
        }

        public void Validate()
        {
            Validate(this);
        }

        /// <summary>
        /// The flag is ignored, and both forms run the same checks.
        /// </summary>
        public void Validate(bool deepValidate)
        {
            Validate(this);
        }
        #endregion
    }
}
