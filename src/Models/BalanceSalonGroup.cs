/*
 * Plain data shapes for salon token lookups, a user's salon visit history and salon or account to
 * user ID pairings; they hold values only and contain no logic.
 */
using System;
using System.Collections.Generic;

namespace melvoza.Models
{
    /// <summary>
    /// Adds a typed Data payload to the base response; Data is not initialised, so it stays null
    /// until it is set.
    /// </summary>
    public class JALMETRA_SalonTokenID_APIResponse : BASE_API_Response
    {
        public JALMETRA_SalonTokenID_APIData Data { get; set; }
    }

    public class JALMETRA_SalonTokenID_APIData
    {
        public string? TokenID { get; set; }

        public string? BA_AppName { get; set; }
    }
    public class JALMETRA_SalonTokenID : BoolPlusString
    {
        
        public bool HasApp { get; set; }

    }

    public class JALMETRA_SalonHistory
    {
        public List<JALMETRA_VisitedSalon>? VisitedSalons { get; set; }

        public bool HasHistory { get; set; }
    }

    public class JALMETRA_VisitedSalon
    {
        public string? AccountCode { get; set; } 
        public bool HasImage { get; set; }
        public string? ImageLink { get; set; }
        /// <summary>
        /// Each visited salon carries its own nested token result rather than a reference to a
        /// shared one.
        /// </summary>
        public JALMETRA_SalonTokenID? TokenIDObj { get; set; }
        public string? SalonID { get; set; }
        public string? Name { get; set; }
        public DateTime LastVisited { get; set; }
    }

    /// <summary>
    /// Records is not initialised, and HasRecords is set separately rather than derived from the
    /// list's count.
    /// </summary>
    public class JALMETRA_UserIDRecords
    {
        public List<JALMETRA_UserIDRecord> Records { get; set; }
        public bool HasRecords { get; set; }
    }

    public class JALMETRA_UserIDRecord
    {
        public string? SalonID { get; set; }
        public string? UserID { get; set; }
    }
    /// <summary>
    /// Same pairing as the record above, but keyed by account code instead of salon ID.
    /// </summary>
    public class JALMETRA_UserIDsRecord
    {
        public string? AccountCode { get; set; }
        public string? UserID { get; set; }
    }
}
