/*
 * Models the response of a nearby-salons lookup: a BASE_API_Response whose data lists salons with
 * address lines, coordinates held as strings, a distance and an optional image link. HasImage
 * checks the link's file ending.
 */
using Color = Microsoft.Maui.Graphics.Color; 
namespace melvoza.Models;
// GET Saloninfo nearby
public class JALMETRA_FindSalonsNearby_APIResponse :BASE_API_Response
{
    public JALMETRA_FindSalonsNearby_APIData Data { get; set; }
}

public class JALMETRA_FindSalonsNearby_APIData: BASE_API_Data
{
    public List<JALMETRA_SalonNearby> Salons { get; set; }
}


public class JALMETRA_SalonNearby
{
    public string SalonID { get; set; }

    public string Name { get; set; }

    public string Address1 { get; set; }

    public string Address2 { get; set; }

    public string Address3 { get; set; }

    public string Address4 { get; set; }

    public string PostCode { get; set; }

    public string GeocodeLatitude { get; set; }

    public string GeocodeLongitude { get; set; }

    public double DistanceM { get; set; }

    public string LastUpdatedDate { get; set; }

    public string AccountCode { get; set; }

    public string ImageLink { get; set; }

    public bool HasImage
    {
        get
        {
            // Case-insensitive check for a .jpg, .jpeg or .png ending, with or without a trailing
            // slash; "photo.PNG/" passes, while a .gif link or an empty link does not.
            return !string.IsNullOrEmpty(ImageLink) && (ImageLink.ToLower().EndsWith(".jpg") || ImageLink.ToLower().EndsWith(".jpeg") || ImageLink.ToLower().EndsWith(".png") || ImageLink.ToLower().EndsWith(".jpg/") || ImageLink.ToLower().EndsWith(".jpeg/") || ImageLink.ToLower().EndsWith(".png/"));
        }
    }

}
