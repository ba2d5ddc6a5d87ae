/*
 * Describes one campaign with its time window, values, thresholds, article list and member
 * restrictions. Whether it is enabled depends on both a stored flag and ValueX.
 */
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Campaigns
{
    public class CampaignEntry : FenviFen.campaign.Campaign
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ReceiptText { get; set; }
        public FenviFen.campaign.CampaignType Type { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public decimal ValueX { get; set; }
        public decimal ValueY { get; set; }
        public decimal Value { get; set; }
        public bool ValueGlobal { get; set; }
        public int Priority { get; set; }
        public decimal ThresholdTotal { get; set; }
        public bool ThresholdTotalIncludeThis { get; set; }
        public bool Combineable { get; set; }
        public List<CampaignArticleEntry> Articles { get; set; }
        public bool MemberOnly { get; set; }
        public string MemberGroupName { get; set; }

        /// <summary>
        /// Raw flag as last set; Enabled may still report false while this is true.
        /// </summary>
        private bool _enabled;
        public bool Enabled
        {
            get
            {
                // For these three types a ValueX of zero disables the campaign whatever the flag
                // says. For example, Campaign2 with ValueX 0 and the flag set reads false, then
                // reads true once ValueX becomes 4.
                if (this.Type == FenviFen.campaign.CampaignType.Campaign1 ||
                    this.Type == FenviFen.campaign.CampaignType.Campaign2 ||
                    this.Type == FenviFen.campaign.CampaignType.Campaign3)
                {
                    if (this.ValueX == 0) return false;
                }
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
        public List<string> Members { get; set; }

        /// <summary>
        /// Starts both lists empty so callers can add articles and members without a null check.
        /// </summary>
        public CampaignEntry()
        {
            this.Articles = new List<CampaignArticleEntry>();
            this.Members = new List<string>();
        }
    }
}
