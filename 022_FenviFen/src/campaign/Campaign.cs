/*
 * Read-only contract for a price campaign: its type and time window, three decimal values, a total
 * threshold, a priority, combinable and enabled flags, and a list of member strings.
 */
using System;
using System.Collections.Generic;

namespace FenviFen.campaign
{
    public interface Campaign
    {
        String Name { get; }
        String ReceiptText { get; }
        CampaignType Type { get; }
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        decimal ValueX { get; }
        decimal ValueY { get; }
        decimal Value { get; }
        bool ValueGlobal { get; }
        int Priority { get; }
        decimal ThresholdTotal { get; }
        bool ThresholdTotalIncludeThis { get; }
        bool Combineable { get; }
        bool Enabled { get; }
        List<String> Members { get; }
    }
}
