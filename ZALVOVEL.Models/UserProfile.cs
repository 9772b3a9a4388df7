/*
 * Holds a user's profile with DataAnnotations rules for model validation. FirstName and LastName
 * must be 1 to 50 letters, apostrophes or whitespace, so "Anne Marie" passes and "Smith2" fails.
 * Language must be two lowercase letters, a hyphen and two uppercase letters: "en-US" passes, "en"
 * fails because the region group is not optional. The DataType attributes mark how a value is
 * shown or edited rather than checking its format. Required on the bool and DateTime can never
 * fail, since value types are never null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZALVOVEL.Models
{
    /// <summary>
    /// User profile data class
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// UserID
        /// </summary>
        [Required,StringLength(50)]
        public string UserID { get; set; }

        /// <summary>
        /// FirstName
        /// </summary>
        [Required, RegularExpression(@"^[a-zA-Z''-'\s]{1,50}$", ErrorMessage = "Numbers and special characters are not allowed for this field.")]
        public string FirstName { get; set; }

        /// <summary>
        /// LastName
        /// </summary>
        [Required, RegularExpression(@"^[a-zA-Z''-'\s]{1,50}$", ErrorMessage = "Numbers and special characters are not allowed for this field.")]
        public string LastName { get; set; }

        /// <summary>
        /// Email address
        /// </summary>
        [Required, DataType(DataType.EmailAddress)]
        public string Email { get; set; }

        /// <summary>
        /// Phone
        /// </summary>
        [Required, DataType(DataType.PhoneNumber)]
        public string Phone { get; set; }

        /// <summary>
        /// Expiration date
        /// </summary>
        [Required, DataType(DataType.DateTime)]
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// ObservedST
        /// </summary>
        [Required()]
        public bool ObservedST { get; set; }

        /// <summary>
        /// Language culture name
        /// </summary>
        [RegularExpression(@"^[a-z]{2}(-[A-Z]{2})$", ErrorMessage = "Invalid two letter ISO 639 series Language culture code"), Required()]
        public string Language { get; set; }
 
        /// <summary>
        /// Local time zone display name
        /// </summary>
        public string DeviceTimeZone
        {
            get
            {
                // Reads the time zone of the machine running the code each time it is called, so
                // every profile on that server returns the same name; with no setter, it is never
                // bound from input.
                return TimeZoneInfo.Local.DisplayName;
            }
        }

    }
}
