/*
 * Sundries grouped by category, where each category extends the API category shape with its own
 * list of sundry items.
 */
using System.Collections.Generic;

namespace melvoza.Models
{
    public class Sundries
    {
        public string Error { get; set; }
        public List<SundriesCategory> SundriesCategories { get; set; }
    }
    public class SundriesCategory : API_SundriesCategory
    { 
        public List<API_Sundry> Sundries { get; set; }
    }


}
