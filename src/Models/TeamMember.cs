/*
 * A team member offered for booking, with display-name and price logic in getters. NickName falls
 * back to FirstName, FullName adds the nickname in quotes only when it differs from the first
 * name, and PriceDouble parses FormattedPrice again on every read.
 */
namespace melvoza.Models
{
    public class TeamMember
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }

    	/// <summary>
    	/// Raw backing value for NickName; it is public, so reading or setting it directly bypasses
    	/// the FirstName fallback.
    	/// </summary>
    	public string _NickName { get; set; }
        public string NickName
        {
            get
            {
                if (string.IsNullOrEmpty(_NickName))
                    return FirstName;
                return _NickName;
            }
            set { _NickName = value; }
        }
        public string PublicNotes { get; set; }
        public string Imageurl { get; set; }
        public string Duration { get; set; }
        public string Price { get; set; }
        public string FormattedPrice { get; set; }
        public double PriceDouble { get { return GetPrice(); } }
        /// <summary>
        /// This "noimage" check is case-sensitive, unlike ServiceCategory.HasImage.
        /// </summary>
        public bool HasImage { get { return !string.IsNullOrEmpty(Imageurl) && !Imageurl.Contains("noimage"); } }
        public string TeamMemberID { get; set; }
        public double AppointmentBookOrder { get; set; }
        public bool IsFavourite { get; set; }
        public bool Disablenewclientbookingonline { get; set; }
        
        public int PchOrder { get; set; }
        public string FullName
        {
            get
            {
                return GetFullName();
            }
        }

        string GetFullName()
        {
            string nameString = FirstName;

            // An empty nickname falls back to FirstName and therefore always contains it, so it is
            // skipped; e.g. "Sam" with nickname "Jo" and last name "Lee" gives Sam "Jo" Lee, while
            // nickname "Sammy" is skipped. FirstName must be non-null here because ToLower is
            // called on it.
            if (!string.IsNullOrEmpty(NickName) && !NickName.ToLower().Contains(FirstName.ToLower()))
            {
                nameString += " \"" + NickName + "\"";
            }

            if (!string.IsNullOrEmpty(LastName))
            {
                nameString += " " + LastName;
            }

            return nameString;
        }

        public double GetPrice()
        {
            try
            {
                string priceString = FormattedPrice;

                // Drops one leading non-numeric character such as a currency symbol, so
                // "$1,250.50" becomes "1,250.50" and parses as 1250.5 with thousands separators
                // allowed. A null or empty FormattedPrice throws on the index, and the catch
                // returns 0.
                if (!".0123456789".Contains(priceString[0]))
                {
                    priceString = priceString.Substring(1);
                }

                if (double.TryParse(priceString, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out double amount))
                {
                    return amount;
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }
    }
}
