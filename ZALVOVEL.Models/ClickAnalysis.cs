/*
 * Per-user click summary: a username, a login count and the list of exhibits that user visited,
 * each with its own visit count.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZALVOVEL.Models
{
    public class ClickAnalysis
    {
        public string Username { get; set; }
        public int NumOfLogins { get; set; }
        public IList<ClickExhibit> ExhibitDetails { get; set; }
    }
}
