/*
 * Describes one provider entry in the Resolver table: its name, a standard flag, and the RIDs
 * matched against a card's AID.
 */
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules.EMV
{
    public class EMVCardInfo
    {
        public string SettingsKey
        {
            get
            {
                // For example, "American Express" gives "AccountPaymentCard-AMERICAN-EXPRESS"; a
                // null Provider gives "AccountPaymentCard-".
                return $"AccountPaymentCard-{Provider?.ToUpper().Replace(" ", "-")}";
            }
        }
        public string Provider { get; set; }
        public bool IsStandard { get; set; } = false;
        public List<string> RIDs { get; set; } // Registered Application Provider Identifier
    }
}
