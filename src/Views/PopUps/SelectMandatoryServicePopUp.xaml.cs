/*
 * Shows a popup that lists services as tappable rows with thin lines between them, and reports
 * which one the user taps. Without forced, the constructor builds the list at once, and a tap
 * raises Completed and then closes the popup. With forced, the caller must then call
 * GetMandatoryService. That call builds the list under a title naming the given service, pushes
 * the popup, and returns a task that completes with the tapped service's ID. Completed still fires
 * after that.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using Mopups.Pages;
using Mopups.Services;
using CommunityToolkit.Maui.Extensions;
using Newtonsoft.Json;

namespace melvoza.Views.PopUps;

public partial class SelectMandatoryServicePopUp : PopupPage
    {
    /// <summary>
    /// Raised with a null sender and the tapped service, just before the popup closes.
    /// </summary>
    public EventHandler<APIService> Completed;
    List<APIService> Services;

    /// <summary>
    /// Created only in forced mode; GetMandatoryService hands out its task, and the first tap sets
    /// it.
    /// </summary>
    TaskCompletionSource<string> ServiceIDSelected;
    public SelectMandatoryServicePopUp( List<APIService> services, bool forced = false )
        {
        InitializeComponent();
        this.Services = services;
        if( !forced )
            {
            DisplayContents();
            }
        else
            {
            this.ServiceIDSelected = new ();
            }
        // For this one account code, the title background uses the text-on-background color.
        if( App.AccountCode == "ots002" )
            {
            this.title.BackgroundColor = AppConstants.GetColors().TextOnBackground;
            }


        }

    public Task<string> GetMandatoryService( string serviceName )
        {
        this.MainGrid.Children.Clear();
        this.MainGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );
        this.title.Text = "Choose a mandatory service for" + Environment.NewLine + serviceName;
        foreach( APIService service in this.Services )
            {
            this.MainGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );


            PopupServiceView sv = new PopupServiceView
                {
                Margin = new Thickness( 10, 0 ),
                Name = service.Service ,
                Price = service.DefaultPrice,
                Duration = service.ServiceDescription
                };
            sv.Clicked += async ( object sender , EventArgs e ) =>
              {
                  // TrySetResult fails once the task already holds an ID, so later taps neither
                  // raise Completed again nor pop the popup a second time.
                  if( !this.ServiceIDSelected.TrySetResult( service.ServiceId ) )
                      return;
                  await ServiceSelected( service );
              };


            // The row index is the current child count, so each service view and separator lands
            // in the next row in the order it is added.
            this.MainGrid.Add( sv , 0 , this.MainGrid.Children.Count );

            if( service != this.Services.Last() )
                {
                // if its not the last element then add a line
                this.MainGrid.RowDefinitions.Add( new RowDefinition { Height = 1 } );
                this.MainGrid.Add( new BoxView
                    {
                    HeightRequest = 1 ,
                    Margin = new Thickness( 10 , 0 ) ,
                    HorizontalOptions = LayoutOptions.FillAndExpand ,
                    BackgroundColor = APPServices.AddAlpha( AppConstants.GetColors().TextOnBackground , 50 )
                    } , 0 , this.MainGrid.Children.Count );
                }
            }

        // The push is not awaited; the returned task completes when a service is tapped, not when
        // the popup appears.
        MopupService.Instance.PushAsync( this );
        return this.ServiceIDSelected.Task;
        }

    private void DisplayContents(string serviceName = null)
        {
        this.MainGrid.Children.Clear();
        this.title.Text = "Choose a mandatory service to complete your choice";

        foreach( APIService service in this.Services )
            {
            // Services that are null or have no ID get no row.
            if( service == null || string.IsNullOrEmpty( service.ServiceId ) )
                {
                continue;
                }
            this.MainGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );


            PopupServiceView sv = new PopupServiceView
                {
                Margin = new Thickness( 10, 0 ),
                Name = service.Service ,
                Price = service.Price == 0 ? "" : "From " + AppConstants.GetCurrency() + service.DefaultPrice ,
                Duration = service.ServiceDescription
                };
            sv.Clicked += async ( object sender , EventArgs e ) =>
              {
                  await ServiceSelected( service );
              };


            this.MainGrid.Add( sv , 0 , this.MainGrid.Children.Count );

            if( service != this.Services.Last() )
                {
                // if its not the last element then add a line
                this.MainGrid.RowDefinitions.Add( new RowDefinition { Height = 1 } );
                this.MainGrid.Add( new BoxView
                    {
                    HeightRequest = 1 ,
                    Margin = new Thickness( 10 , 0 ) ,
                    HorizontalOptions = LayoutOptions.FillAndExpand ,
                    BackgroundColor = APPServices.AddAlpha( AppConstants.GetColors().TextOnBackground , 50 )
                    } , 0 , this.MainGrid.Children.Count );
                }
            }
        }

    async Task ServiceSelected( APIService service )
        {
        this.Completed?.Invoke( null , service );
        // Completed runs before the pop, so handlers get the choice while the popup is still on
        // the stack.
        await MopupService.Instance.PopAsync();
        }
    }
