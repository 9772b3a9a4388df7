/*
 * Holds a request to load a mapping library: callback, credentials, version, and a library type
 * that is held to a fixed set of names.
 */
using System;
using System.Collections;
using System.Linq;

namespace CaldeLor.Core.Mapping.DTO
{
    public class LoadLibraryRequestDTO
    {
        private const string DefaultType = "BasicMap";
        private string type;

        public LoadLibraryRequestDTO()
        {
            Callback = String.Empty;
            Credentials = String.Empty;
            Type = DefaultType;
            Version = String.Empty;
        }

        public string Callback { get; set; }

        public string Credentials { get; set; }

        private static readonly ArrayList ValidTypes = new ArrayList { "BasicMap", "Core" };

        public string Type
        {
            get { return type; }
            set
            {
                // ArrayList.Contains compares with string equality, so "core" or null are not
                // found and fall back to "BasicMap".
                if (!ValidTypes.Contains(value))
                {
                    value = DefaultType;
                }
                type = value;
            }
        }

        public string Version { get; set; }
    }
}
