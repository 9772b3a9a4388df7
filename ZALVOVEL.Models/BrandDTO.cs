/*
 * Describes one brand by its name, an image URL string and an integer BrandId, with no validation
 * on any of them.
 */
using System;

namespace ZALVOVEL.Models
{
    public class BrandDTO
    {
        /// <summary>
        /// Brand Name
        /// </summary>
        public String name { get; set; }

        /// <summary>
        /// Brand Image URL
        /// </summary>
        public String image { get; set; }

        /// <summary>
        /// BrandId
        /// </summary>
        public int BrandId { get; set; }
    }
}
