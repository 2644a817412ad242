/*
 * Holds the fixed list of countries offered for a mobile number, each with its name, its dialling
 * code and the address of its flag picture. All is one static list shared by the whole app.
 */
namespace melvoza.Models
{
    /// <summary>A country a mobile number can be registered in: its dialling code and flag.</summary>
    public class Country
    {
        public string CountryName { get; set; }
        /// <summary>
        /// Digits only, with no plus sign or leading zeros: 44 for the United Kingdom, 353 for
        /// Ireland, 1 for the United States.
        /// </summary>
        public string CountryCode { get; set; }
        public string FlagUrl { get; set; }

        // the first one is the default
        public static readonly List<Country> All = new List<Country>
        {
            new Country { CountryName = "United Kingdom", CountryCode = "44", FlagUrl = "https://flagcdn.com/gb.svg" },
            new Country { CountryName = "Ireland", CountryCode = "353", FlagUrl = "https://flagcdn.com/ie.svg" },
            new Country { CountryName = "France", CountryCode = "33", FlagUrl = "https://flagcdn.com/fr.svg" },
            new Country { CountryName = "Germany", CountryCode = "49", FlagUrl = "https://flagcdn.com/de.svg" },
            new Country { CountryName = "Spain", CountryCode = "34", FlagUrl = "https://flagcdn.com/es.svg" },
            new Country { CountryName = "Italy", CountryCode = "39", FlagUrl = "https://flagcdn.com/it.svg" },
            new Country { CountryName = "United States", CountryCode = "1", FlagUrl = "https://flagcdn.com/us.svg" },
            new Country { CountryName = "Australia", CountryCode = "61", FlagUrl = "https://flagcdn.com/au.svg" },
        };
    }
}
