/*
 * Everything the main page shows, held in one object: client, name and booking message, service
 * categories, team members, online shop link, salon gift cards, sundries and courses, with an
 * Error string alongside.
 */
using melvoza.Models;

namespace melvoza.Models
{
    public class MainPageData
    {
        public string Error { get; set; }
        public string Name { get; set; }
        public string BookingMessage { get; set; }
        public APIClient Client { get; set; }
        public List<ServiceCategory>? ServiceCategories { get; set; }
        public List<TeamMember>? TeamMembers { get; set; }
        
        public bool HasOnlineShop { get; set; }
        public string OnlineShopLink { get; set; }
        public API_GetGiftCards_Data SalonGiftCards { get; set; }

        public Sundries Sundries { get; set; }

        public API_GetCourses_Data Courses_Data { get; set; }

    }
}
