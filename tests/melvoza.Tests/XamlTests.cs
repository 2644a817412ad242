/*
 * Checks that XAML loads and works in tests. The cases are a control's own XAML with its named
 * elements and tap handler, a page joining its base page's XAML with its own and binding to a view
 * model, and LoadFromXaml resolving bindings with StringFormat, static resources, attached grid
 * properties and implicit styles.
 */
using FFImageLoading.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using melvoza.Controls;
using Xunit;

namespace melvoza.Tests
{
    public class XamlTests
    {
        [Fact]
        public void ThumbSelector_loads_its_xaml_and_a_tap_reaches_its_handler()
        {
            var thumbs = new ThumbSelector();
            bool? selected = null;
            thumbs.ThumbSelected += (s, up) => selected = up;

            // The up image must start with the unselected source in column 1 of a two-column grid.
            var upImage = thumbs.FindByName<CachedImage>("UpImage");
            Assert.Equal("thmb_up_s", upImage.Source.ToString());
            Assert.Equal(1, Grid.GetColumn(upImage));
            Assert.Equal(2, thumbs.ColumnDefinitions.Count);

            // The last BoxView is taken as the up image's tap target. Sending a tap to its one
            // recognizer must raise ThumbSelected with true and switch the image to its selected
            // source.
            var upBox = thumbs.Children.OfType<BoxView>().Last();
            ((TapGestureRecognizer)upBox.GestureRecognizers.Single()).SendTapped(upBox);

            Assert.True(selected);
            Assert.Equal("thmb_up_selected", upImage.Source.ToString());
        }

        [Fact]
        public void A_page_loads_its_base_pages_xaml_and_its_own_and_binds_to_its_view_model()
        {
            // Sets the brand and a fresh data folder before the page is built.
            TestHub.NewPhone("dem001");

            var page = new melvoza.Views.LoginPage(new melvoza.ViewModels.EXAppViewModel(false), "jane@example.com");

            Assert.Equal("LOGO", page.FindByName<TintedImage>("LogoImg").Source.ToString());    // BasePage.xaml
            // The username passed to the constructor must reach the entry through the view model's
            // binding.
            Assert.Equal("jane@example.com", page.FindByName<Entry>("UsernameEntry").Text);    // LoginPage.xaml: {Binding Username}
        }

        [Fact]
        public void Loader_binds_finds_resources_and_applies_implicit_styles()
        {
            var page = new ContentPage().LoadFromXaml("""
                <ContentPage xmlns="http://schemas.microsoft.com/dotnet/2021/maui" xmlns:x="http://schemas.microsoft.com/winfx/2009/xaml">
                  <ContentPage.Resources>
                    <ResourceDictionary>
                      <Color x:Key="Accent">#FF0000</Color>
                      <x:String x:Key="Currency">£</x:String>
                      <Style TargetType="Label"><Setter Property="FontSize" Value="Micro" /></Style>
                    </ResourceDictionary>
                  </ContentPage.Resources>
                  <Grid>
                    <Label x:Name="Greeting" Grid.Row="1" Text="{Binding Name, StringFormat='Hi {0}'}" TextColor="{StaticResource Accent}" />
                    <Label x:Name="Currency" Text="{StaticResource Currency}" FontSize="Large" />
                  </Grid>
                </ContentPage>
                """);
            // The binding context is set after loading, and the binding then fills Greeting as "Hi
            // Ann" through its StringFormat.
            page.BindingContext = new { Name = "Ann" };

            var greeting = page.FindByName<Label>("Greeting");
            Assert.Equal("Hi Ann", greeting.Text);
            Assert.Equal(Colors.Red, greeting.TextColor);
            Assert.Equal(1, Grid.GetRow(greeting));
            // The implicit Label style gives Micro to the label that sets no FontSize.
            Assert.Equal(NamedSizes.Of(NamedSize.Micro), greeting.FontSize);
            Assert.Equal("£", page.FindByName<Label>("Currency").Text);
            // The explicit FontSize of Large on the second label takes precedence over the
            // implicit style.
            Assert.Equal(NamedSizes.Of(NamedSize.Large), page.FindByName<Label>("Currency").FontSize);
        }
    }
}
