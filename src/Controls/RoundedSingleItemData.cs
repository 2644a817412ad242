/*
 * Wraps either a salon gift card or a course into one flat item with display strings, an image
 * source and a type tag. The constructor fills the display properties from whichever source is
 * given. The Type tag tells consumers whether GiftCard or Course is set.
 */
using melvoza.Models;
using melvoza.Services.Constants;
using Stripe;
using System;

namespace melvoza.Controls;

public class RoundedSingleItemData
{
    public string Value { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ImageSrc { get; set; }

    public RoundedSingleItemDataType Type { get; set; }

    public bool GCHasDifferentValues { get; set; }

    public API_SalonGiftCard GiftCard { get; set; }
    public APICourse Course { get; set; }

    public RoundedSingleItemData(API_SalonGiftCard giftCard = null, APICourse course = null)
    {
        // A gift card takes precedence, so if both arguments are passed the course is ignored.
        if (giftCard != null)
        {
            GiftCard = giftCard;
            Type = RoundedSingleItemDataType.GIFTCARD;

            // When the selling amount differs from the face amount, both formatted amounts go into
            // Value and the flag is raised; otherwise only the actual value is shown.
            if(GiftCard.ActualValue != GiftCard.FaceValue)
            {
                Value = "Worth: " + GiftCard.FormattedFaceValue + " for: " + GiftCard.FormattedActualValue;
                GCHasDifferentValues = true;
            }
            else
            {
                GCHasDifferentValues = false;
                Value = GiftCard.FormattedActualValue;
            }

            Name = giftCard.Name;
            Description = giftCard.Description;

            // An uploaded image name becomes a remote path under the upper-cased account code;
            // without one, a bundled image name is picked per account code.
            if (!string.IsNullOrEmpty(giftCard.DMImage))
            {
                this.ImageSrc = "https://images.example/useruploads/giftcard/" + App.AccountCode.ToUpper() + "/" + giftCard.DMImage;
            }
            else
            {
                if (App.AccountCode == "oct002" || App.AccountCode == "khh001" || App.AccountCode == "zig001")
                {
                    this.ImageSrc = "giftcard_sq";
                }
                else if (App.AccountCode == "sak003")
                {
                    this.ImageSrc = "giftcard" + giftCard.SakImgCounter;
                }
                else
                {
                    this.ImageSrc = "giftcard";
                }
            }
        }
        else if(course != null)
        {
            Course = course;
            Type = RoundedSingleItemDataType.COURSE;

            // Name here carries the formatted price and Value the short description.
            Name = course.FormattedPrice;
            Value = course.Description;
            ImageSrc = App.AccountCode == "mlh002" ? "course_item" : "courses";
            if (App.AccountCode == "sak003")
                ImageSrc = course.SyvirexCourseImage;

            Description = course.DetailedDescription;
        }
        else
        {
            // With neither argument only Type is set; the strings stay null and
            // GCHasDifferentValues stays false.
            Type = RoundedSingleItemDataType.ERROR;
        }        
    }
}
