/*
 * Maps an EMV application identifier (AID) from a card payment to a provider name and a
 * bookkeeping account. The provider table is built lazily into one static list the first time
 * GetRIDInfo or ProviderList needs it. GetRIDInfo starts from a generic result that uses the
 * "AccountPaymentCard" setting (default 1920). When the AID's first ten characters match a
 * provider's RID, it takes that provider's name and reads the account from the provider's own
 * setting key. SetAccountFromAID writes the result onto the first credit card payment of the
 * current receipt.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.EMV
{
    public class Resolver
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Null until LoadProviderConfig assigns the complete list; the two readers check for null
        /// and load on demand.
        /// </summary>
        private static List<EMVCardInfo> providerConfig = null;

        /// <summary>
        /// Private constructor: every member is static, so no instances are created.
        /// </summary>
        private Resolver()
        {

        }

        public static RIDInfo GetRIDInfo(string AID)
        {
            // This is also the result for a blank AID and for an AID that matches no provider.
            RIDInfo result = new RIDInfo()
            {
                Provider = "Unknown Debit/Credit card",
                BookkeepingAccount = Cashier.GetSetting<int>("AccountPaymentCard", 1920)
            };

            // A null or whitespace AID returns the default without loading the provider table.
            if (!string.IsNullOrWhiteSpace(AID))
            {
                if (providerConfig == null)
                {
                    LoadProviderConfig();
                }

                // A RID is the first 5 bytes (10 hex characters) of an AID. Every table entry is
                // 10 characters, so an AID shorter than 10 is kept whole and can never match.
                string identifier = AID.Length < 10 ? AID : AID.Substring(0, 10);
                // The table holds uppercase RIDs, hence ToUpper. For example, "a0000000041010" is
                // cut to "a000000004" and becomes "A000000004", which matches Mastercard. When
                // several entries contain the identifier, the first in table order wins.
                EMVCardInfo info = providerConfig.FirstOrDefault(e => e.RIDs.Contains(identifier.ToUpper()));

                if (info!=null)
                {
                    result.Provider = info.Provider;
                    // The provider-specific setting falls back to the general account. For
                    // example, with no "AccountPaymentCard-VISA" setting and no
                    // "AccountPaymentCard" setting, a Visa card is booked on 1920.
                    result.BookkeepingAccount = Cashier.GetSetting<int?>(info.SettingsKey, result.BookkeepingAccount).Value;
                }
            }

            return result;
        }

        public static void SetAccountFromAID(string aid)
        {
            RIDInfo info = GetRIDInfo(aid);

            // Only the first credit card payment on the current receipt is updated. Other credit
            // card payments keep their values, and a receipt with none is left unchanged.
            ReceiptPayment rp = Cashier.GetCurrentReceipt().Payments.FirstOrDefault(payment => payment.PaymentType == ReceiptPaymentEnum.CreditCard);

            if (rp != null)
            {
                rp.ApplicationProviderName = info.Provider;
                rp.BookkeepingAccount = info.BookkeepingAccount;
            }
        }

        /// <summary>
        /// Loads the table on first access, like GetRIDInfo.
        /// </summary>
        public static List<EMVCardInfo> ProviderList { 
            get
            {
                if (providerConfig == null)
                {
                    LoadProviderConfig();
                }

                // ToList returns a new list, so callers cannot add or remove table entries, but
                // the EMVCardInfo objects inside are shared with the table.
                return providerConfig.ToList();
            }
        }

        /// <summary>
        /// Replaces providerConfig with a fixed table. Entry order decides which provider
        /// GetRIDInfo picks when entries overlap. IsStandard is stored but not read by this class.
        /// </summary>
        private static void LoadProviderConfig()
        {
            providerConfig = new List<EMVCardInfo>() {
                new EMVCardInfo()
                {
                    // Provider names are also used to build each entry's SettingsKey, so renaming
                    // one changes which account setting it reads.
                    Provider = "ATM Card",
                    IsStandard = false,                   
                    RIDs = new List<string>(){
                        "A000000439"
                    }
                },
                new EMVCardInfo()
                {
                    Provider = "American Express",
                    IsStandard = true,
                    RIDs = new List<string>(){"A000000025"}
                },
                new EMVCardInfo()
                {
                    Provider = "Bankaxept",
                    IsStandard = true,
                    RIDs = new List<string>(){"D578000002"}
                },
                new EMVCardInfo()
                {
                    Provider = "Banrisul",
                    IsStandard = false,
                    RIDs = new List<string>(){"A000000154"}
                },
                new EMVCardInfo()
                {
                    Provider = "CB",
                    IsStandard = false,
                    RIDs = new List<string>(){"A000000042"}
                },

                new EMVCardInfo()
                {
                    Provider = "Cardintell",
                    IsStandard = false,                
                    RIDs = new List<string>(){"A000000006"}
                },
                new EMVCardInfo()
                {
                    Provider = "Consorizio Bancomat",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000141"}
                },
                new EMVCardInfo()
                {
                    Provider = "Dankort",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000121"}
                },
                new EMVCardInfo()
                {
                    Provider = "Danmønt",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000001"}
                },
                new EMVCardInfo()
                {
                    Provider = "Diners Club",
                    IsStandard = true,
                    RIDs = new List<string>(){"A000000152"}
                },
                new EMVCardInfo()
                {
                    Provider = "Dinube",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000630"}
                },
                new EMVCardInfo()
                {
                    Provider = "Discover",
                    IsStandard = true,                   
                    RIDs = new List<string>(){"A000000324"}
                },
                new EMVCardInfo()
                {
                    Provider = "Edenred",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000436"}
                },
                new EMVCardInfo()
                {
                    Provider = "Eftpos",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000384"}
                },
                new EMVCardInfo()
                {
                    Provider = "Europay",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000010"}
                },
                new EMVCardInfo()
                {
                    Provider = "GIM-UEMOA",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000337"}
                },
                new EMVCardInfo()
                {
                    Provider = "Interac",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000277"}
                },
                new EMVCardInfo()
                {
                    Provider = "JCB",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000065"}
                },
                new EMVCardInfo()
                {
                    Provider = "LINK ATM",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000029"}
                },
                new EMVCardInfo()
                {
                    Provider = "MIR",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000658"}
                },
                new EMVCardInfo()
                {
                    Provider = "Mastercard",
                    IsStandard = true,
                    RIDs = new List<string>(){
                        "A000000004","A000000005", // Mastercard
                        "B012345678" // Logica ASTA Entry Point Test Cards
                    }
                },
                new EMVCardInfo()
                {
                    Provider = "Meeza",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000732"}
                },
                new EMVCardInfo()
                {
                    Provider = "Mondex",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000002"}
                },
                new EMVCardInfo()
                {
                    Provider = "Multibanco",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"501649FF20"}
                },
                new EMVCardInfo()
                {
                    Provider = "OTB Card",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000013"}
                },
                new EMVCardInfo()
                {
                    Provider = "RuPay",
                    IsStandard = false,
                    RIDs = new List<string>(){"A000000524"}
                },
                new EMVCardInfo()
                {
                    Provider = "SPAN2",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000228"}
                },
                new EMVCardInfo()
                {
                    Provider = "TSB Bank",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000011"}
                },
                new EMVCardInfo()
                {
                    Provider = "UnionPay",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000333"}
                },
                new EMVCardInfo()
                {
                    Provider = "Verve",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000371"}
                },
                new EMVCardInfo()
                {
                    Provider = "Visa",
                    IsStandard = true,
                    RIDs = new List<string>(){"315041592E", // 1PAY.SYS.DDF01 (for contactless)
                    "325041592E", // 2PAY.SYS.DDF01 (for contactless)
                    "A000000003", // A000000003 -> Used by Visa Debit Card AND Also used by Delta Card (UK) OR Electron Card OR Flexcash
                    "A000000098", // DebitCreditApplicationSelectionIndicator
                    "A000000241"} 
                },
                new EMVCardInfo()
                {
                    Provider = "ZKA",
                    IsStandard = false,                    
                    RIDs = new List<string>(){"A000000359"}
                }
            };
        }
    }
}
