/*
 * Stateless helpers that share nothing: reshaping a header key name, setting a property by
 * reflection from a string, and writing a DataTable as quoted CSV in memory.
 */
using System;
using System.IO;
using System.Data;

namespace ZALVOVEL.Core.Helpers
{
    public static class AppHelper
    {
        public static string KeyNameConverter(string headerKeyName)
        {
            // Hyphens and underscores are dropped and case is kept, so "User-Profile_UID" becomes
            // "UserProfileUID".
            string pattern = @"(-|_)";
            string replace = string.Empty;
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern);
            headerKeyName = rgx.Replace(headerKeyName, replace);
            return headerKeyName;
        }

        public static void SetProperty(Object obj, string propertyName, string value)
        {
            var prop = obj.GetType().GetProperty(propertyName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
            if (prop != null)
            {
                // An unknown name is ignored; "42" sets an int property to 42, while "abc" makes
                // ChangeType throw.
                prop.SetValue(obj, Convert.ChangeType(value, prop.PropertyType), null);
            }
        }

		public static MemoryStream ExportStream(System.Data.DataTable dataTable)
        {
            MemoryStream memStream = new MemoryStream(); 
			StreamWriter csvStream = new StreamWriter(memStream, System.Text.Encoding.UTF8);

			int count = 1;
			int columnCount = dataTable.Columns.Count;
            
			foreach (DataRow row in dataTable.Rows) 
			{ 
                foreach (DataColumn column in dataTable.Columns) 
                {
				// Need to surround strings columns with double quote inorder to support delimiting char in the data  
					string cellValue = row[column].ToString().Replace("\"", "\"\"");
					// count is the 1-based column position, so with three columns only the third
					// cell has no trailing comma.
					if (count == columnCount)
					{
						csvStream.Write("\"" + cellValue + "\"");
					}
					else  
					{ 
						csvStream.Write("\"" + cellValue + "\"" + ","); 
					}
					count++;
				} 
				count = 1;
				csvStream.WriteLine(); 
			} 
			csvStream.Flush();
			// Rewound so the caller reads from the start; disposing the writer would close
			// memStream.
			memStream.Position = 0;
			return memStream;
        }
    }
}
