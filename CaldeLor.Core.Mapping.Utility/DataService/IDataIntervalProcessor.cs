/*
 * Declares a contract that takes a collection of GeographyDTO items and a requested interval count
 * and returns a collection of DataIntervalDTO objects.
 */
#region Using Directives

    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

#endregion

#region Using Directives

    using CaldeLor.Core.Mapping.DTO;
    using CaldeLor.Core.Mapping.DTO.Model;
    using CaldeLor.Core.Mapping.Utility.Spatial;

#endregion

namespace CaldeLor.Core.Mapping.Utility.DataService
{
    public interface IDataIntervalProcessor
    {

        ICollection<DataIntervalDTO> CreateDataIntervals(ICollection<GeographyDTO> geographies, int numberOfIntervals);

    }
}
