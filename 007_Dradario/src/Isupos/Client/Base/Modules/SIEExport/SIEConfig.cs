/*
 * Decides which bookkeeping account number each kind of amount is posted to in an SIE export, and
 * stores those choices as XML. When UseRegisterAccounts is set, every lookup builds a fresh
 * SIEAccount named "[Autogen]" from cashier settings. Otherwise it filters the mixed Account list
 * by runtime subtype and takes a match, then a flagged default, then the first entry of that
 * subtype. Asset, card and debt lookups chain into their default getters, while revenue correction
 * and voucher balance lookups return null when nothing matches. LoadFromFile turns register mode
 * on only when no file exists.
 */
using Dradario.Isupos.Client.Base.Modules.EMV;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEConfig
	{
		/// <summary>
		/// Holds every configured account whatever its kind; each lookup selects its subtype with
		/// an is check, so list order decides which entry wins among equals.
		/// </summary>
		public List<SIEAccount> Account { get; set; }
		public SIEObjectConfig ObjectConfig { get; set; }
		public bool CreateSIEFile { get; set; }
		public string Serial { get; set; }
		public string VerificationFormat { get; set; }
		public bool IncludeInvoices { get; set; }
		/// <summary>
		/// When true, every lookup ignores the Account list and takes account numbers from cashier
		/// settings instead.
		/// </summary>
		public bool UseRegisterAccounts { get; set; }

		/// <summary>
		/// Register mode stays off here; a config that was never saved gets it from LoadFromFile
		/// instead.
		/// </summary>
		public SIEConfig()
		{
			Account = new List<SIEAccount>();
			ObjectConfig = new SIEObjectConfig();
			CreateSIEFile = false;
			IncludeInvoices = false;
		}

		/// <summary>
		/// Resolution order: the register setting for the payment type, then the first asset
		/// account whose Type equals paymentType, then GetDefaultAssetAccount, which returns null
		/// when no asset accounts exist.
		/// </summary>
		public SIEAccount GetAssetAccount(SIEAssetAccountTypeEnum paymentType)
		{
			if (UseRegisterAccounts)
				return new SIEAccount() { Account = GetRegisterAccount(paymentType), Name="[Autogen]" };

			// The FindAll filter has already checked the subtype, so the converter's null branch
			// is not reached here. GetDefaultCardAssetAccount hands out card accounts as
			// SIEAssetAccount, so they pass this filter as well.
			List<SIEAssetAccount> accounts = Account.FindAll(x => x is SIEAssetAccount).ConvertAll(new Converter<SIEAccount,SIEAssetAccount>(ToAssetAccount));
			if (accounts != null)
			{
				SIEAssetAccount assetAcc = accounts.Find(x => x.Type == paymentType);
				if (assetAcc != null)
					return assetAcc;
			}

			return GetDefaultAssetAccount();
		}

		/// <summary>
		/// Register mode reads the bookkeeping account from the RID info that Resolver returns for
		/// the card's AID. Otherwise the first card account whose MatchAID accepts CardAID wins,
		/// then the default card account, then the default asset account.
		/// </summary>
		public SIEAccount GetCardAssetAccount(string CardAID)
		{
			if (UseRegisterAccounts)
			{
				RIDInfo idInfo = Resolver.GetRIDInfo(CardAID);
				return new SIEAccount() { Account = idInfo.BookkeepingAccount.ToString(), Name="[Autogen]" };
			}

			List<SIECardAssetAccount> accounts = Account.FindAll(x => x is SIECardAssetAccount).ConvertAll(new Converter<SIEAccount,SIECardAssetAccount>(ToCardAssetAccount));
			if (accounts != null)
			{
				SIECardAssetAccount assetAcc = accounts.Find(x => x.MatchAID(CardAID));
				if (assetAcc != null)
					return assetAcc;
			}

			return GetDefaultCardAssetAccount();
		}

		/// <summary>
		/// Prefers the account flagged IsDefaultAssetAccount; without one, the first asset account
		/// in list order; with no asset accounts at all, null.
		/// </summary>
		public SIEAssetAccount GetDefaultAssetAccount()
		{
			List<SIEAssetAccount> accounts = Account.FindAll(x => x is SIEAssetAccount).ConvertAll(new Converter<SIEAccount,SIEAssetAccount>(ToAssetAccount));
			if (accounts != null)
			{
				SIEAssetAccount defaultAsset = accounts.Find(x => x.IsDefaultAssetAccount);
				if (defaultAsset != null)
					return defaultAsset;
				else if (accounts.Count > 0)
					return accounts.First();
			}

			return null;
		}

		/// <summary>
		/// For example, with card accounts A and B and neither flagged IsDefaultRID, A is returned;
		/// with no card accounts the general asset default is used, which may still be null.
		/// </summary>
		public SIEAssetAccount GetDefaultCardAssetAccount()
		{
			List<SIECardAssetAccount> accounts = Account.FindAll(x => x is SIECardAssetAccount).ConvertAll(new Converter<SIEAccount, SIECardAssetAccount>(ToCardAssetAccount));
			if (accounts != null)
			{
				SIECardAssetAccount defaultAsset = accounts.Find(x => x.IsDefaultRID);
				if (defaultAsset != null)
					return defaultAsset;
				else if (accounts.Count > 0)
					return accounts.First();
			}

			return GetDefaultAssetAccount();
		}

		/// <summary>
		/// Matches the VAT rate by decimal equality, so 25 and 25.00 select the same account; an
		/// unmatched rate falls back to GetDefaultDebtAccount.
		/// </summary>
		public SIEAccount GetDebtAccount(decimal vat)
		{
			if (UseRegisterAccounts)
				return new SIEAccount() { Account = GetRegisterDebtAccount(vat), Name="[Autogen]" };

			List<SIEDebtAccount> accounts = Account.FindAll(x => x is SIEDebtAccount).ConvertAll(new Converter<SIEAccount, SIEDebtAccount>(ToDebtAccount));
			if (accounts != null)
			{
				SIEDebtAccount debtAcc = accounts.Find(x => x.Vat == vat);
				if (debtAcc != null)
					return debtAcc;
			}

			return GetDefaultDebtAccount();
		}

		/// <summary>
		/// The entry flagged IsDefaultDebtAccount first, else the first debt account, else null
		/// when none are configured.
		/// </summary>
		public SIEDebtAccount GetDefaultDebtAccount()
		{
			List<SIEDebtAccount> accounts = Account.FindAll(x => x is SIEDebtAccount).ConvertAll(new Converter<SIEAccount, SIEDebtAccount>(ToDebtAccount));
			if (accounts != null)
			{
				SIEDebtAccount defaultDebt = accounts.Find(x => x.IsDefaultDebtAccount);
				if (defaultDebt != null)
					return defaultDebt;
				else if (accounts.Count > 0)
					return accounts.First();
			}

			return null;
		}

		/// <summary>
		/// In register mode every correction type maps to the single AccountRounding setting. In
		/// list mode there is no default fallback, so an unmatched type returns null.
		/// </summary>
		public SIEAccount GetRevenueCorrectionAccount(SIERevenueCorrectionType type)
		{
			if (UseRegisterAccounts)
				return new SIEAccount() { Account = Cashier.GetSettingString("AccountRounding"), Name = "[Autogen]" };

			List<SIERevenueCorrectionAccount> accounts = Account.FindAll(x => x is SIERevenueCorrectionAccount).ConvertAll(new Converter<SIEAccount, SIERevenueCorrectionAccount>(ToRevenueCorrectionAccount));
			if (accounts != null)
			{
				SIERevenueCorrectionAccount revCorAcc = accounts.Find(x => x.Type == type);
				if (revCorAcc != null)
					return revCorAcc;
			}

			return null;
		}

		/// <summary>
		/// Register mode just wraps the caller's RegisterAccount. Otherwise the group name is
		/// lowercased before matching, so a null groupName throws. Unmatched groups fall to the
		/// IsDefaultProfitAccount entry, then to the first profit account, with null only when none
		/// exist.
		/// </summary>
		public SIEAccount GetProfitAccount(String groupName, String RegisterAccount)
		{
			if (UseRegisterAccounts)
				return new SIEAccount() { Account = RegisterAccount, Name = "[Autogen]" };

			List<SIEProfitAccount> accounts = Account.FindAll(x => x is SIEProfitAccount).ConvertAll(new Converter<SIEAccount, SIEProfitAccount>(ToProfitAccount));
			if (accounts != null)
			{
				SIEProfitAccount profitAcc = accounts.Find(x => x.Groups.IsMatch(groupName.ToLower()));
				if (profitAcc != null)
					return profitAcc;

				profitAcc = accounts.Find(x => x.IsDefaultProfitAccount);
				if (profitAcc != null)
					return profitAcc;
				else if (accounts.Count > 0)
					return accounts.First();
			}

			return null;
		}

		/// <summary>
		/// In register mode Vat and Net read separate prepayment balance settings; a setting of "0"
		/// counts as unset and yields null, as does any other type. In list mode an exact Type
		/// match is required and there is no default.
		/// </summary>
		public SIEAccount GetVoucherBalanceAccount(SIEVoucherBalanceAccountType type)
		{
			if (UseRegisterAccounts)
			{
				SIEAccount account = null;
				switch (type)
				{
					case SIEVoucherBalanceAccountType.Vat:
						account = new SIEAccount()
						{
							Account = Cashier.GetSettingString("AccountPrepaymentBalanceVat"),
							Name = "[Autogen]"
						};
						break;
					case SIEVoucherBalanceAccountType.Net:
						account = new SIEAccount()
						{
							Account = Cashier.GetSettingString("AccountPrepaymentBalanceExVat"),
							Name = "[Autogen]"
						};
						break;
				}

				if (account != null && account.Account != "0")
				{
					return account;
				}
				else
				{
					return null;
				}
			}

			List<SIEVoucherBalanceAccount> accounts = Account.FindAll(x => x is SIEVoucherBalanceAccount)
				.ConvertAll(new Converter<SIEAccount, SIEVoucherBalanceAccount>(ToSIEVoucherBalanceAccount));
			if (accounts != null)
			{
				SIEVoucherBalanceAccount voucherBalAcc = accounts.Find(x => x.Type == type);
				if (voucherBalAcc != null)
					return voucherBalAcc;
			}

			return null;
		}

		/// <summary>
		/// Each converter casts an entry to one subtype or yields null; callers filter by the same
		/// subtype first, so the resulting lists hold no nulls.
		/// </summary>
		private static SIERevenueCorrectionAccount ToRevenueCorrectionAccount(SIEAccount a)
		{
			return (a is SIERevenueCorrectionAccount) ? (SIERevenueCorrectionAccount)a : null;
		}

		private static SIEDebtAccount ToDebtAccount(SIEAccount a)
		{
			return (a is SIEDebtAccount) ? (SIEDebtAccount)a : null;
		}

		private static SIECardAssetAccount ToCardAssetAccount(SIEAccount a)
		{
			return (a is SIECardAssetAccount) ? (SIECardAssetAccount)a : null;
		}

		private static SIEAssetAccount ToAssetAccount(SIEAccount a)
		{
			return (a is SIEAssetAccount) ? (SIEAssetAccount)a : null;
		}

		private static SIEProfitAccount ToProfitAccount(SIEAccount a)
		{
			return (a is SIEProfitAccount) ? (SIEProfitAccount)a : null;
		}

		private static SIEVoucherBalanceAccount ToSIEVoucherBalanceAccount(SIEAccount a)
		{
			return (a is SIEVoucherBalanceAccount) ? (SIEVoucherBalanceAccount)a : null;
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, and the parameterless UTF8Encoding writes no
		/// byte order mark.
		/// </summary>
		public void SaveToFile(string filename)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SIEConfig));
			TextWriter writer = new StreamWriter(new FileStream(filename, FileMode.Create), new UTF8Encoding());
			serializer.Serialize(writer, this);
			writer.Close();
		}

		/// <summary>
		/// A missing file yields an empty config in register mode, so exports can still resolve
		/// accounts from cashier settings. Malformed XML makes Deserialize throw
		/// InvalidOperationException.
		/// </summary>
		public static SIEConfig LoadFromFile(string filename)
		{
			if (!File.Exists(filename))
				return new SIEConfig { UseRegisterAccounts = true };

			XmlSerializer serializer = new XmlSerializer(typeof(SIEConfig));
			FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
			SIEConfig siec = (SIEConfig)serializer.Deserialize(fileStream);
			fileStream.Close();

			return siec;
		}

		/// <summary>
		/// Maps each payment type to its cashier setting key; a type without a case returns the
		/// empty string.
		/// </summary>
		private string GetRegisterAccount(SIEAssetAccountTypeEnum accountType)
		{
			string regAccount = "";
			switch (accountType)
			{
				case SIEAssetAccountTypeEnum.Cash:
					regAccount = Cashier.GetSetting("AccountPaymentCash").ToString();
					break;
				case SIEAssetAccountTypeEnum.Check:
					regAccount = Cashier.GetSetting("AccountPaymentCheck").ToString();
					break;
				case SIEAssetAccountTypeEnum.Coupon:
					regAccount = Cashier.GetSetting("AccountPaymentCoupon").ToString();
					break;
				case SIEAssetAccountTypeEnum.CreditCard:
					regAccount = Cashier.GetSetting("AccountPaymentCard").ToString();
					break;
				case SIEAssetAccountTypeEnum.Exchange:
					regAccount = Cashier.GetSetting("").ToString();
					break;
				case SIEAssetAccountTypeEnum.ExternalGiftCard:
					regAccount = Cashier.GetSetting("AccountPaymentExternalGiftcard").ToString();
					break;
				case SIEAssetAccountTypeEnum.InternalGiftCard:
					regAccount = Cashier.GetSetting("AccountPaymentInternalGiftcard").ToString();
					break;
				case SIEAssetAccountTypeEnum.Invoice:
					regAccount = Cashier.GetSetting<string>("", "").ToString();
					break;
				case SIEAssetAccountTypeEnum.Own0:
					regAccount = Cashier.GetSetting("AccountPaymentOwn0").ToString();
					break;
				case SIEAssetAccountTypeEnum.Own1:
					regAccount = Cashier.GetSetting("AccountPaymentOwn1").ToString();
					break;
				case SIEAssetAccountTypeEnum.Own2:
					regAccount = Cashier.GetSetting("AccountPaymentOwn2").ToString();
					break;
				case SIEAssetAccountTypeEnum.Own3:
					regAccount = Cashier.GetSetting("AccountPaymentOwn3").ToString();
					break;
				case SIEAssetAccountTypeEnum.Klarna:
					regAccount = Cashier.GetSetting("AccountPaymentKlarna").ToString();
					break;
				case SIEAssetAccountTypeEnum.Prepay:
					regAccount = Cashier.GetSetting("AccountPaymentPrepay").ToString();
					break;
				case SIEAssetAccountTypeEnum.Rounding:
					regAccount = Cashier.GetSetting("AccountRounding").ToString();
					break;
				case SIEAssetAccountTypeEnum.ValueCard:
					regAccount = Cashier.GetSetting("AccountPaymentValueCard").ToString();
					break;
			}

			return regAccount;
		}
		/// <summary>
		/// Compares the rate against the Vat0 to Vat3 slots and then VatMarginProfit, and the first
		/// match wins. With Vat0 = 25 and Vat1 = 12, a rate of 12 selects AccountOutputVat1. Each
		/// rate setting must be stored as a boxed decimal, or the unboxing cast throws; no match
		/// returns the empty string.
		/// </summary>
		private string GetRegisterDebtAccount(decimal vat)
		{
			string debtAccount = "";

			if ((decimal)Cashier.GetSetting("Vat0") == vat)
				debtAccount = Cashier.GetSetting("AccountOutputVat0").ToString();
			else if ((decimal)Cashier.GetSetting("Vat1") == vat)
				debtAccount = Cashier.GetSetting("AccountOutputVat1").ToString();
			else if ((decimal)Cashier.GetSetting("Vat2") == vat)
				debtAccount = Cashier.GetSetting("AccountOutputVat2").ToString();
			else if ((decimal)Cashier.GetSetting("Vat3") == vat)
				debtAccount = Cashier.GetSetting("AccountOutputVat3").ToString();
			else if ((decimal)Cashier.GetSetting("VatMarginProfit") == vat)
				debtAccount = Cashier.GetSetting("AccountOutputVatMarginProfit").ToString();

			return debtAccount;
		}
	}
}
