/*
 * Static helpers used across the app, most of them keyed on App.AccountCode. The account code
 * picks the API token, chooses which of three hub hosts the booking, checkout and image-upload
 * URLs use, and decides whether the account counts as live. Every URL builder passes its result
 * through OnThisMachine, so one environment variable can redirect all of them at once, and the
 * checkout and upload URLs embed the token from GetTokenID. The other members stand alone: colour
 * alpha blending, string casing and styling, calendar permission prompts, parsing closed dates,
 * phone and email checks, and keeping one WebViewStateData in secure storage as JSON.
 */
namespace melvoza.Services;

public static class APPServices
{
	#region Private membr variables
    /// <summary>
    /// Secure storage key for the single WebViewStateData record. Save, read and delete all use it,
    /// so changing it leaves any earlier saved value unread.
    /// </summary>
    private static readonly string WebViewStateDataStorageKey = "wbvwsttdtstrgky";
    /// <summary>
    /// Custom DateTime format that yields twelve digits: a two-digit year, then month, day, 24-hour
    /// hour, minutes and seconds.
    /// </summary>
    public static readonly string WebViewStateDataTimeFormat = "yyMMddHHmmss";
	#endregion



	#region Token ID methods
	/// <summary>
	/// Chooses the API token for the current account. An empty account code gives an empty string.
	/// Non-live accounts get the demo token. In the regular app, a fixed switch on the account code
	/// picks the token. In the JALMETRA build, the token is read from local storage instead.
	/// </summary>
	public static string GetTokenID()
	{
		if(!string.IsNullOrEmpty(App.AccountCode))
		{
			// Non-live accounts (dem001 and grt001, see IsLive) all share the demo token,
			// whichever app build is running.
			if(!IsLive())
				return "<API_TOKEN_DEMO>"; // DEMO01

			if(!App.IsJALMETRAApp)
			{
                // The lookup ignores case because of ToLower, so "GAM001" and "gam001" both match.
                // A code that is not listed falls out of the switch and ends at the empty-string
                // return below.
                switch (App.AccountCode.ToLower())
				{
					case "siq001": return "<API_TOKEN_SIQ001>"; // SIQ001
					case "gam001": return "<API_TOKEN_GAM001>"; // GAM001
					case "gam002": return "<API_TOKEN_GAM002>"; // GAM002
                    case "gol001": return "<API_TOKEN_GOL001>"; // GOL001
                    case "kia001": return "<API_TOKEN_KIA001>"; // KIA001
                    case "fgs001": return "<API_TOKEN_FGS001>"; // FGS001
                    case "reg001": return "<API_TOKEN_REG001>"; // REG001
                    case "cll001": return "<API_TOKEN_CLL001>"; // CLL001
                    case "bec002": return "<API_TOKEN_BEC002>"; // BEC002
                    case "sak003": return "<API_TOKEN_SAK003>"; // SAK003
                    case "hob002": return "<API_TOKEN_HOB002>"; // HOB002
                    case "hob003": return "<API_TOKEN_HOB003>"; // HOB003
                    case "hob004": return "<API_TOKEN_HOB004>"; // HOB004
                    case "hai074": return "<API_TOKEN_HAI074>"; // HAI074
                    case "jac111": return "<API_TOKEN_JAC111>"; // JAC111
                    case "sck001": return "<API_TOKEN_SCK001>"; // SCK001
                    case "wst001": return "<API_TOKEN_WST001>"; // WST001
                    case "ara001": return "<API_TOKEN_ARA001>"; // ARA001
                    case "leo001": return "<API_TOKEN_LEO001>"; // LEO001
                    case "bla003": return "<API_TOKEN_BLA003>"; // BLA003
                    case "kkh001": return "<API_TOKEN_KKH001>"; // KKH001
                    case "khh001": return "<API_TOKEN_KHH001>"; // KHH001
                    case "smh003": return "<API_TOKEN_SMH003>"; // SMH003
                    case "spo002": return "<API_TOKEN_SPO002>"; // SPO002
                    case "koo001": return "<API_TOKEN_KOO001>"; // KOO001
                    case "jah001": return "<API_TOKEN_JAH001>"; // JAH001
                    case "msa001": return "<API_TOKEN_MSA001>"; // MSA001
                    case "uff001": return "<API_TOKEN_UFF001>"; // UFF001
                    case "hgl001": return "<API_TOKEN_HGL001>"; // HGL001
                    case "dol001": return "<API_TOKEN_DOL001>"; // DOL001
                    case "cbr002": return "<API_TOKEN_CBR002>"; // CBR002
                    case "thb002": return "<API_TOKEN_THB002>"; // THB002
                    case "tbr001": return "<API_TOKEN_TBR001>"; // TBR001
                    case "thg001": return "<API_TOKEN_THG001>"; // THG001
                    case "tva001": return "<API_TOKEN_TVA001>"; // TVA001
                    case "ico001": return "<API_TOKEN_ICO001>"; // ICO001
                    case "mdh002": return "<API_TOKEN_MDH002>"; // MDH002
                    case "gri001": return "<API_TOKEN_GRI001>"; // GRI001
                    case "phs002": return "<API_TOKEN_PHS002>"; // PHS002
                    case "sbk001": return "<API_TOKEN_SBK001>"; // SBK001
                    case "clo001": return "<API_TOKEN_CLO001>"; // CLO001
                    case "hvb001": return "<API_TOKEN_HVB001>"; // HVB001
                    case "gmb001": return "<API_TOKEN_GMB001>"; // GMB001
                    case "zap001": return "<API_TOKEN_ZAP001>"; // ZAP001
                    case "bam001": return "<API_TOKEN_BAM001>"; // BAM001
                    case "bar001": return "<API_TOKEN_BAR001>"; // BAR001
                    case "fgs002": return "<API_TOKEN_FGS002>"; // FGS002
                    case "nex001": return "<API_TOKEN_NEX001>"; // NEX001
                    case "asa001": return "<API_TOKEN_ASA001>"; // ASA001
                    case "hai003": return "<API_TOKEN_HAI003>"; // HAI003
                    case "sar001": return "<API_TOKEN_SAR001>"; // SAR001
                    case "spa001": return "<API_TOKEN_SPA001>"; // SPA001
                    case "bro001": return "<API_TOKEN_BRO001>"; // BRO001
                    case "dhs001": return "<API_TOKEN_DHS001>"; // DHS001
                    case "fun001": return "<API_TOKEN_FUN001>"; // FUN001
                    case "zig001": return "<API_TOKEN_ZIG001>"; // ZIG001
                    case "dac001": return "<API_TOKEN_DAC001>"; // DAC001
                    case "cre001": return "<API_TOKEN_CRE001>"; // CRE001
                    case "tay002": return "<API_TOKEN_TAY002>"; // TAY002
                    case "buz001": return "<API_TOKEN_BUZ001>"; // BUZ001
                    case "sjo001": return "<API_TOKEN_SJO001>"; // SJO001
                    case "bce001": return "<API_TOKEN_BCE001>"; // BCE001
                    case "gol003": return "<API_TOKEN_GOL003>"; // GOL003
                    case "dud001": return "<API_TOKEN_DUD001>"; // DUD001
                    case "con001": return "<API_TOKEN_CON001>"; // CON001
                    case "bnd001": return "<API_TOKEN_BND001>"; // BND001
                    case "mbb001": return "<API_TOKEN_MBB001>"; // MBB001
                    case "ani001": return "<API_TOKEN_ANI001>"; // ANI001
                    case "geo001": return "<API_TOKEN_GEO001>"; // GEO001
                    case "arc002": return "<API_TOKEN_ARC002>"; // ARC002
                    case "ble001": return "<API_TOKEN_BLE001>"; // BLE001
                    case "gie001": return "<API_TOKEN_GIE001>"; // GIE001
                    case "tom002": return "<API_TOKEN_TOM002>"; // TOM002
                    case "rua001": return "<API_TOKEN_RUA001>"; // RUA001
                    case "coc001": return "<API_TOKEN_COC001>"; // COC001
                    case "hrt001": return "<API_TOKEN_HRT001>"; // HRT001
                    case "slp001": return "<API_TOKEN_SLP001>"; // SLP001
                    case "woo001": return "<API_TOKEN_WOO001>"; // WOO001
                    case "fam001": return "<API_TOKEN_FAM001>"; // FAM001
                    case "jbr002": return "<API_TOKEN_JBR002>"; // JBR002
                    case "ths003": return "<API_TOKEN_THS003>"; // THS003
                    case "dic001": return "<API_TOKEN_DIC001>"; // DIC001
                    case "elb001": return "<API_TOKEN_ELB001>"; // ELB001
                    case "uqe001": return "<API_TOKEN_UQE001>"; // UQE001
                    case "jus001": return "<API_TOKEN_JUS001>"; // JUS001
                    case "bhh001": return "<API_TOKEN_BHH001>"; // BHH001
                    case "nva001": return "<API_TOKEN_NVA001>"; // NVA001
                    case "esx001": return "<API_TOKEN_ESX001>"; // ESX001
                    case "rdz001": return "<API_TOKEN_RDZ001>"; // RDZ001
                    case "kli001": return "<API_TOKEN_KLI001>"; // KLI001
                    case "leh001": return "<API_TOKEN_LEH001>"; // LEH001
                    case "wkb001": return "<API_TOKEN_WKB001>"; // WKB001
                    case "vgl001": return "<API_TOKEN_VGL001>"; // VGL001
                    case "ggh001": return "<API_TOKEN_GGH001>"; // GGH001
                    case "hmb001": return "<API_TOKEN_HMB001>"; // HMB001
                    case "cam002": return "<API_TOKEN_CAM002>"; // CAM002
                    case "noc001": return "<API_TOKEN_NOC001>"; // NOC001
                    case "hab002": return "<API_TOKEN_HAB002>"; // HAB002
                    case "ajh001": return "<API_TOKEN_AJH001>"; // AJH001
                    case "bru001": return "<API_TOKEN_BRU001>"; // BRU001
                    case "agh001": return "<API_TOKEN_AGH001>"; // AGH001
                    case "hcb001": return "<API_TOKEN_HCB001>"; // HCB001
                    case "hus002": return "<API_TOKEN_HUS002>"; // HUS002
                    case "bes001": return "<API_TOKEN_BES001>"; // BES001
                    case "sbr002": return "<API_TOKEN_SBR002>"; // SBR002
                    case "ihb001": return "<API_TOKEN_IHB001>"; // IHB001
                    case "paz001": return "<API_TOKEN_PAZ001>"; // PAZ001
                    case "dku001": return "<API_TOKEN_DKU001>"; // DKU001
                    case "thh001": return "<API_TOKEN_THH001>"; // THH001
                    case "dhs002": return "<API_TOKEN_DHS002>"; // DHS002
                    case "mod003": return "<API_TOKEN_MOD003>"; // MOD003
                    case "hlg001": return "<API_TOKEN_HLG001>"; // HLG001
                    case "zen004": return "<API_TOKEN_ZEN004>"; // ZEN004
                    case "fow001": return "<API_TOKEN_FOW001>"; // FOW001
                    case "kao001": return "<API_TOKEN_KAO001>"; // KAO001
                    case "chd003": return "<API_TOKEN_CHD003>"; // CHD003
                    case "shb001": return "<API_TOKEN_SHB001>"; // SHB001
                    case "gry001": return "<API_TOKEN_GRY001>"; // GRY001
                    case "ftf001": return "<API_TOKEN_FTF001>"; // FTF001
                    case "eob001": return "<API_TOKEN_EOB001>"; // EOB001
                    case "grm001": return "<API_TOKEN_GRM001>"; // GRM001
                    case "tsy001": return "<API_TOKEN_TSY001>"; // TSY001
                    case "his001": return "<API_TOKEN_HIS001>"; // HIS001
                    case "ygh001": return "<API_TOKEN_YGH001>"; // YGH001
                    case "sal008": return "<API_TOKEN_SAL008>"; // SAL008
                    case "ech002": return "<API_TOKEN_ECH002>"; // ECH002
                    case "bec001": return "<API_TOKEN_BEC001>"; // BEC001
                    case "tbe002": return "<API_TOKEN_TBE002>"; // TBE002
                    case "rhb003": return "<API_TOKEN_RHB003>"; // RHB003
                    case "olo001": return "<API_TOKEN_OLO001>"; // OLO001
                    case "udh001": return "<API_TOKEN_UDH001>"; // UDH001
                    case "lps002": return "<API_TOKEN_LPS002>"; // LPS002
                    case "tri003": return "<API_TOKEN_TRI003>"; // TRI003
                    case "bdb001": return "<API_TOKEN_BDB001>"; // BDB001
                    case "dgh002": return "<API_TOKEN_DGH002>"; // DGH002
                    case "mci001": return "<API_TOKEN_MCI001>"; // MCI001
                    case "mlh002": return "<API_TOKEN_MLH002>"; // MLH002
                    case "pch001": return "<API_TOKEN_PCH001>"; // PCH001
                    case "psw001": return "<API_TOKEN_PSW001>"; // PSW001
                    case "spi005": return "<API_TOKEN_SPI005>"; // SPI005
                    case "fdh001": return "<API_TOKEN_FDH001>"; // FDH001
                    case "bts002": return "<API_TOKEN_BTS002>"; // BTS002
                    case "iwb001": return "<API_TOKEN_IWB001>"; // IWB001
                    case "jac002": return "<API_TOKEN_JAC002>"; // JAC002
                    case "luk002": return "<API_TOKEN_LUK002>"; // LUK002
                    case "gtb002": return "<API_TOKEN_GTB002>"; // GTB002
                    case "ski003": return "<API_TOKEN_SKI003>"; // SKI003
                    case "arq001": return "<API_TOKEN_ARQ001>"; // ARQ001
                    case "dav002": return "<API_TOKEN_DAV002>"; // DAV002
                    case "fox002": return "<API_TOKEN_FOX002>"; // FOX002
                    case "tmb001": return "<API_TOKEN_TMB001>"; // TMB001
                    case "blc001": return "<API_TOKEN_BLC001>"; // BLC001
                    case "prt001": return "<API_TOKEN_PRT001>"; // PRT001
                    case "mad003": return "<API_TOKEN_MAD003>"; // MAD003
                    case "san003": return "<API_TOKEN_SAN003>"; // SAN003
                    case "wsp001": return "<API_TOKEN_WSP001>"; // WSP001
                    case "lim001": return "<API_TOKEN_LIM001>"; // LIM001
                    case "beu002": return "<API_TOKEN_BEU002>"; // BEU002
                    case "phb002": return "<API_TOKEN_PHB002>"; // PHB002
                    case "hgl002": return "<API_TOKEN_HGL002>"; // HGL002
                    case "pps001": return "<API_TOKEN_PPS001>"; // PPS001
                    case "ots002": return "<API_TOKEN_OTS002>"; // OTS002
                    case "kar003": return "<API_TOKEN_KAR003>"; // KAR003
                    case "alc002": return "<API_TOKEN_ALC002>"; // ALC002
                    case "cho001": return "<API_TOKEN_CHO001>"; // CHO001
                    case "jbh001": return "<API_TOKEN_JBH001>"; // JBH001
                    case "oct002": return "<API_TOKEN_OCT002>"; // OCT002
                    case "yot001": return "<API_TOKEN_YOT001>"; // YOT001
                    case "spr002": return "<API_TOKEN_SPR002>"; // SPR002
                }
            }
			else // IS JALMETRA APP
            {
				// Blocks on the storage task's Result. The stored value is used only when the read
				// succeeded and its Message is not the literal "empty". Any other outcome falls
				// through to string.Empty.
				var res = LocalStorageService.JALMETRA_SalonTokenID_Storage.Get().Result;
				if(res.Success && res.Message != "empty")
					return res.Message;
			}
		}

		// Reached when AccountCode is null or empty, when the code is not in the switch, or when
		// no usable JALMETRA token was read. URL builders that call this then embed an empty
		// token.
		return string.Empty;
	}
    #endregion



    #region Color methods
    /// <summary>
    /// Replaces the colour's alpha with the banded value from GetAlphaHex. ToArgbHex(false) gives
    /// "#RRGGBB", the '#' is stripped, and "#" + alpha + RGB is parsed back into a colour. Example:
    /// pure red at 50 becomes "#80FF0000". Any exception while formatting or parsing returns the
    /// input colour unchanged.
    /// </summary>
    public static Color AddAlpha(Color color, int percentage)
	{
		try
		{
			string code = color.ToArgbHex(false).Remove(0, 1);
			return Color.FromArgb("#" + GetAlphaHex(percentage) + code);
		}
		catch
		{
			return color;
		}
	}

	/// <summary>
	/// Maps a percentage to a two-digit hex alpha in bands of five. Each band [n, n+5) returns the
	/// byte for n percent of 255. For example, 72 falls in the 70–74 band and returns B3 (0.70 ×
	/// 255 ≈ 179). Exactly 100 gives FF, 1–4 give 05 and 0 gives 00. Values above 100 or below 0
	/// match no branch and return an empty string.
	/// </summary>
	public static string GetAlphaHex(int percentage)
	{
		if(percentage == 100) return "FF";
        if(percentage < 100 && percentage >= 95) return "F2";
        if(percentage < 95 && percentage >= 90) return "E6";
        if(percentage < 90 && percentage >= 85) return "D9";
        if(percentage < 85 && percentage >= 80) return "CC";
        if(percentage < 80 && percentage >= 75) return "BF";
        if(percentage < 75 && percentage >= 70) return "B3";
        if(percentage < 70 && percentage >= 65) return "A6";
        if(percentage < 65 && percentage >= 60) return "99";
        if(percentage < 60 && percentage >= 55) return "8C";
        if(percentage < 55 && percentage >= 50) return "80";
        if(percentage < 50 && percentage >= 45) return "73";
        if(percentage < 45 && percentage >= 40) return "66";
        if(percentage < 40 && percentage >= 35) return "59";
        if(percentage < 35 && percentage >= 30) return "4D";
        if(percentage < 30 && percentage >= 25) return "40";
        if(percentage < 25 && percentage >= 20) return "33";
        if(percentage < 20 && percentage >= 15) return "26";
        if(percentage < 15 && percentage >= 10) return "1A";
        if(percentage < 10 && percentage >= 5) return "0D";
        if(percentage < 5 && percentage > 0) return "05";
        if(percentage == 0) return "00";
        return "";
	}
	#endregion
	#region Live / Test methods
    /// <summary>
    /// Only the account codes dem001 and grt001 count as non-live. The comparison lowercases
    /// AccountCode, so it throws if AccountCode is null; GetTokenID avoids this by checking for
    /// null or empty first.
    /// </summary>
    public static bool IsLive()
	{
        return !(App.AccountCode.ToLower() == "dem001") && !(App.AccountCode.ToLower() == "grt001");
    }
    #endregion
    #region URL methods
    /// <summary>
    /// dem001 and grt001 each get their own hub host, and every other account gets the production
    /// host, matching IsLive. The chosen URL always goes through OnThisMachine.
    /// </summary>
    public static string GetURL()
    {
		if(App.AccountCode.ToLower() == "dem001")
            return OnThisMachine("https://demohub.bookinghub.example/BookingApp/");
        if(App.AccountCode.ToLower() == "grt001")
            return OnThisMachine("https://testhub.bookinghub.example/BookingApp/");

        return OnThisMachine("https://hub.bookinghub.example/BookingApp/");
    }

    /// <summary>
    /// Uses the same host choice as GetURL. The token from GetTokenID is concatenated as is into
    /// the te query value. The URL ends with an empty data= parameter, so the caller appends its
    /// payload straight after it.
    /// </summary>
    public static string GetCheckoutDomainURL()
	{
		if(App.AccountCode.ToLower() == "dem001")
            return OnThisMachine("https://demohub.bookinghub.example/Checkout/ExternalPayment?te=" + GetTokenID() + "&data=");
        if(App.AccountCode.ToLower() == "grt001")
            return OnThisMachine("https://testhub.bookinghub.example/Checkout/ExternalPayment?te=" + GetTokenID() + "&data=");

        return OnThisMachine("https://hub.bookinghub.example/Checkout/ExternalPayment?te=" + GetTokenID() + "&data=");
	}

	public static string GetImageUploadURL(string clientID)
	{
		// Built before the host is chosen, so all three hosts share the same upload path, token
		// and client ID. The nested path after URL= carries its own ClientID query, written
		// directly into the outer query string.
		string subPath = $"UploadHUBImage?APITokenID={GetTokenID()}&URL=/Client/ClientImageUpload?ClientID={clientID}";

		if(App.AccountCode.ToLower() == "dem001")
            return OnThisMachine("https://demohub.bookinghub.example/hubapp/" + subPath);
        if(App.AccountCode.ToLower() == "grt001")
            return OnThisMachine("https://testhub.bookinghub.example/hubapp/" + subPath);

        return OnThisMachine("https://hub.bookinghub.example/hubapp/" + subPath);
	}

	// BOOKINGHUB_URL (e.g. http://127.0.0.1:5080/) points the app at a hub on this machine.
	private static string OnThisMachine(string url)
	{
		// When BOOKINGHUB_URL is unset or empty, the URL is returned unchanged. Otherwise the
		// regex replaces only the leading https scheme plus a lowercase-letter subdomain of the
		// hub domain and its slash. The replacement is the variable's value with trailing slashes
		// trimmed and one slash added, so path and query survive. URLs on any other host are left
		// as they are.
		var local = Environment.GetEnvironmentVariable("BOOKINGHUB_URL");
		return string.IsNullOrEmpty(local) ? url : System.Text.RegularExpressions.Regex.Replace(url, @"^https://[a-z]+\.bookinghub\.example/", local.TrimEnd('/') + "/");
	}
    #endregion



    #region String manipulation methods
    /// <summary>
    /// Lowercases the whole string and uppercases only its first character, so "hELLO wORLD"
    /// becomes "Hello world". An empty string is returned as is, while null throws on the Length
    /// check.
    /// </summary>
    public static string StringToSentenceCase(string original)
	{ 
		if(original.Length < 1) return original;
		string lower = original.ToLower();
		return lower[0].ToString().ToUpper() + lower.Substring(1);
	}

	// each comma-separated part of value after its style spec (the ",,,"-separated styles in order, the last one repeating)
	public static string StyleCommaString(string value, string styleSpec)
	{
		string[] styles = styleSpec.Split(",,,");
		string[] parts = (value ?? "").Split(',');
		// Example: value "a, b,c" with spec "X,,,Y" splits into "a", " b" and "c". Each part is
		// trimmed and prefixed, giving "Xa,,,Yb,,,Yc". A null value counts as empty and yields the
		// first style alone. The output is joined with ",,," rather than a single comma.
		return string.Join(",,,", parts.Select((part, i) => styles[Math.Min(i, styles.Length - 1)] + part.Trim()));
	}
	#endregion



	#region Calendar methods
	public static async Task<PermissionStatus> CheckAndRequestReadCalendarPermission()
	{
		// Asks the user only when the current status is not Granted. The returned status is the
		// request's answer, which can still be non-granted, so callers must check it.
		PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.CalendarRead>();

		if (status != PermissionStatus.Granted)
			status = await Permissions.RequestAsync<Permissions.CalendarRead>();

		return status;
	}

	public static async Task<PermissionStatus> CheckAndRequestWriteCalendarPermission()
	{
		// Follows the same check-then-request order as the read variant, here for write access.
		PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.CalendarWrite>();

		if (status != PermissionStatus.Granted)
			status = await Permissions.RequestAsync<Permissions.CalendarWrite>();

		return status;
	}

	/// <summary>
	/// Parses each entry as a fixed ten-character date: month from positions 0–1, day from 3–4 and
	/// year from position 6 on. The characters at positions 2 and 5 are never checked, so any
	/// separator works. Entries of another length, with non-numeric parts, or naming no real date
	/// (month 13, or day 31 in a 30-day month) throw and are skipped by the inner catch without any
	/// report.
	/// </summary>
	public static List<DateTime> GetClosedDates(List<string> closedDates, int lengthInMonths = 0)
	{
		try
		{
			List<DateTime> dates = new List<DateTime>();

			foreach (var dateText in closedDates)
			{
				try
				{
					if (dateText.Length == 10)
					{
						bool success1 = int.TryParse(dateText.Substring(0, 2), out int month);
						bool success2 = int.TryParse(dateText.Substring(3, 2), out int day);
						bool success3 = int.TryParse(dateText.Substring(6), out int year);

						if (success1 && success2 && success3)
						{
							DateTime date = new DateTime(year, month, day);

							// With lengthInMonths zero or negative, every parsed date is kept. A
							// positive value keeps only dates up to that many months after today,
							// and past dates always pass this check.
							if (lengthInMonths <= 0)
								dates.Add(date);
							else
							{
								if (date <= DateTime.Today.AddMonths(lengthInMonths))
									dates.Add(date);
							}
						}
						else
						{
							throw new Exception();
						}
					}
					else
					{
						throw new Exception();
					}
				}
				catch { }
			}

			return dates;
		}
		catch
		{
			// Reached for example when closedDates is null, so the caller always gets a list back.
			return new List<DateTime>();
		}
	}
    #endregion



    #region Mobile methods
    /// <summary>
    /// Accepts strings of seven or more characters made only of digits and '+'. The plus may appear
    /// anywhere and any number of times. Spaces, dashes or brackets make the number invalid.
    /// </summary>
    public static bool IsMobileValid(string mobile)
	{
		if(!string.IsNullOrEmpty(mobile) && mobile.Length > 6)
		{
			char[] chars = mobile.ToCharArray();
			bool isValid = true;

			// The loop keeps scanning after a bad character; the flag only ever changes from true
			// to false.
			foreach(char ch in chars)
				if(!"0123456789+".Contains(ch))
					isValid = false;

			return isValid;
		}
		else return false;
	}
	#endregion



	#region Web View methods
	/// <summary>
	/// Serializes with Newtonsoft and starts the secure-storage write without awaiting it, so the
	/// method returns before the write has finished.
	/// </summary>
	public static void SaveWebViewStateData(WebViewStateData data)
	{
		SecureStorage.SetAsync(WebViewStateDataStorageKey, WebViewStateData2Json(data));
	}

	/// <summary>
	/// Blocks on the secure-storage read. Any failure while reading or parsing gives a
	/// WebViewStateData whose URL and DateTimeString are empty strings rather than null.
	/// </summary>
	public static WebViewStateData GetWebViewStateData()
	{
		try { return Json2WebViewStateData(SecureStorage.GetAsync(WebViewStateDataStorageKey).Result); }
		catch { return new WebViewStateData() { DateTimeString = "", URL = "" }; }
	}

	/// <summary>
	/// Clears the record by overwriting the key with an empty string rather than removing the key.
	/// </summary>
	public static void DeleteWebViewStateData()
	{
		SecureStorage.SetAsync(WebViewStateDataStorageKey, "");
	}

	private static string WebViewStateData2Json(WebViewStateData data)
	{
		return Newtonsoft.Json.JsonConvert.SerializeObject(data);
	}

	private static WebViewStateData Json2WebViewStateData(string json)
	{
		// Parse failures fall back to the same empty-string object that GetWebViewStateData
		// returns.
		try { return Newtonsoft.Json.JsonConvert.DeserializeObject<WebViewStateData>(json); }
		catch { return new WebViewStateData() { DateTimeString = "", URL = "" }; }
	}
	#endregion



	/// <summary>
	/// Checks shape only: exactly one '@', non-empty text on both sides, and a domain whose
	/// dot-separated parts are all non-empty. So "a@b" passes, while "a@b..c", "a@.com" and "a@b."
	/// fail. Characters such as spaces are never checked.
	/// </summary>
	public static bool IsValidEmail(string email)
	{
		if (string.IsNullOrWhiteSpace(email)) return false;

		try
		{
			string[] splittedAt = email.Split('@');
			if(splittedAt.Count() != 2) throw new Exception();
			if (string.IsNullOrEmpty(splittedAt[0]) || string.IsNullOrEmpty(splittedAt[1])) throw new Exception();

			string[] splittedDot = splittedAt[1].Split('.');
			foreach(var part in splittedDot)
				if (string.IsNullOrEmpty(part)) throw new Exception();

			return true;
		}
		catch
		{
			return false;
		}
	}
}
