/*
 * Toggles a pair of thumb images between selected and unselected sources, keeping at most one
 * selected at a time. Only the first tap, on either thumb, is reported through ThumbSelected;
 * later taps change only the images.
 */
namespace melvoza.Controls;
using FFImageLoading.Maui;


	public partial class ThumbSelector : Grid
	{
	/// <summary>
	/// Raised with a null sender: true if the first tap was on up, false if on down. It is raised
	/// at most once per instance.
	/// </summary>
	public EventHandler<bool> ThumbSelected;
	bool UpSelected;
	bool DownSelected;
	bool ResultSent;

		public ThumbSelector()
        {
			InitializeComponent();
			UpSelected = false;
			DownSelected = false;
			ResultSent = false;
		}

		void ThumbTapped(object sender, EventArgs eventArgs)
        {
			var e = ((TappedEventArgs)eventArgs);

			// Parameter is the tap's command parameter; values other than "up" and "down" change
			// nothing.
			if ((string)e.Parameter == "up")
			{
				if (UpSelected)
				{
					UpImage.Source = "thmb_up_s";
					UpSelected = false;
				}
				else
				{
					UpImage.Source = "thmb_up_selected";
					UpSelected = true;

					// Selecting up clears down so both are never selected together.
					if (DownSelected)
                    {
						DownImage.Source = "thmb_dwn_s";
						DownSelected = false;
                    }
				}

				if (!ResultSent)
				{
					ThumbSelected?.Invoke(null,true);
					ResultSent = true;
				}
			}

			if ((string)e.Parameter == "down")
            {
                if (DownSelected)
                {
					DownImage.Source = "thmb_dwn_s";
					DownSelected = false;
                }
                else
                {
					DownImage.Source = "thmb_dwn_selected";
					DownSelected = true;

					if (UpSelected)
					{
						UpImage.Source = "thmb_up_s";
						UpSelected = false;
					}
				}

				if (!ResultSent)
				{
					ThumbSelected?.Invoke(null, false);
					ResultSent = true;
				}

			}
		}
}
