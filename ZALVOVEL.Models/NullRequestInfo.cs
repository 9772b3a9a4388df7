/*
 * Stands in for a request's user profile when no real request exists, returning fixed values under
 * the same property names RequestInfo uses. Only the language can be configured: it comes from the
 * NullCulture app setting, or else from the current thread's culture. The reflection helpers find
 * any public property by a case-insensitive name and read its value.
 */
using System;
using System.Reflection;
using System.Web.Configuration;

namespace ZALVOVEL.Models
{
    //pseudo class for testing without a real request
    public class NullRequestInfo
    {
        public string UserProfileFirstName
        {
            get { return "NullTester"; }
        }
        public string UserProfileLastName
        {
            get { return "NullTester"; }
        }
        public string UserProfileEmail
        {
            get { return "NullTester"; }
        }
        public string UserProfileGroups 
        {
            // Group distinguished names joined by '|'; the trailing space after the last entry is
            // part of the value, so splitting on '|' leaves it on the final item.
            get { return "cn=User Management_Administrator,ou=groups,dc=OBRETEC_USA,dc=com|cn=User Management_Regular User,ou=groups,dc=OBRETEC_USA,dc=com|cn=MenuManager_Administrator_CoreMenu,ou=groups,dc=OBRETEC_USA,dc=com|cn=MenuManager_Administrator,ou=groups,dc=OBRETEC_USA,dc=com "; }
        }
        public string UserProfileLanguage 
        {
            get 
            {
                // Indexing AppSettings gives null for a missing key.
                string l = WebConfigurationManager.AppSettings["NullCulture"];
                // A missing or empty setting falls back to the thread culture, for example "en-US"
                // on a thread running that culture; a setting that is present is returned
                // unchecked.
                return String.IsNullOrEmpty(l) ? System.Threading.Thread.CurrentThread.CurrentCulture.Name : l; 
            }
        }
        public string UserProfilePhone 
        {
            get { return "NullTester"; }
        }
        public string UserProfileUID 
        {
            get { return "1"; }
        }
        public string UserProfileAutoLogon
        {
            get { return "NullTester"; }
        }
        public string UserProfileObserveDST
        {
            get { return "NullTester"; }
        }
        public string UserProfileNotes 
        {
            get { return "NullTester"; }
        }
        /// <summary>
        /// Gets all public instance properties for the current object.
        /// </summary>
        /// <returns>An array of the object's public instance properties.</returns>
        public PropertyInfo[] GetProperties()
        {
            // IgnoreCase matters only for name lookups, so this returns all ten public profile
            // properties.
            return this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
        }
        /// <summary>
        /// Gets a general property value for the specified property name.
        /// </summary>
        /// <param name="propName">The property name to get information about.</param>
        /// <returns>Property information for the specified property name.</returns>
        public PropertyInfo GetProperty(string propName)
        {
            // The match ignores case, so "userprofileuid" finds UserProfileUID. An unknown name
            // gives null, and GetPropertyValue and GetPropertyType use the result directly, so
            // check names with ValidProperty first.
            return this.GetType().GetProperty(propName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
        }
        /// <summary>
        /// Checks if the property name exists in this object
        /// </summary>
        /// <param name="propName">The property name to check for</param>
        /// <returns>True property name exists</returns>
        public bool ValidProperty(string propName)
        {
            // Uses the same flags as GetProperty, so both agree on which names exist.
            PropertyInfo prop = this.GetType().GetProperty(propName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
            if (prop != null) return true;
            else return false;
        }
        /// <summary>
        /// Gets the value of the specified general property and returns it.
        /// </summary>
        /// <param name="propName">The general property to get.</param>
        /// <returns>The value of the specifed property.</returns>
        public object GetPropertyValue(string propName)
        {
            // The property type is fetched first so the value can be converted to it; every
            // property here is a string, so ChangeType returns the same string.
            object ResultType = this.GetPropertyType(propName);
            // Gets the property value of the specified property.
            object ResultValue = this.GetProperty(propName).GetValue(this, null);
            // Converts the specified item to the specified target type.            
            return Convert.ChangeType(ResultValue, (Type)ResultType);
        }
        /// <summary>
        /// Gets the data type of the specified general property.
        /// </summary>
        /// <param name="propName">A general property to get the data type for.</param>
        /// <returns>The data type of the specified general property.</returns>
        public object GetPropertyType(string propName)
        {
            // Returns a Type boxed as object, which GetPropertyValue casts back before converting.
            return this.GetProperty(propName).PropertyType;
        }
    }
}
