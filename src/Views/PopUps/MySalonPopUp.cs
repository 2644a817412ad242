/*
 * Shows the app's home salon in a rounded card inside a scroll view, ending in a Close button. The
 * base constructor reads the salon, runs the virtual Compose to fill the shared Stack, then
 * appends Close and wraps the stack. ALT_MySalonPopUp and LEO_MySalonPopUp override only Compose,
 * reusing the Text label factory, Address, Contacts and AddOpeningTimes. Because Compose is called
 * from the base constructor, an override runs before the body of its own class's constructor. It
 * can rely only on fields set by the base constructor or by initializers.
 */
using System.Globalization;
using FFImageLoading.Maui;
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>The home salon's details: picture, about, address, call / e-mail / directions, opening times and social links.</summary>
    public class MySalonPopUp : Mopups.Pages.PopupPage
    {
        protected readonly EXAppViewModel ViewModel;
        protected readonly APISalon Salon;
        /// <summary>
        /// Shared by every Compose override; the constructor appends Close after Compose returns,
        /// so Close is always the last item.
        /// </summary>
        protected readonly StackLayout Stack = new() { Spacing = 10 };

        public MySalonPopUp(EXAppViewModel appViewModel)
        {
            ViewModel = appViewModel;
            // CoreData.HomeSalon is dereferenced directly, so it must be set before this popup is
            // created.
            Salon = appViewModel.CoreData.HomeSalon.Salon;
            BackgroundColor = Color.FromArgb("#80000000");

            Compose();

            var close = PopUpCard.Button("Close", true);
            close.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);
            Stack.Add(close);

            Content = new SafeScrollView
            {
                Content = new Border
                {
                    Margin = new Thickness(20, 40),
                    Padding = new Thickness(20),
                    BackgroundColor = AppConstants.GetColors().Background,
                    StrokeThickness = 0,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
                    Content = Stack
                }
            };
        }

        protected virtual void Compose()
        {
            // A salon without an image of its own shows the MYSALON source instead.
            Stack.Add(new CachedImage { Source = Salon.HasImage ? Salon.ImageLink : "MYSALON", HeightRequest = 150, Aspect = Aspect.AspectFill });
            Stack.Add(Text(Salon.Name, true));
            if (!string.IsNullOrEmpty(Salon.AboutUs))
                Stack.Add(Text(Salon.AboutUs, false));
            Stack.Add(Text(Address, false));
            foreach (var contact in Contacts)
            {
                var button = PopUpCard.Button(contact.Key, false);
                // Each foreach iteration has its own contact variable, so every button runs its
                // own action.
                button.Clicked += async (s, e) => await contact.Value();
                Stack.Add(button);
            }
            AddOpeningTimes();
            foreach (var link in SocialPopUp.LinkButtons(ViewModel.CoreData.Settings))
                Stack.Add(link);
        }

        protected static Label Text(string text, bool bold) => new()
        {
            Text = text,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontFamily = bold ? AppConstants.GetFonts().Bold : AppConstants.GetFonts().Regular,
            FontSize = bold ? AppConstants.GetLabelFontSizes().Large : AppConstants.GetLabelFontSizes().Medium
        };

        /// <summary>
        /// Blank parts are dropped before joining: with only Address1 and PostCode filled the label
        /// has two lines, and with all blank it is an empty label that is still added.
        /// </summary>
        protected string Address => string.Join(Environment.NewLine,
            new[] { Salon.Address1, Salon.Address2, Salon.Address3, Salon.Address4, Salon.PostCode }.Where(x => !string.IsNullOrWhiteSpace(x)));

        // what the salon can be reached by: a call, an e-mail, the way there
        protected Dictionary<string, Func<Task>> Contacts
        {
            get
            {
                // A new dictionary is built on every read. Call and e-mail entries appear only
                // when their values are non-empty, Directions always; each key is both a button
                // caption and, in LEO_MySalonPopUp, the source of an icon name.
                var contacts = new Dictionary<string, Func<Task>>();
                if (!string.IsNullOrEmpty(Salon.PhoneNumber))
                    contacts.Add("Call us", () => Launcher.OpenAsync($"tel:{Salon.PhoneNumber.Replace(" ", "")}"));
                if (!string.IsNullOrEmpty(Salon.EmailAddress))
                    contacts.Add("Email us", () => Launcher.OpenAsync($"mailto:{Salon.EmailAddress}"));
                // Invariant culture keeps a dot as the decimal mark: latitude 12.5 and longitude
                // -3.25 give destination=12.5,-3.25, whereas a comma-decimal culture would blur
                // the comma between them.
                contacts.Add("Directions", () => Launcher.OpenAsync(string.Format(CultureInfo.InvariantCulture,
                    "https://www.google.com/maps/dir/?api=1&destination={0},{1}", Salon.GeocodeLatitude, Salon.GeocodeLongitude)));
                return contacts;
            }
        }

        protected void AddOpeningTimes()
        {
            // With no week options, neither the heading nor the grid is added.
            if (Salon.WeekOptions == null || Salon.WeekOptions.Count == 0)
                return;

            Stack.Add(Text("Opening times", true));
            var grid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) } };
            foreach (var day in Salon.WeekOptions)
            {
                // Each day adds an Auto row and fills it; Count - 1 is the index of the row just
                // added, so the first day lands in row 0. The two star columns split the width
                // equally between day and time slot.
                grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                grid.Add(Text(day.Day, false), 0, grid.RowDefinitions.Count - 1);
                grid.Add(Text(day.TimeSlot, false), 1, grid.RowDefinitions.Count - 1);
            }
            Stack.Add(grid);
        }
    }

    /// <summary>The alternative layout: name and address first, the contact buttons side by side, then opening times and social links.</summary>
    public class ALT_MySalonPopUp : MySalonPopUp
    {
        public ALT_MySalonPopUp(EXAppViewModel appViewModel) : base(appViewModel)
        {
        }

        /// <summary>
        /// No picture or about text here. Each contact gets its own star column, so three contacts
        /// take a third of the row each, and the buttons pass true rather than false to
        /// PopUpCard.Button.
        /// </summary>
        protected override void Compose()
        {
            Stack.Add(Text(Salon.Name, true));
            Stack.Add(Text(Address, false));
            var row = new Grid { ColumnSpacing = 10 };
            foreach (var contact in Contacts)
            {
                var button = PopUpCard.Button(contact.Key, true);
                button.Clicked += async (s, e) => await contact.Value();
                row.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                row.Add(button, row.ColumnDefinitions.Count - 1, 0);
            }
            Stack.Add(row);
            AddOpeningTimes();
            foreach (var link in SocialPopUp.LinkButtons(ViewModel.CoreData.Settings))
                Stack.Add(link);
        }
    }

    /// <summary>leo001's layout: the salon's picture and name over a menu of contact icons (LeoContactModel), then address and opening times.</summary>
    public class LEO_MySalonPopUp : MySalonPopUp
    {
        public LEO_MySalonPopUp(EXAppViewModel appViewModel) : base(appViewModel)
        {
        }

        /// <summary>
        /// Only Facebook and Instagram appear, as icons rather than LinkButtons, and the about text
        /// is left out.
        /// </summary>
        protected override void Compose()
        {
            Stack.Add(new CachedImage { Source = Salon.HasImage ? Salon.ImageLink : "MYSALON", HeightRequest = 150, Aspect = Aspect.AspectFill });
            Stack.Add(Text(Salon.Name, true));

            var menu = new List<LeoContactModel>();
            foreach (var contact in Contacts)
                menu.Add(new LeoContactModel { ImgSrc = contact.Key.Replace(" us", "").ToLower(), Action = async (s, e) => await contact.Value() });
            var settings = ViewModel.CoreData.Settings;
            if (settings.HasFacebookLink)
                menu.Add(new LeoContactModel { ImgSrc = "facebook", Action = async (s, e) => await Launcher.OpenAsync(settings.FacebookLink) });
            if (settings.HasInstagramLink)
                menu.Add(new LeoContactModel { ImgSrc = "instagram", Action = async (s, e) => await Launcher.OpenAsync(settings.InstagramLink) });

            var icons = new HorizontalStackLayout { Spacing = 15, HorizontalOptions = LayoutOptions.Center };
            foreach (var item in menu)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += item.Action;
                icons.Add(new TintedImage { Source = item.ImgSrc, HeightRequest = 30, WidthRequest = 30, ShouldTint = true, Colour = AppConstants.GetColors().TextOnBackground, GestureRecognizers = { tap } });
            }
            Stack.Add(icons);
            Stack.Add(Text(Address, false));
            AddOpeningTimes();
        }
    }
}
