using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class ServicesPageViewModel : BaseViewModel
    {
        public ServicesPageViewModel(EXAppViewModel basePageViewModel, string searchExpr = "") : base(basePageViewModel)
        {
        }

        public EventHandler<ServicesPageStateChangedArgs> StateChanged;
        public ICommand RefreshCommand { get; }
        public string TeamMemberID { get; set; }
        public Task OnAppearing() => throw new NotImplementedException();
        public Task<List<TeamMember>> GetTmsForService(string serviceID) => throw new NotImplementedException();
        public void AddToBasket(TeamMember teamMember, APIService service, bool forced = false, bool updatePrice = false) => throw new NotImplementedException();
        public Task AddExtraToBasket(TeamMember teamMember, APIService service) => throw new NotImplementedException();
    }
}
