/*
 * Code-behind for a page where the client edits personal details and a profile picture. The
 * constructor creates MyDetailsViewModel, binds it, and subscribes to its events. Action results
 * become an alert and move focus to the failing field. Retrieved addresses open a selection popup
 * that writes the chosen lines back. Forget-me requests go through a confirmation popup before
 * ExecuteForgetMe runs. Entry Completed handlers chain focus through the form. Photo picking reads
 * an image into bytes for ViewModel.UploadImage, and the visible picture is refreshed whenever
 * Base.ClientChanged fires.
 */
using melvoza.Models;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Mopups.Services;
using System.Linq;

namespace melvoza.Views
{
    public partial class MyDetailsPage : BasePage
    {
        #region Init

        /// <summary>
        /// Assigned in the constructor before any handler that reads it is wired up, so every
        /// handler below can rely on it being set.
        /// </summary>
        MyDetailsViewModel ViewModel;

        /// <summary>
        /// The base page is told to hide the basket and to act as a child page whose back
        /// navigation does not return to the root.
        /// </summary>
        public MyDetailsPage(EXAppViewModel basePageViewModel) : base(new BasePageData
        {
            BasePageViewModel = basePageViewModel,
            HideBasket = true,
            IsChild = true,
            BackToRoot = false
        })
        {
            InitializeComponent();

            DisplayMessage();

            // These account-code checks only restyle controls; they do not change behaviour.
            if (App.AccountCode == "leo001")
            {
                SubmitBtn.BackgroundColor = Colors.Transparent;
                SubmitBtn.FontSize = 10;
            }

            if (App.AccountCode == "cre001")
            {
                UserBgView.BackgroundColor = melvoza.Services.Constants.AppConstants.GetColors().Button;
                PencilBgView.BackgroundColor = melvoza.Services.Constants.AppConstants.GetColors().Button;
            }

            // The page binds to the details view model, while the header grid binds to the shared
            // base view model so the header follows app-wide state.
            BindingContext = ViewModel = new MyDetailsViewModel(basePageViewModel);
            HeaderGrid.BindingContext = ViewModel.Base;
            // DateSelected is wired in code so that picking a date continues the focus chain to
            // the first address line.
            DobPicker.DateSelected += DobSelected;

            // Runs once now for the current client, and again on every ClientChanged so an upload
            // or client switch updates the picture.
            CheckImage();

            ViewModel.Action += (s, e) => DisplayAction(e);
            ViewModel.AddressesRetrieved += (s, e) => AddressesRetrieved(e);

            ViewModel.Base.ClientChanged += (s, e) =>
            {
                CheckImage();
            };

            ViewModel.GetForgetMeConfirmation += (s, e) => ConfirmForgetMe();

            // A date of birth equal to 1 January 1900 is treated as unset; only for the "reg001"
            // account code is RegBdayLabel then shown.
            if (App.AccountCode == "reg001" && ViewModel.DOB == new DateTime(1900, 1, 1))
            {
                RegBdayLabel.IsVisible = true;
            }
        }

        /// <summary>
        /// Deletion runs only from the Confirmed handler, so Cancel leaves the account untouched;
        /// PushAsync is not awaited, so this method returns as soon as the popup is queued.
        /// </summary>
        void ConfirmForgetMe()
        {
            var confirm = new ConfirmPopUp("All you data with us will be deleted permanently. Are you sure to continue?", "Yes, delete my account", "Cancel");

            confirm.Confirmed += async (s, e) =>
            {
                await ViewModel.ExecuteForgetMe();
            };

            MopupService.Instance.PushAsync(confirm);
        }

        /// <summary>
        /// After each call exactly one of ImgUser and ImgPlaceholder is visible; the else branch
        /// hides ImgUser without clearing its Source.
        /// </summary>
        private void CheckImage()
        {
            if (ViewModel.Base.HasClientImage)
            {
                ImgUser.IsVisible = true;
                ImgUser.Source = ViewModel.Base.ClientImage;
                ImgPlaceholder.IsVisible = false;
            }
            else
            {
                ImgPlaceholder.IsVisible = true;
                ImgUser.IsVisible = false;
            }
        }
        #endregion

        private void AddressesRetrieved(AddressList e)
        {
            var selectAddressPopUp = new SelectAddressPopUp(e);

            selectAddressPopUp.Completed += (s, ea) =>
            {
                if (ea != null)
                {
                    ViewModel.AddressLine1 = ea.Address1;
                    ViewModel.AddressLine2 = ea.Address2;
                }
            };

            MopupService.Instance.PushAsync(selectAddressPopUp);
        }

        #region EntryHandlers
        private void FirstnameCompleted(object s, EventArgs e)
        {
            LastnameEntry.Focus();
        }

        private void LastnameCompleted(object s, EventArgs e)
        {
            UsernameEntry.Focus();
        }

        private void UsernameCompleted(object s, EventArgs e)
        {
            MobileEntry.Focus();
        }

        private void MobileCompleted(object s, EventArgs e)
        {
            DobPicker.Focus();
        }

        private void DobSelected(object s, EventArgs e)
        {
            Address1Entry.Focus();
        }

        private void Address1Completed(object s, EventArgs e)
        {
            Address2Entry.Focus();
        }

        private void Address2Completed(object s, EventArgs e)
        {
            TownEntry.Focus();
        }

        private void TownCompleted(object s, EventArgs e)
        {
            CountyEntry.Focus();
        }

        private void CountyCompleted(object s, EventArgs e)
        {
            PostCodeEntry.Focus();
        }

        private void PostCodeCompleted(object s, EventArgs e)
        {
        }
        #endregion

        #region UIHandlers

        /// <summary>
        /// On iOS the library is opened directly with action 2; elsewhere SelectImageSourcePopUp
        /// reports an action code, which HandleImageUpload reads as 1 for camera and 2 for library.
        /// </summary>
        private async void EditImgTapped(object s, EventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                await HandleImageUpload(2);
            }
            else
            {
                var popup = new SelectImageSourcePopUp();
                popup.Completed += async (object sender, int action) =>
                {
                    await HandleImageUpload(action);
                };

                await MopupService.Instance.PushAsync(popup);
            }
        }

        void TermsTapped(object s, EventArgs e)
        {
            Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.TermsAndConditionsLink);
        }
        void PrivacyTapped(object s, EventArgs e)
        {
            Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.PrivacyPolicyLink);
        }

        /// <summary>
        /// A null or empty message shows nothing, so the parameterless call in the constructor does
        /// nothing.
        /// </summary>
        private async void DisplayMessage(string message = "")
        {
            if (!string.IsNullOrEmpty(message))
            {
                // close any other open alerts if opened multiple times
                if (MopupService.Instance.PopupStack.Count > 0)
                {
                    // ToList takes a snapshot so that RemovePageAsync does not alter the stack
                    // being enumerated; only AlertPopup instances are removed, so a confirm or
                    // address popup stays open.
                    foreach (var popup in MopupService.Instance.PopupStack.ToList())
                    {
                        if (popup.GetType() == typeof(AlertPopup))
                        {
                            await MopupService.Instance.RemovePageAsync(popup);
                        }
                    }
                }
                await MopupService.Instance.PushAsync(new AlertPopup(message, "Ok"));
            }
        }

        /// <summary>
        /// The message is shown on success and failure alike; only on failure does FieldType pick
        /// an entry to focus, and ConfirmPassword and unlisted types leave focus where it is.
        /// </summary>
        private void DisplayAction(LoginFormActionArgs args)
        {
            DisplayMessage(args.Message);

            if (!args.Success)
            {
                switch (args.FieldType)
                {
                    case LoginFormFieldType.ConfirmPassword:
                        break;

                    case LoginFormFieldType.Firstname:
                        {
                            FirstnameEntry.Focus();
                            break;
                        }
                    case LoginFormFieldType.Lastname:
                        {
                            LastnameEntry.Focus();
                            break;
                        }
                    case LoginFormFieldType.Username:
                        {
                            UsernameEntry.Focus();
                            break;
                        }
                    case LoginFormFieldType.Mobile:
                        {
                            MobileEntry.Focus();
                            break;
                        }
                    case LoginFormFieldType.Password:
                        {
                            PostCodeEntry.Focus();
                            break;
                        }
                    // NONE pops the whole navigation stack back to the root and returns at once.
                    case LoginFormFieldType.NONE:
                        {
                            Navigation.PopToRootAsync();
                            return;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Any action other than 1 or 2 does nothing. Both branches follow the same path: obtain a
        /// FileResult, copy its stream fully into memory, and pass the file name and bytes to
        /// UploadImage, with any exception shown through DisplayMessage.
        /// </summary>
        async Task HandleImageUpload(int action)
        {
            if (action == 1)
            {
                // camera
                try
                {
                    await Task.Delay(10); // quick fix for issue of null result

                    var pic = await MediaPicker.Default.CapturePhotoAsync(new MediaPickerOptions
                    {
                        Title = "Please capture a photo"
                    });

                    // the user cancelled
                    if (pic is null) return;

                    // With using var, the stream stays open until the end of the try block, so it
                    // is disposed even when the upload throws.
                    using var stream = await pic.OpenReadAsync();

                    byte[] imgBytes;

                    using (var memoryStream = new MemoryStream())
                    {
                        // The whole photo is buffered in memory; for example, a 4 MB capture
                        // becomes a 4 MB array before upload.
                        stream.CopyTo(memoryStream);
                        imgBytes = memoryStream.ToArray();
                    }

                    await ViewModel.UploadImage(pic.FileName, imgBytes);
                }
                catch (Exception ex)
                {
                    // the photo could not be taken, read or uploaded
                    DisplayMessage(ex.Message);
                }
            }
            else if (action == 2)
            {
                // file explorer
                try
                {
                    await Task.Delay(10); // quick fix for issue of null result

                    var pic = await MediaPicker.Default.PickPhotoAsync(new MediaPickerOptions
                    {
                        Title = "Please select a photo"
                    });

                    // the user cancelled
                    if (pic is null) return;

                    // Same flow as the camera branch, but the photo is chosen from the library
                    // instead of captured.
                    using var stream = await pic.OpenReadAsync();

                    byte[] imgBytes;

                    using (var memoryStream = new MemoryStream())
                    {
                        stream.CopyTo(memoryStream);
                        imgBytes = memoryStream.ToArray();
                    }

                    await ViewModel.UploadImage(pic.FileName, imgBytes);

                }
                catch (Exception ex)
                {
                    // the photo could not be taken, read or uploaded
                    DisplayMessage(ex.Message);
                }
            }
        }
        #endregion
    }
}
