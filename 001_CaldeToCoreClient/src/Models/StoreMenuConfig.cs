/*
 * Which departments a store menu shows: one flag per built-in department and per numbered custom
 * department, display names for the catalog and custom departments, and lists of groupings and
 * departments.
 */
namespace CaldeTo.Core.Client.Models
{
    using System.Collections.Generic;

    using CaldeTo.Core.Client.Enums;

    public class StoreMenuConfig
    {
        /// <summary>
        /// Creates both lists empty so callers can add to or enumerate them without a null check;
        /// the flags start false and the names null.
        /// </summary>
        public StoreMenuConfig()
        {
            this.Groupings = new List<CategoryTupleDto>();
            this.Departments = new List<DepartmentObjectV2>();
        }

        public bool Wishlist { get; set; }
        public bool RecentlyAdded { get; set; }
        public bool MyPantry { get; set; }
        public bool Favorites { get; set; }
        public bool Sponsored { get; set; }
        public bool MadeLocally { get; set; }
        public bool Offers { get; set; }
        public bool SyvatorCatalog { get; set; }
        public bool Healthy { get; set; }

        /// <summary>
        /// Each CustomDepartmentNN flag shares its number with a CustomDepartmentNNName below,
        /// following the same numbering Location uses for ShowCustomDepartmentNN.
        /// </summary>
        public bool CustomDepartment01 { get; set; }
        public bool CustomDepartment02 { get; set; }
        public bool CustomDepartment03 { get; set; }
        public bool CustomDepartment04 { get; set; }
        public bool CustomDepartment05 { get; set; }
        public bool CustomDepartment06 { get; set; }

        public string SyvatorCatalogName { get; set; }
        public string CustomDepartment01Name { get; set; }
        public string CustomDepartment02Name { get; set; }
        public string CustomDepartment03Name { get; set; }
        public string CustomDepartment04Name { get; set; }
        public string CustomDepartment05Name { get; set; }
        public string CustomDepartment06Name { get; set; }

        public List<CategoryTupleDto> Groupings { get; set; }
        public List<DepartmentObjectV2> Departments { get; set; }
    }
}
