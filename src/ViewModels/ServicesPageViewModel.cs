using melvoza.Models;
using melvoza.Services;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    /// <summary>The services page's data: the salon's services by category (or a team member's, when the page is for one), and adding them to the basket.</summary>
    public class ServicesPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Data loads on the first appearing only; later loads come from RefreshCommand.
        /// </summary>
        bool HasAppeared;

        public ServicesPageViewModel(EXAppViewModel basePageViewModel, string teamMemberID = "") : base(basePageViewModel)
        {
            TeamMemberID = teamMemberID;
            RefreshCommand = new Command(async () => await GetData());
        }

        public EventHandler<ServicesPageStateChangedArgs> StateChanged;
        public ICommand RefreshCommand { get; }

        // the team member the page books with; empty for any
        public string TeamMemberID { get; set; }

        public async Task OnAppearing()
        {
            if (!HasAppeared)
            {
                HasAppeared = true;
                await GetData();
            }
        }

        async Task GetData()
        {
            StateChanged?.Invoke(this, new ServicesPageStateChangedArgs { State = PageStateType.Loading });

            // With no team member the salon's categories already held on Base are used (empty when
            // core data is missing); otherwise they are fetched for that team member.
            var categories = string.IsNullOrEmpty(TeamMemberID)
                ? Base.CoreData?.HomeSalon?.CategorisedServices ?? new List<ServiceCategory>()
                : await DataServices.GetServicesForTeamMember(Base.CoreData.HomeSalon.Salon.SalonID, TeamMemberID);
            // The service signals failure as a single category with ID "error" and the message in
            // its name.
            if (categories.Count > 0 && categories[0].CategoryID == "error")
            {
                StateChanged?.Invoke(this, new ServicesPageStateChangedArgs { State = PageStateType.Error, Error = categories[0].CategoryName });
                return;
            }

            // a service not bookable by itself comes only with the one it is mandatory for
            var data = categories
                .Select(x => new ServiceCategory { CategoryName = x.CategoryName, CategoryID = x.CategoryID, Image = x.Image, Services = x.Services.Where(s => !s.NotBookableByItself).ToList() })
                .Where(x => x.Services.Count > 0)
                .ToList();
            // New category objects are built, so the categories held on Base keep all their
            // services. Categories left with no services are dropped.
            StateChanged?.Invoke(this, new ServicesPageStateChangedArgs { State = PageStateType.Success, Data = data });
        }

        /// <summary>The team members who do the service, after "any team member"; those who take no new clients online only for known clients.</summary>
        public async Task<List<TeamMember>> GetTmsForService(string serviceID)
        {
            // "Any team member" is always first, even when no one else does the service.
            var teamMembers = new List<TeamMember> { Base.AnyTeamMember };
            foreach (var tm in await Base.GetTMsForService(serviceID))
            {
                if (!tm.Disablenewclientbookingonline || (Base.Client.IsLoggedIn && !Base.Client.IsNewClient))
                {
                    teamMembers.Add(tm);
                }
            }
            return teamMembers;
        }

        /// <summary>Adds the service with the team member; a service already in the basket again only when forced. With updatePrice, at the team member's price.</summary>
        public void AddToBasket(TeamMember teamMember, APIService service, bool forced = false, bool updatePrice = false)
        {
            // Duplicates are checked only in an appointment basket; in another basket type the
            // service is always added.
            if (!forced && Base.Basket.Data.Type == Basket_Type.Appointment && Base.Basket.Data.Appointments.ApptItems.Any(x => x.ServiceID == service.ServiceId))
            {
                return;
            }

            Base.Basket.Add(new Basket_AppointmentItem
            {
                ServiceID = service.ServiceId,
                TeamMemberID = teamMember.TeamMemberID,
                Price = updatePrice && teamMember.PriceDouble > 0 ? teamMember.PriceDouble : service.Price,
                UpgradeServiceID = service.UpgradeServiceID,
                UpgradeServiceIDs = service.UpgradeServices,
                IsSkinTestRequired = service.SkinTestRequired,
                MandatoryServiceFor = service.MandataroryServiceFor
            });
        }

        /// <summary>Adds a service that comes with another: with the team member at their price for it when they do it, else with any team member.</summary>
        public async Task AddExtraToBasket(TeamMember teamMember, APIService service)
        {
            // GetTmsForService always includes AnyTeamMember, so it is excluded here. No match
            // means the chosen team member does not do the service; it then goes in with any team
            // member at the service's price. Forced, so it is added even when already in the
            // basket.
            var tm = (await GetTmsForService(service.ServiceId))
                .FirstOrDefault(x => x.TeamMemberID == teamMember.TeamMemberID && x.TeamMemberID != Base.AnyTeamMember.TeamMemberID);
            AddToBasket(tm ?? Base.AnyTeamMember, service, true, tm != null);
        }
    }
}
