/*
 * Describes a numeric range with string attributes, checks that its minimum does not exceed its
 * maximum, and copies itself by rebuilding the attribute dictionary. A new instance spans
 * Double.MinValue to Double.MaxValue, so it passes Validate before either bound is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public class DataIntervalDTO : ICloneable, IValidate
    {
        #region Constructors
        public DataIntervalDTO()
        {
            Attributes = new Dictionary<string, string>();
            MinValue = Double.MinValue;
            MaxValue = Double.MaxValue;
        }

        protected DataIntervalDTO(DataIntervalDTO dataInterval)
        {
            if (dataInterval == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dataInterval");
            }
            Validate(dataInterval);

            MinValue = dataInterval.MinValue;
            MaxValue = dataInterval.MaxValue;
            // A fresh dictionary is filled entry by entry, so later edits to the copy's attributes
            // don't reach the source.
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in dataInterval.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public double MinValue { get; set; }

        [DataMember]
        public double MaxValue { get; set; }
        #endregion

        #region Methods
        public static void Validate(DataIntervalDTO dataInterval)
        {
            if (dataInterval == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dataInterval");
            }

            // Any comparison with NaN is false, so a NaN bound passes this check.
            if (dataInterval.MinValue > dataInterval.MaxValue)
            {
                throw new ArgumentException("Minimum value cannot be greater than the maximum value", "dataInterval");
            }
        }

        public object Clone()
        {
            return new DataIntervalDTO(this);
        }

        public void Validate()
        {
            Validate(this);
        }

        /// <summary>
        /// The flag is ignored; the interval has no nested members, so both forms run the same
        /// checks.
        /// </summary>
        public void Validate(bool deepValidate)
        {
            Validate(this);
        }
        #endregion
    }
}
