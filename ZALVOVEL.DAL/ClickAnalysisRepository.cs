/*
 * Records page visits and reads per-user visit totals through stored procedures, and looks up a
 * region's name through a scalar SQL function. Every call goes through the one SqlDAO built in the
 * constructor, which opens a fresh connection per call, so the repository holds no open connection
 * between calls. GetAllByCriteria turns the flat rows of the clickstream procedure into one
 * ClickAnalysis per user, each holding a list of ClickExhibit entries, while the IRepository
 * members are not implemented.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ZALVOVEL.DAL.Contracts;
using ZALVOVEL.Models;

namespace ZALVOVEL.DAL
{
    public class ClickAnalysisRepository : IRepository<Models.ClickAnalysis>
    {
        private SqlDAO _dao;

        /// <summary>
        /// CTOR
        /// </summary>
        public ClickAnalysisRepository()
        {
            this._dao = new SqlDAO();
        }
        public void Log(string ldapUserId, string appFuncUrl, string geoId, string sessionID)
        {
            SqlParameter[] storedProcParams = new SqlParameter[] {     new SqlParameter("@ldap_user_id", SqlDbType.NVarChar),
                                                                    new SqlParameter("@app_func_url", SqlDbType.NVarChar),
                                                                    new SqlParameter("@geo_area_id",SqlDbType.NVarChar),
                                                                    new SqlParameter("@session_id", SqlDbType.NVarChar)};
            storedProcParams[0].Value = ldapUserId;
            storedProcParams[1].Value = appFuncUrl;
            storedProcParams[2].Value = geoId;
            storedProcParams[3].Value = sessionID;


            // ExecStoredProc copies only each parameter's name and value onto a new SqlParameter,
            // so the NVarChar types declared above do not reach the command, and the procedure
            // matches values by name rather than by array position.
            _dao.ExecStoredProc("dbo.ClickstreamLog", storedProcParams);

        }

        //Save the data into the clickanalysis object tree
        public IList<ClickAnalysis> GetAllByCriteria(Criteria dataCriteria, string lang_Cd)
        {
            IList<ClickAnalysis> resultList = new List<ClickAnalysis>();
            // AdminDefaultDateRange holds a start and an end joined by a comma; for "A,B" the
            // start is the text before the first comma, "A", and the end is everything after it,
            // "B".
            string dates = dataCriteria.AdminDefaultDateRange;
            // With no comma IndexOf returns -1 and Substring(0, -1) throws
            // ArgumentOutOfRangeException before any database call, and a null range throws
            // NullReferenceException here.
            int indexOfDateComma = dates.IndexOf(",");


            List<SqlParameter> sqlParameters = new List<SqlParameter>()
                {
                    new SqlParameter("@parentId", SqlDbType.Int)
                        {
                            Value = dataCriteria.AdminGeographyId
                        },
                    new SqlParameter("@startDate", SqlDbType.Date)
                        {
                            Value = dates.Substring(0,indexOfDateComma)
                        },
                    new SqlParameter("@endDate", SqlDbType.Date)
                        {
                            Value = dates.Substring(indexOfDateComma+1)
                        },
                    new SqlParameter("@lang_Cd", SqlDbType.NVarChar)
                        {
                            Value = lang_Cd
                        }
                };


            // Columns are read by position: 0 user name, 1 exhibit name, 2 region details, 3 visit
            // count, 4 login count; the casts in the loop need int values in columns 3 and 4, and
            // DBNull throws InvalidCastException.
            DataTable resultsTable = _dao.ExecStoredProcTable("[dbo].[GetClickstreamData]", sqlParameters.ToArray());
            var totalUsers = 1;
            foreach (DataRow dataRow in resultsTable.Rows)
            {
                //first add this to the result list.  it will not duplicate
                totalUsers = resultList.Count;
                // Only the last entry is compared, so a user's rows must arrive together; rows
                // X/A, X/B, Y/A give X with exhibits A and B plus Y with A, but X/A, Y/A, X/B give
                // two separate entries for X.
                if (totalUsers > 0 && resultList[totalUsers - 1].Username == dataRow[0].ToString())
                {

                    ClickExhibit tempClick = new ClickExhibit();
                    tempClick.ExhibitName = dataRow[1].ToString();
                    tempClick.GeoDetails = dataRow[2].ToString();
                    tempClick.NumOfVisits = (int)dataRow[3];
                    resultList[totalUsers - 1].ExhibitDetails.Add(tempClick);
                }
                else
                {

                    ClickAnalysis tempRow = new ClickAnalysis();
                    tempRow.ExhibitDetails = new List<ClickExhibit>();
                    tempRow.Username = dataRow[0].ToString();
                    // The login count comes from the user's first row only; later rows for that
                    // user add exhibits but never change it.
                    tempRow.NumOfLogins = (int)dataRow[4];
                    ClickExhibit tempClick = new ClickExhibit();
                    tempClick.ExhibitName = dataRow[1].ToString();
                    tempClick.GeoDetails = dataRow[2].ToString();
                    tempClick.NumOfVisits = (int)dataRow[3];
                    tempRow.ExhibitDetails.Add(tempClick);
                    resultList.Add(tempRow);
                }
            }

            return resultList;
        }

        public string GetGeoSelected(int adminGeographyId, string lang_Cd)
        {
                // The SQL text is built directly: the id is an int, apostrophes in the language
                // code are doubled so it stays one quoted literal, a null code becomes en-US, and
                // DEFAULT takes the function's default second argument.
                DataTable geoRow = this._dao.ExecCmdTable("Select dbo.[GetGeoAreaParentNames](" + adminGeographyId + ", DEFAULT, '" + ((lang_Cd == null) ? "en-US" : lang_Cd.Replace("'", "''")) + "')");
            return geoRow.Rows[0][0].ToString();
        }

        #region IRepository interface methods
        /// <summary>
        /// The generic CRUD members all throw NotSupportedException, so callers must use Log,
        /// GetAllByCriteria and GetGeoSelected.
        /// </summary>
        public void Add(Models.ClickAnalysis model)
        {
            throw new NotSupportedException();
        }

        public IQueryable<Models.ClickAnalysis> GetAll()
        {
            throw new NotSupportedException();
        }

        public Models.ClickAnalysis GetById(int id)
        {
            throw new NotSupportedException();
        }

        public void Update(Models.ClickAnalysis model)
        {
            throw new NotSupportedException();
        }

        public void Delete(Models.ClickAnalysis model)
        {
            throw new NotSupportedException();
        }

        public void Delete(int id)
        {
            throw new NotSupportedException();
        } 
        #endregion
    }
}
