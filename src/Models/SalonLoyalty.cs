/*
 * Loyalty data per salon. Each salon result lists its cards, each card counts collected stamps
 * against a total, and each reward states how many stamps it needs.
 */
using melvoza.Models;
using System.Collections.Generic;

namespace melvoza.Models
{
    public class SalonLoyalty : BoolPlusString
    {
        public List<LoyaltyCard> Cards { get; set; }

        public string SalonID { get; set; }
        public string SalonName { get; set; }
    }

    public class LoyaltyCard
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public List<LoyaltyCardReward> Rewards { get; set; }
        public string ValidUntil { get; set; }
        public int CollectedStamps { get; set; }
        public int TotalStamps { get; set; }
        public int ValidUntilDays { get; set; }
        /// <summary>
        /// IsExpired and ValidUntilDays are stored values set by whoever fills the model; they are
        /// not computed from ValidUntil, which is a string.
        /// </summary>
        public bool IsExpired { get; set; }
    }

    /// <summary>
    /// Slimmer card shape that carries only an ID and a stamp count.
    /// </summary>
    public class DaldavanLoyaltyCard
    {
        public string ID { get; set; }
        public int CollectedStamps { get; set; }
    }

    public class LoyaltyCardReward
    {
        public string Description { get; set; }
        public int StampRequired { get; set; }
    }
}
