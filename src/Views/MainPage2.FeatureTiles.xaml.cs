/*
 * Tap handlers for the main page's feature tiles, each deciding where a tap leads. Most read the
 * page's shoplink field together with App.AccountCode to choose between pushing an in-app page
 * onto the navigation stack, opening an address in the external browser through Launcher, or
 * showing a popup through the Mopups service. The conditions in each handler are tested in order,
 * so the first match wins and later branches never see that case.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Views.PopUps;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using System;
using System.Linq;

namespace melvoza.Views;

public partial class MainPage2 : BasePage
{
    /// <summary>
    /// Shows shoplink inside the app on StripeExpressCheckoutPage with MakePaymentType.NONE instead
    /// of the browser; a null or empty shoplink makes the tap do nothing.
    /// </summary>
    async void OnExternalInAppTileTapped(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(shoplink)) return;
        await Navigation.PushAsync(new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.NONE, shoplink));
    }

    /// <summary>
    /// Uses the same in-app checkout page as the handler above, but with a fixed address, so it
    /// works whatever shoplink holds.
    /// </summary>
    async void OnColourClubTileTapped(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.NONE, "https://salon-one.example/the-colour-club"));
    }

    async void OnExternalTileTapped(object sender, EventArgs e)
    {
        // For "hab002", one exact prices address opens CLLTheSalonPage, an empty shoplink opens
        // OffersPage, and any other shoplink opens in the browser.
        if (App.AccountCode == "hab002")
        {
            if (shoplink == "https://salon-two.example/our-prices/")
            {
                await Navigation.PushAsync(new CLLTheSalonPage(ViewModel.Base));
            }
            else
            {
                if (string.IsNullOrEmpty(shoplink))
                {
                    await Navigation.PushAsync(new OffersPage(ViewModel.Base));
                    return;
                }
                await Launcher.OpenAsync(shoplink); // opens URL in browser
            }
        }
        else if (isHobMan)
        {
            await Navigation.PushAsync(new OffersPage(ViewModel.Base));
        }
        else if (isHob && DateTime.Today >= new DateTime(2024, 9, 27))
        {
            // The isHob branch applies only once today's date reaches the hard-coded cutoff;
            // before that, an isHob user falls through to the account checks below.
            await Navigation.PushAsync(new CLLTheSalonPage(ViewModel.Base));
        }
        else if (App.AccountCode == "dem001" && shoplink == "https://www.vendor.example/feature/salon-app/")
        {
            await Navigation.PushAsync(new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.NONE, shoplink));
        }
        else if (App.AccountCode == "thh001") 
        {
            // For "thh001", shoplink acts as a switch: the value "tips" builds a per-branch
            // tipping address, and any other value builds a per-branch review-site address.
            if (shoplink == "tips")
            {
                string url = "https://www.wearetipjar.com/";

                // The branch suffix comes from the first case-insensitive substring match in the
                // home salon's name, so a name containing "Bedford" gets "tip-branch-bd/". A name
                // matching none opens the base address alone. HomeSalon, Salon and Name must be
                // non-null, or ToLower throws.
                if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("keynes"))
                {
                    url = url + "tip-branch-mk/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("bedford"))
                {
                    url = url + "tip-branch-bd/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("woburn"))
                {
                    url = url + "tip-branch-ws/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("henlow"))
                {
                    url = url + "tip-branch-hlw/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("mottram"))
                {
                    url = url + "tip-branch-cmh/";
                }

                await Launcher.OpenAsync(url); // opens URL in browser
            } 
            else
            {
                // Uses the same branch checks in the same order as the tips list, so a new branch
                // needs adding to both.
                string url = "https://www.salonspy.com/";

                if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("keynes"))
                {
                    url = url + "en-gb/in/buckinghamshire/milton-keynes/salon-five-milton-keynes/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("bedford"))
                {
                    url = url + "en-gb/in/bedfordshire/bedford/salon-five-bedford/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("woburn"))
                {
                    url = url + "en-gb/in/buckinghamshire/woburn-sands/salon-five-woburn-sands/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("henlow"))
                {
                    url = url + "en-gb/in/bedfordshire/henlow/salon-five-henlow/";
                }
                else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("mottram"))
                {
                    url = url + "en-gb/in/cheshire/macclesfield/salon-five-mottram/";
                }

                await Launcher.OpenAsync(url); // opens URL in browser

            }
        }
        else
        {
            // Default for all other users: open shoplink in the browser, or ignore the tap when it
            // is empty.
            if (string.IsNullOrEmpty(shoplink)) return;
            await Launcher.OpenAsync(shoplink); // opens URL in browser
        }
    }
    async void OnCoursesTileTapped(object sender, EventArgs e)
    {
        if (App.AccountCode == "mad003")
        {
            // For "mad003", a "Coming soon" popup replaces the membership link only when shoplink
            // is not "member" and the home salon has no courses, whether the list is null or
            // empty.
            if (shoplink != "member" && (ViewModel.Base.CoreData.HomeSalon.Courses == null || ViewModel.Base.CoreData.HomeSalon.Courses.Courses == null || ViewModel.Base.CoreData.HomeSalon.Courses.Courses.Count < 1))
            {
                await MopupService.Instance.PushAsync(new AlertPopup("Coming soon", "Ok"));
                return;
            }

            await Launcher.OpenAsync("https://salon-four.example/membership"); // opens URL in browser
        }
        else
        {
            // Every other account gets CoursesPage, passing false as its second argument.
            await Navigation.PushAsync(new CoursesPage(ViewModel.Base, false));
        }
    }

    /// <summary>
    /// This handler and the two after it all push LoginPage with null as its second and third
    /// arguments.
    /// </summary>
    async void OnFeatureTapped4(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
    }

    async void OnFeatureTapped5(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
    }

    async void OnFeatureTapped7(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
    }

    async void OnOffersTileTapped(object sender, EventArgs e)
    {
        // These three accounts open shoplink in the browser only when it is non-empty; with an
        // empty link they fall through the later checks to OffersPage.
        if ((App.AccountCode == "spa001" || App.AccountCode == "hus002" || App.AccountCode == "hlg001") && !string.IsNullOrEmpty(shoplink))
        {
            await Launcher.OpenAsync(shoplink); // opens URL in browser
        }
        else if (App.AccountCode == "sar001")
        {
            await Launcher.OpenAsync("https://salon-three.example/our-offers"); // opens URL in browser
        }
        else if (App.AccountCode == "hmb001" && shoplink == "https://myringgo.co.uk/bookparking/9448")
        {
            // "hmb001" opens the browser only for this exact link; any other shoplink goes to
            // OffersPage.
            await Launcher.OpenAsync(shoplink); // opens URL in browser
        }
        else if (App.AccountCode == "agh001" || App.AccountCode == "chd003")
        {
            // Opens shoplink for these two accounts without checking it for null or empty first.
            await Launcher.OpenAsync(shoplink); // opens URL in browser
        }
        else
        {
            await Navigation.PushAsync(new OffersPage(ViewModel.Base));
        }
    }
}
