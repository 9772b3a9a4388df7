namespace CaldeLor.Core.Utility.Serialization
{
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System.Text;

    /// <summary>
    /// Methods for serializing and deserializing.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// The known types.
        /// </summary>
#pragma warning disable SA1401 // Fields must be private

#pragma warning disable SA1311 // Static readonly fields must begin with upper-case letter
        private static readonly List<System.Type> KnownTypesObject = new List<System.Type>();
#pragma warning restore SA1311 // Static readonly fields must begin with upper-case letter

#pragma warning restore SA1401 // Fields must be private

        /// <summary>
        /// Gets all KnownTypes.
        /// </summary>
        /// <value>The known types.</value>
        public static ICollection<System.Type> KnownTypes
        {
            get
            {
                return KnownTypesObject;
            }
        }

        /// <summary>
        /// Serializes an object to a Json string.
        /// </summary>
        /// <typeparam name="T">The type argument.</typeparam>
        /// <param name="obj">The object to serialize.</param>
        /// <returns>A serialized Json string.</returns>
        public static string Serialize<T>(T obj)
        {
            // A null object has no runtime type; it is written as the JSON literal null.
            var jsonSerializer = new DataContractJsonSerializer(obj == null ? typeof(T) : obj.GetType(), KnownTypes);
            string json;

            using (var memoryStream = new MemoryStream())
            {
                jsonSerializer.WriteObject(memoryStream, obj);
                json = Encoding.UTF8.GetString(memoryStream.ToArray());
            }

            return json;
        }

        /// <summary>
        /// Deserializes an object from a Json string.
        /// </summary>
        /// <typeparam name="T">The type argument.</typeparam>
        /// <param name="json">The Json string.</param>
        /// <returns>A deserialized object.</returns>
        public static T Deserialize<T>(string json)
        {
            var obj = System.Activator.CreateInstance<T>();

            using (var memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                var jsonSerializer = new DataContractJsonSerializer(obj.GetType(), KnownTypes);
                obj = (T)jsonSerializer.ReadObject(memoryStream);
            }

            return obj;
        }
    }
}
