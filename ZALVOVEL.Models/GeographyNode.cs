/*
 * Models a geography area by id and name with value equality. Two nodes are equal when both AreaId
 * and AreaName match, and the hash uses AreaId alone, so nodes work as dictionary or set keys.
 */
using System;

namespace ZALVOVEL.Models
{
    //Class created to hold geography nodes.
    public class GeographyNode : IEquatable<GeographyNode>
    {
        public override string ToString()
        {
            return AreaName;
        }

        //comparison operator overrides
        public static bool operator ==(GeographyNode op1, GeographyNode op2)
        {
            // The reference check handles two nulls first; a null left side with a non-null right
            // gives false without calling Equals on null.
            return object.ReferenceEquals(op1, op2) || (!object.ReferenceEquals(op1, null) && op1.Equals(op2));
        }

        public static bool operator !=(GeographyNode op1, GeographyNode op2)
        {
            return !(op1 == op2);
        }

        //identity equality overrides for hastable comparison
        public override bool Equals(object obj)
        {
            return Equals(obj as GeographyNode);
        }

        public override int GetHashCode()
        {
            // Hashing AreaId alone stays consistent with Equals, since equal nodes always share
            // AreaId; changing AreaId while a node is in a hashtable would strand it.
            return AreaId.GetHashCode();
        }

        //IEquatable interface implementation
        public bool Equals(GeographyNode other)
        {
            // Null gives false. Names compare ordinally and case-sensitively, so {1,"East"} and
            // {1,"east"} are not equal.
            return !object.ReferenceEquals(other, null) && (object.ReferenceEquals(this, other) || (this.AreaId == other.AreaId && this.AreaName == other.AreaName));
        }
        /// <summary>
        /// gets or sets the geographty area name.
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// gets or sets the area id corresponding to the geography area.
        /// </summary>
        public int AreaId { get; set; }

    }
}
