/*
 * Lookup value that can sit in a tree, linked to its parent by id and to its children by list, and
 * tagged with a language id.
 */
using System.Collections.Generic;

namespace ZALVOVEL.Models
{
    public class CriteriaValueDTO
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string DisplayText { get; set; }
        public int ChildCount { get; set; }
        public int LangId { get; set; }
        public List<CriteriaValueDTO> Children { get; set; }

        public CriteriaValueDTO(int id, int? parentId, string displayText, int childCount, int langId) 
        {
            Id = id;
            // A parentId of int.MinValue leaves ParentId null, so that value is read as "no
            // parent"; any other value, null included, is copied as given.
            if (parentId != int.MinValue)
                ParentId = parentId;
            DisplayText = displayText;
            // ChildCount is set apart from Children, which this constructor leaves null.
            ChildCount = childCount;
            LangId = langId;
        }
    }
}
