/*
 * Prepares the hosted checkout page shown in a web view and reads how it ended. OnAppearing uses
 * the URL given to the constructor; when there is none, it serialises a request built by
 * GetRequest into the checkout URL and saves that URL with the time. It then raises
 * WebviewSourceGenerated with the URL and StateChanged with success. Any fault, including a
 * payment type that has nothing to pay for, becomes an error state instead. ProcessStripeResponse
 * turns the checkout's final URL into a success flag and message.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using Newtonsoft.Json;
using System.Globalization;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class SECheckoutViewModel : BaseViewModel
    {
        private readonly MakePaymentType Type;
        /// <summary>
        /// When given, it takes the place of a new request, so GetRequest is skipped entirely.
        /// </summary>
        private readonly string SavedUrl;

        public SECheckoutViewModel(EXAppViewModel basePageViewModel, MakePaymentType type, string savedUrl) : base(basePageViewModel)
        {
            Type = type;
            SavedUrl = savedUrl;
            // NONE means only a given URL is shown, so the text does not mention a checkout.
            LoadingText = type == MakePaymentType.NONE ? "Loading..." : "Loading the secure checkout...";
        }

        public EventHandler<string> WebviewSourceGenerated;
        public EventHandler<ServicesPageStateChangedArgs> StateChanged;
        string _LoadingText;
        public string LoadingText
        {
            get
            {
                return _LoadingText;
            }
            set
            {
                _LoadingText = value;
                OnPropertyChanged();
            }
        }

        // the page to show: the one given (a link, or a checkout saved before), or else the hosted checkout of what is being bought
        public Task OnAppearing()
        {
            try
            {
                string url = SavedUrl;
                if (string.IsNullOrEmpty(url))
                {
                    // The whole request becomes JSON and is percent-escaped so it can sit in the
                    // URL after the checkout domain.
                    url = APPServices.GetCheckoutDomainURL() + Uri.EscapeDataString(JsonConvert.SerializeObject(GetRequest()));
                    // Stores the built URL with the time it was built, in a fixed year-first
                    // format independent of the device culture.
                    APPServices.SaveWebViewStateData(new WebViewStateData { URL = url, DateTimeString = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) });
                }

                WebviewSourceGenerated?.Invoke(this, url);
                StateChanged?.Invoke(this, new ServicesPageStateChangedArgs { State = PageStateType.Success });
            }
            catch (Exception ex)
            {
                // GetRequest throws for types with nothing to pay, and that exception's message
                // reaches the page here.
                StateChanged?.Invoke(this, new ServicesPageStateChangedArgs { State = PageStateType.Error, Error = ex.Message });
            }

            // All work here is synchronous; the completed task lets callers await it like the
            // other view models' OnAppearing.
            return Task.CompletedTask;
        }

        // the checkout ends on http://payment/?result=success|failed|cancelled&message=...&reference=...
        public Task<BoolPlusString> ProcessStripeResponse(string url)
        {
            // Reads the query part of the returned URL, so only its parameters matter, not its
            // host or path.
            var query = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query);
            return Task.FromResult(new BoolPlusString
            {
                Success = query["result"] == "success",
                Message = query["message"] ?? ""
            });
        }

        ExternalPayment_Request GetRequest()
        {
            var client = Base.Client;
            // Fields shared by every payment type; the switch below adds the amount and the item
            // list that each type needs.
            var request = new ExternalPayment_Request
            {
                enableklarna = Base.Basket.Data.IsKlarnaPayment,
                selectedsalonid = Base.CoreData.HomeSalon.Salon.SalonID,
                currencysign = AppConstants.GetCurrency(),
                stripepublishablekey = Base.CoreData.Settings.StripePublishableKey,
                spid = Base.CoreData.HomeSalon.Salon.spid,
                client = new ExternalPayment_Client
                {
                    id = client.Cid,
                    firstname = client.FirstName,
                    lastname = client.LastName,
                    email = client.Email,
                    mobile = client.Mobile,
                    address = new ExternalPayment_Client_Address
                    {
                        address1 = client.Address1,
                        address2 = client.Address2,
                        town = client.Town,
                        county = client.County,
                        postcode = client.Postcode
                    }
                }
            };

            switch (Type)
            {
                case MakePaymentType.AppointmentDeposit:
                case MakePaymentType.AppointmentFull:
                    var appointments = Base.Basket.Data.Appointments;
                    string date = appointments.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // The deposit type charges the deposit amount; the full type charges the full
                    // amount.
                    request.amount = Type == MakePaymentType.AppointmentDeposit ? appointments.DepositData.DepositAmount : appointments.DepositData.FullAmount;
                    request.bookingmemo = appointments.Memo;
                    request.promocode = appointments.Promocode;
                    request.allowsetup = appointments.DepositData.IsSetupFlow;
                    // The items are serialised into a string of their own, so they travel as a
                    // JSON string inside the outer request's JSON.
                    request.items = JsonConvert.SerializeObject(new ExternalPayment_AppointmentItems
                    {
                        services = appointments.ApptItems.Select(x => new ExternalPayment_AppointmentItem
                        {
                            ServiceId = x.ServiceID,
                            TeamMemberId = x.TeamMemberID,
                            StartDateD = date + " " + x.StartTimeString,
                            FinishDateD = date + " " + x.EndTimeString,
                            RoomID = x.RoomID
                        }).ToList()
                    });
                    break;

                case MakePaymentType.SundriesOrder:
                    request.amount = Base.Basket.Data.Sundries.SundriesTotal.Total;
                    request.orderid = Base.Basket.Data.Sundries.OrderID;
                    break;

                case MakePaymentType.GiftCard:
                    var giftCard = Base.Basket.Data.GiftCard;
                    // Midnight of the current day as whole seconds since the Unix epoch, the unit
                    // used by both validity fields below.
                    int today = (int)(DateTime.Today - DateTime.UnixEpoch).TotalSeconds;
                    request.amount = giftCard.GiftCard.ActualValue;
                    request.items = JsonConvert.SerializeObject(new ExternalPayment_GiftCardItems
                    {
                        giftcards = new()
                        {
                            new ExternalPayment_GiftCard
                            {
                                denomination = new ExternalPayment_GiftCardDenomination
                                {
                                    GCDenominationId = giftCard.GiftCard.GCDenominationId,
                                    FaceValue = giftCard.GiftCard.FaceValue,
                                    ActualValue = giftCard.GiftCard.ActualValue,
                                    ValidFromDate = today,
                                    ValidToDate = today + giftCard.GiftCard.ExpiryDays * 86400,
                                    Name = giftCard.GiftCard.Name,
                                    Description = giftCard.GiftCard.Description,
                                    DMImageURL = giftCard.GiftCard.DMImage
                                },
                                clientdata = new ExternalPayment_GiftCardClientData
                                {
                                    email = giftCard.SendEGC?.ShouldSend == true ? giftCard.SendEGC.EmailAddress : client.Email,
                                    to = giftCard.SendEGC?.Toname,
                                    from = giftCard.SendEGC?.Fromname,
                                    message = giftCard.SendEGC?.Message,
                                    FirstName = giftCard.Address?.FirstName,
                                    LastName = giftCard.Address?.LastName,
                                    Address1 = giftCard.Address?.Address1,
                                    Address2 = giftCard.Address?.Address2,
                                    Town = giftCard.Address?.Town,
                                    County = giftCard.Address?.County,
                                    Postcode = giftCard.Address?.Postcode
                                }
                            }
                        }
                    });
                    break;

                case MakePaymentType.Courses:
                    var course = Base.Basket.Data.Course;
                    request.amount = course.Course.DefaultPrice;
                    // The course's own value replaces the salon's one only when the course has
                    // one.
                    request.spid = course.Spid ?? request.spid;
                    // Klarna stays on only if both the basket and the course allow it.
                    request.enableklarna = request.enableklarna && course.KlarnaCourse;
                    request.items = JsonConvert.SerializeObject(new ExternalPayment_CourseItems
                    {
                        courses = new()
                        {
                            new ExternalPayment_CourseItem
                            {
                                CourseID = course.Course.CourseID,
                                Description = course.Course.Description,
                                DetailedDescription = course.Course.DetailedDescription,
                                CourseQuantity = course.Course.CourseQuantity,
                                DefaultPrice = course.Course.DefaultPrice
                            }
                        }
                    });
                    break;

                default:
                    // Covers NONE and any other type; the caller turns the exception into an error
                    // state.
                    throw new Exception("There is nothing to pay for.");
            }

            // Chosen after the switch because the course case can switch Klarna off.
            request.requestedpaymentmethod = request.enableklarna ? "klarna" : "card";
            return request;
        }
    }
}
