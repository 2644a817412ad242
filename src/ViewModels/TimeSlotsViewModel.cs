using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class TimeSlotsViewModel : BaseViewModel
    {
        public TimeSlotsViewModel(EXAppViewModel basePageViewModel, TimeSlots timeSlots) : base(basePageViewModel)
        {
        }

        public EventHandler<TimeSlotDay> TimeSlotChanged;
        public CalendarData Calendar { get; set; }
        public DateTime SelectedDate { get; set; }
        public Task CalendarDateChanged(DateTime date) => throw new NotImplementedException();
        public Task FindNextAvailableDay(DateTime date) => throw new NotImplementedException();
    }
}
