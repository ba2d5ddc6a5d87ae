/*
 * Turns a completed cashier ReceiptEntry into the Web API Receipt object. It fills the merchant,
 * client, article, VAT, payment, discount, customer, order and recipient sections from the
 * receipt, the cashier settings and the legal data. GetReceipt is the entry point: it builds the
 * order reference list first and passes that same list to GetArticles, so each article's
 * OrderIndex points at an entry in the receipt's Orders. Payment types go through three separate
 * switches: one gives the API payment type, one the display name and one the bookkeeping account
 * read from settings. Card terminal details are copied from receipt-level fields into a
 * BankCardTransaction, and amounts held as text are parsed by ToDec.
 */
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Bribera.Translation;
using FenviFen.Cashier;
using FenviFen.Order;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Customer = Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.Customer;
using Legal = Dradario.Isupos.Client.Base.Legal;

namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    /// <summary>
    /// All members are static and build their results from their arguments together with the
    /// cashier settings, license, translation and legal data.
    /// </summary>
    public class ReceiptMapper
    {
        /// <summary>
        /// These origin strings are written into OrderReference.Origin by GetOrders, and
        /// GetOrderIndex matches article origins against the same strings, so changing one changes
        /// which articles get an order index.
        /// </summary>
        private const string SERVEIT_ORDER_TYPE = "ServeIT";
        private const string SERVEIT_ORDER_REFUND_TYPE = "ServeITRefund";
        private const string VISMA_ORDER_TYPE = "VismaAdministration";
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// With a private constructor the class cannot be instantiated from outside and is used
        /// only through its static methods.
        /// </summary>
        private ReceiptMapper()
        {
        }

        public static Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.Receipt GetReceipt(ReceiptEntry receipt)
        {
            // The cashier is looked up by TransactionCompletedBy and falls back to the currently
            // logged-in user when the lookup returns null.
            var cashier = Cashier.DS.UserDatastore.GetUserEntry(receipt.TransactionCompletedBy) ?? Cashier.DS.CurrentUser;
            // Orders must exist before the initializer because GetArticles resolves each article's
            // OrderIndex against this list, and the same list instance becomes Orders, so the
            // indices line up.
            var orders = GetOrders(receipt);
            // Date falls back to the current local time when no completion time is set. Rounding
            // stays null when receipt.Rounding is zero, and any non-zero amount, positive or
            // negative, is sent with the rounding account from settings. GetPayments skips
            // rounding payments, so rounding is not also listed as a payment. Country is sent as
            // an empty string and InternalNote as null.
            return new Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.Receipt()
            {
                Origin = Legal.CashierNumber,
                ReceiptNumber = receipt.ReceiptNumber,
                CashierGuid = cashier.Guid,
                CashierName = cashier.Fullname,
                Date = receipt.TransactionCompletedTime ?? DateTime.Now,
                ReceiptType = Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.ReceiptType.CashierReceipt,
                TotalPriceExVat = receipt.TotalGrossPriceEx2,
                TotalPriceIncVat = receipt.TotalNetPrice,
                TotalVat = receipt.TotalVATSum,
                Rounding = receipt.Rounding == 0 ? null : new Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.Rounding()
                {
                    Amount = receipt.Rounding,
                    BookkeepingAccount = GetBookkeepingAccount(ReceiptPaymentEnum.Rounding)

                },
                Gratuity = receipt.Gratuity,
                Articles = GetArticles(receipt, orders),
                Merchant = new Data.WebAPI.Receipts.Merchant()
                {
                    AddressLine1 = Legal.CompanyAddressLine1,
                    AddressLine2 = Legal.CompanyAddressLine2,
                    City = Legal.CompanyCity,
                    CorporateIdentityNumber = Legal.CompanyOrgNr,
                    Country = "",
                    HomePage = Legal.CompanyHomePage,
                    Name = Legal.CompanyName,
                    Phone = Legal.CompanyPhone,
                    ZipCode = Legal.CompanyPostalCode,
                    Email = Legal.CompanyEmail
                },
                ClientDetails = new Data.WebAPI.Receipts.ClientDetails()
                {
                    ClientId = Cashier.GetSettingString("__clientID"),
                    ClientSerialNumber = Cashier.LIC.SerialNumber,
                    RegisterNumber = Legal.CashierNumber
                },
                Vat = GetVats(receipt),
                Payments = GetPayments(receipt),
                Discounts = GetDiscount(receipt),
                Customers = GetCustomers(receipt),
                InternalNote = null,
                Orders = orders,
                Recipients = GetRecipients(receipt),
                ControlUnit = GetControlUnit(receipt),
                TextRows = GetTextRows(),
                PublicId = receipt.PublicId,
                ResursBankInfo = GetResursBankInfo(receipt)
            };
        }

        /// <summary>
        /// Returns null when the receipt has no such info; otherwise only PaymentId and Amount are
        /// copied into the API type.
        /// </summary>
        private static ReceiptResursBankInfo GetResursBankInfo(ReceiptEntry receipt)
        {
            if (receipt.ResursBankInfo != null)
                return new ReceiptResursBankInfo()
                {
                    PaymentId = receipt.ResursBankInfo.PaymentId,
                    Amount = receipt.ResursBankInfo.Amount
                };
            else
                return null;
        }

        /// <summary>
        /// Builds the numbered list of orders the receipt refers to. Index is one running counter
        /// across all groups, in this fixed order: booking orders, tickets, plain orders, service
        /// orders, the receipt-level OrderNumber, distinct article origins, then refund ids.
        /// Example: two booking orders and one ticket get indices 0, 1 and 2, and a following
        /// OrderNumber gets 3.
        /// </summary>
        private static List<OrderReference> GetOrders(ReceiptEntry receipt)
        {
            List<OrderReference> orders = new List<OrderReference>();
            int index = 0;

            // The receipt-level OrderNumber reference is added inside this block, so it is only
            // emitted when V3Orders is non-null.
            if (receipt.V3Orders != null)
            {

                // foreach casts each filtered entry to the loop type, so an entry whose origin is
                // BOOKING_ORDER but whose runtime class is not BookingOrderEntry throws
                // InvalidCastException; the same holds for the three loops below. Origin is the
                // enum name as text, which is what GetOrderIndex compares against.
                foreach (BookingOrderEntry order in receipt.V3Orders.Where(e => e.OrderOriginType == V3OrderOriginTypeEnum.BOOKING_ORDER))
                {
                    orders.Add(new OrderReference()
                    {
                        Index = index++,
                        OrderNumber = order.OrderNumber.ToString(),
                        Origin = ((V3OrderEntry)order).OrderOriginType.ToString()
                    });
                }
                foreach (TicketOrderEntry order in receipt.V3Orders.Where(e => e.OrderOriginType == V3OrderOriginTypeEnum.TICKET))
                {
                    orders.Add(new OrderReference()
                    {
                        Index = index++,
                        OrderNumber = order.OrderNumber.ToString(),
                        Origin = ((V3OrderEntry)order).OrderOriginType.ToString()
                    });
                }
                foreach (Data.Order.OrderEntry order in receipt.V3Orders.Where(e => e.OrderOriginType == V3OrderOriginTypeEnum.ORDER))
                {
                    orders.Add(new OrderReference()
                    {
                        Index = index++,
                        OrderNumber = order.OrderNumber.ToString(),
                        Origin = ((V3OrderEntry)order).OrderOriginType.ToString()
                    });
                }
                foreach (Data.ServiceOrder.ServiceOrderEntry order in receipt.V3Orders.Where(e => e.OrderOriginType == V3OrderOriginTypeEnum.SERVICE_ORDER))
                {
                    orders.Add(new OrderReference()
                    {
                        Index = index++,
                        OrderNumber = order.OrderNumber.ToString(),
                        Origin = ((V3OrderEntry)order).OrderOriginType.ToString()
                    });
                }

                if (!string.IsNullOrWhiteSpace(receipt.OrderNumber))
                {
                    orders.Add(new OrderReference()
                    {
                        Index = index++,
                        OrderNumber = receipt.OrderNumber,
                        Origin = VISMA_ORDER_TYPE
                    });
                }

            }

            if (receipt.CentralOrderV2IdList != null)
            {
                // Once CentralOrderV2IdList is set, the references come from the articles'
                // CentralOrderV2Origin values, with blank ones dropped and duplicates removed, so
                // each origin yields one reference however many articles share it.
                foreach (var orderId in receipt.Articles.Where(e => !string.IsNullOrWhiteSpace(e.CentralOrderV2Origin)).Select(e => e.CentralOrderV2Origin).Distinct())
                {
                    orders.Add(new OrderReference()
                    {
                        Index = index++,
                        OrderNumber = orderId,
                        Origin = SERVEIT_ORDER_TYPE
                    });
                }
            }

            if (receipt.CentralOrderV2IdListRefund != null)
            {
                // Refund ids are taken exactly as listed, with no blank or duplicate filtering.
                foreach (var orderId in receipt.CentralOrderV2IdListRefund)
                {
                    orders.Add(new OrderReference()
                    {
                        Index = index++,
                        OrderNumber = orderId,
                        Origin = SERVEIT_ORDER_REFUND_TYPE
                    });
                }
            }

            return orders;
        }

        /// <summary>
        /// Returns zero, one or two customers: the private customer first, then the contract
        /// customer, each included only when its CustomerNumber is not blank. A missing name is
        /// sent as an empty string. The private customer fills Fullname and the contract customer
        /// fills CompanyName.
        /// </summary>
        private static List<Customer> GetCustomers(ReceiptEntry receipt)
        {
            List<Customer> customers = new List<Customer>();

            if (receipt?.Customer != null)
            {
                if (!string.IsNullOrWhiteSpace(receipt?.Customer?.CustomerNumber))
                {
                    customers.Add(new Customer()
                    {
                        Fullname = receipt?.Customer?.Name ?? "",
                        CustomerNumber = receipt?.Customer?.CustomerNumber ?? "",
                        CustomerType = CustomerType.Customer
                    });
                }
            }

            if (receipt?.ContractCustomer != null)
            {
                if (!string.IsNullOrWhiteSpace(receipt?.ContractCustomer?.CustomerNumber))
                {
                    customers.Add(new Customer()
                    {
                        CompanyName = receipt?.ContractCustomer?.Name ?? "",
                        CustomerNumber = receipt?.ContractCustomer?.CustomerNumber ?? "",
                        CustomerType = CustomerType.ContractCustomer
                    });
                }
            }

            return customers;
        }

        /// <summary>
        /// Maps only receipt-level discounts; ArticleDiscountEntry items are left out here because
        /// GetArticles attaches them to their articles. Every entry is sent as a percent discount,
        /// with Value as the percentage and TotalDiscount as the amount.
        /// </summary>
        private static List<ReceiptDiscount> GetDiscount(ReceiptEntry receipt)
        {
            List<ReceiptDiscount> discounts = new List<ReceiptDiscount>();

            foreach (var discount in receipt.Discount.Where(e => e is not ArticleDiscountEntry))
            {
                discounts.Add(new ReceiptDiscount()
                {
                    Amount = discount.TotalDiscount,
                    Description = discount.Name,
                    DiscountType = Data.WebAPI.Receipts.DiscountType.Percent,
                    Percentage = discount.Value
                });
            }
            return discounts;
        }



        /// <summary>
        /// Maps each receipt article in order, adding its attributes, one merged discount, its text
        /// rows and the index of its order in the list built by GetOrders.
        /// </summary>
        private static List<Article> GetArticles(ReceiptEntry receipt, List <OrderReference> orders)
        {
            List<Article> result = new List<Article>();

            foreach (var art in receipt.Articles)
            {
                var attr = new List<ReceiptArticleAttribute>();

                if (!string.IsNullOrEmpty(art.SerialNumber))
                {
                    attr.Add(new ReceiptArticleAttribute()
                    {
                        AttrbuteType = ReceiptArticleAttributeType.SerialNumber,
                        Value = art.SerialNumber
                    });
                }

                if (!string.IsNullOrEmpty(art.PrepayNumber))
                {
                    attr.Add(new ReceiptArticleAttribute()
                    {
                        AttrbuteType = ReceiptArticleAttributeType.PrepayNumber,
                        Value = art.PrepayNumber
                    });
                }

                // All article discounts that reference this article are folded into one
                // ArticleDiscount: amounts are summed, and Description ends up as the name of the
                // last match. The single object is added on the first match only, so the list
                // holds zero or one entry. Example: matches of 10 and 5 give one discount with
                // Amount 15.
                var discounts = new List<Data.WebAPI.Receipts.ArticleDiscount>();
                var disc = new Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.ArticleDiscount();
                foreach (var d in receipt.Discount.Where(e => e is ArticleDiscountEntry && e.ArticleRefs.Contains(art.ArticleGuid)))
                {
                    disc.Amount += d.TotalDiscount;
                    disc.DiscountType = Data.WebAPI.Receipts.DiscountType.Percent;
                    disc.Description = d.Name;
                    if (discounts.Count == 0)
                        discounts.Add(disc);
                }
                var texts = new List<ArticleTextRow>();
                // rowNum runs across the article text, the valid-to row and the post text, so row
                // numbers are continuous and the 12-row checks below also count rows from earlier
                // blocks.
                var rowNum = 0;

                if (!string.IsNullOrWhiteSpace(art.Text))
                {
                    // Only CRLF separates lines here, so a bare LF stays inside a line. Example:
                    // "\r\nA\r\n\r\nB\r\n\r\n" splits into six lines, giving firstRow 1 and
                    // lastRow 3, so the rows sent are A, an empty row and B. Leading and trailing
                    // blank lines are dropped and inner ones are kept.
                    var lines = Regex.Split(art.Text, "\r\n").ToList();
                    int firstRow = 0;
                    // Text is known not to be whitespace, so at least one line is non-blank and
                    // both scans always find their row.
                    for (int i = 0; i < lines.Count; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(lines[i]))
                        {
                            firstRow = i;
                            break;
                        }
                    }

                    int lastRow = lines.Count - 1;
                    for (int i = lines.Count - 1; i >= 0; i--)
                    {
                        if (!string.IsNullOrWhiteSpace(lines[i]))
                        {
                            lastRow = i;
                            break;
                        }
                    }

                    for (int i = firstRow; i <= lastRow; i++)
                    {
                        texts.Add(new ArticleTextRow()
                        {
                            RowNum = rowNum++,
                            Text = lines[i]
                        });
                        // The check runs after the add, so this block yields at most 12 rows.
                        if (rowNum >= 12)
                            break;
                    }
                }
                
                // Only a CardValidTo later than the comparison date adds a row, made of the
                // translated label and the date in the current culture's short date pattern. This
                // row has no cap check, so it can become row 12 or later.
                if (art.CardValidTo > new DateTime(1970, 1, 1))
                {
                    texts.Add(new ArticleTextRow()
                    {
                        RowNum = rowNum++,
                        Text = string.Format("{0}: {1:d}", Manager.Tr("Giltig till"), art.CardValidTo)
                    });
                }

                if (!string.IsNullOrWhiteSpace(art.PostText))
                {
                    var lines = Regex.Split(art.PostText, "\r\n").ToList();

                    int firstRow = 0;
                    for (int i = 0; i < lines.Count; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(lines[i]))
                        {
                            firstRow = i;
                            break;
                        }
                    }

                    int lastRow = lines.Count - 1;
                    for (int i = lines.Count - 1; i >= 0; i--)
                    {
                        if (!string.IsNullOrWhiteSpace(lines[i]))
                        {
                            lastRow = i;
                            break;
                        }
                    }

                    // The post text is preceded by one empty separator row, which is added before
                    // any cap check.
                    texts.Add(new ArticleTextRow()
                    {
                        RowNum = rowNum++,
                        Text = ""
                    });

                    for (int i = firstRow; i <= lastRow; i++)
                    {
                        texts.Add(new ArticleTextRow()
                        {
                            RowNum = rowNum++,
                            Text = lines[i]
                        });
                        // The cap counts all rows so far. Example: if the article text filled 12
                        // rows and a valid-to row made 13, the separator becomes row 13 and the
                        // first post-text line row 14, then the loop stops, so only one post-text
                        // line is sent.
                        if (rowNum >= 12)
                            break;
                    }

                    
                }

                // The prepaid order number attribute is added only for the two central client
                // store types, and only when the article has a CentralOrderV2Id.
                if (Cashier.CentralStoreType == StoreTypeEnum.CENTRAL_CLIENT || Cashier.CentralStoreType == StoreTypeEnum.CENTRAL_CLIENT_EXECUTER)
                {
                    if (!string.IsNullOrWhiteSpace(art.CentralOrderV2Id))
                    {
                        attr.Add(new ReceiptArticleAttribute()
                        {
                            AttrbuteType = ReceiptArticleAttributeType.PrepayedOrderNumber,
                            Value = art.CentralOrderV2Id
                        });
                    }
                }

                // OrderIndex is null when the article has no order origin or no matching
                // reference.
                result.Add(new Data.WebAPI.Receipts.Article()
                {
                    ArticleNumber = art.ArticleNumber,
                    BookkeepingAccount = art.Account,
                    Name = art.Name,
                    Quantity = art.Quantity, 
                    TotalPriceExVat = art.PriceSumExVat,
                    TotalPriceIncVat = art.PriceSumIncVat,
                    TotalVat = art.totVat,
                    UnitPrice = art.NetPrice,
                    VatRate = art.Vat,
                    Attributes = attr,
                    Discounts = discounts,
                    TextRows = texts,
                    OrderIndex = GetOrderIndex(orders, art),
                    ArticleType = art.ArticleType.ToString(),
                    SalesId = art.CentralSaleId,
                    RepurchaseArticleGuid = art.RepurchaseArticleGuid
                }) ; ;
            }

            return result;
        }

        /// <summary>
        /// Finds the index of the article's order in the list from GetOrders. It tries the
        /// article's order origin first, then its central origin against SERVEIT_ORDER_TYPE, and
        /// finally, when OrderRowInVisma is zero or more, a VISMA_ORDER_TYPE reference numbered
        /// like the article's CentralOrderV2Origin. Number and origin text must both be equal, and
        /// the first match wins; no match gives null.
        /// </summary>
        private static int? GetOrderIndex(List<OrderReference> orders, ReceiptArticleEntry art)
        {
            int? index = null;
            if (!string.IsNullOrWhiteSpace(art.V3OrderOrigin))
            {
                // The origin is compared as the enum name, which is how GetOrders wrote Origin for
                // these entries.
                index = orders.FirstOrDefault(e => e.OrderNumber == art.V3OrderOrigin && e.Origin == art.V3OrderOriginType.ToString())?.Index;
            }
            else if (!string.IsNullOrWhiteSpace(art.CentralOrderV2Origin))
            {
                index = orders.FirstOrDefault(e => e.OrderNumber == art.CentralOrderV2Origin && e.Origin == SERVEIT_ORDER_TYPE)?.Index;
            }
            else if (art.OrderRowInVisma >= 0 )
            {
                index = orders.FirstOrDefault(e => e.OrderNumber == art.CentralOrderV2Origin && e.Origin == VISMA_ORDER_TYPE)?.Index;
            }

            return index;
        }

        /// <summary>
        /// Payment types that have no case here are told apart by which extra payment object is
        /// set. Soldatix is checked before Swish, and PROPRIETARY is the fallback.
        /// </summary>
        private static PaymentType GetPaymentType(ReceiptPayment payment)
        {
            switch (payment.PaymentType)
            {
                case ReceiptPaymentEnum.Cash: return PaymentType.CashPayment;
                // Internal gift card, prepay, value card and refund slip all map to the card
                // payment type, which makes GetPayments attach a member card transaction to them.
                case ReceiptPaymentEnum.InternalGiftCard: return PaymentType.AppsCardPayment;
                case ReceiptPaymentEnum.Prepay: return PaymentType.AppsCardPayment;
                case ReceiptPaymentEnum.ValueCard: return PaymentType.AppsCardPayment;
                case ReceiptPaymentEnum.CashRefundSlip: return PaymentType.AppsCardPayment;
                case ReceiptPaymentEnum.Klarna: return PaymentType.ExternalPayment;
                case ReceiptPaymentEnum.CreditCard: return PaymentType.BankCardPayment;
                case ReceiptPaymentEnum.Exchange: return PaymentType.Change;
                default:
                    if (payment.SoldatixBnplPayment != null)
                    {
                        return PaymentType.SoldatixBNPL;
                    }
                    else if (payment.SwishPayment != null)
                    {
                        return PaymentType.Swish;
                    }
                    else
                    {
                        return PaymentType.NamedPayment;
                    }

            }
        }

        /// <summary>
        /// Returns the display name for a payment type. Some names come from translation and some
        /// from settings labels, which are an empty string when not configured. Any type without a
        /// case, such as Rounding, gets the fixed fallback text.
        /// </summary>
        public static string GetPaymentName(ReceiptPaymentEnum paymentType)
        {
            switch (paymentType)
            {
                case ReceiptPaymentEnum.Cash: return Manager.Tr("Kontant");
                case ReceiptPaymentEnum.CashRefundSlip: return Cashier.GetSetting<string>("AccountPaymentCashRefundSlip_Label", "");
                case ReceiptPaymentEnum.InternalGiftCard: return Manager.Tr("Presentkort");
                case ReceiptPaymentEnum.Prepay: return Manager.Tr("Handpenning");
                case ReceiptPaymentEnum.ValueCard: return Cashier.GetSetting<string>("AccountPaymentValueCard_Label", "");
                case ReceiptPaymentEnum.Check: return Cashier.GetSetting<string>("AccountPaymentCheck_Label", "");
                case ReceiptPaymentEnum.Coupon: return Manager.Tr("Kupong");
                case ReceiptPaymentEnum.Klarna: return "Klarna";
                case ReceiptPaymentEnum.Own0: return Cashier.GetSetting<string>("AccountPaymentOwn0_Label", "");
                case ReceiptPaymentEnum.Own1: return Cashier.GetSetting<string>("AccountPaymentOwn1_Label", "");
                case ReceiptPaymentEnum.Own2: return Cashier.GetSetting<string>("AccountPaymentOwn2_Label", "");
                case ReceiptPaymentEnum.Own3: return Cashier.GetSetting<string>("AccountPaymentOwn3_Label", "");
                case ReceiptPaymentEnum.CreditCard: return Cashier.GetSetting<string>("AccountPaymentCard_Label", "");
                case ReceiptPaymentEnum.Exchange: return Manager.Tr("Tillbaka");
                default: return "Övrigt";
            }
        }

        /// <summary>
        /// Puts a change row first when Exchange is non-zero, then one row per receipt payment
        /// except Rounding, which GetReceipt sends separately. Internal gift cards, value cards and
        /// refund slips become ValuecardPayment so they can carry CreditLeft; prepay maps to the
        /// same API type but stays a plain Payment without it.
        /// </summary>
        private static List<Payment> GetPayments(ReceiptEntry receipt)
        {
            List<Payment> payments = new List<Payment>();
            if (receipt.Exchange != 0)
            {
                payments.Add(new Payment()
                {
                    Amount = receipt.Exchange,
                    Name = GetPaymentName(ReceiptPaymentEnum.Exchange),
                    PaymentType = PaymentType.Change
                });
            }

            foreach (var payment in receipt.Payments)
            {
                var paymentType = GetPaymentType(payment);

                if (payment.PaymentType != ReceiptPaymentEnum.Rounding)
                {
                    Payment rp = (payment.PaymentType == ReceiptPaymentEnum.InternalGiftCard || payment.PaymentType == ReceiptPaymentEnum.ValueCard || payment.PaymentType == ReceiptPaymentEnum.CashRefundSlip) ? 
                        new ValuecardPayment()
                    {
                        Amount = payment.Amount,
                        Name = GetPaymentName(payment.PaymentType),
                        PaymentType = paymentType,
                        CreditLeft = payment.CreditLeft
                    }
                    :
                        new Payment()
                    {
                        Amount = payment.Amount,
                        Name = GetPaymentName(payment.PaymentType),
                        PaymentType = paymentType
                    };

                    // The API type decides which extra data is set and where the bookkeeping
                    // account comes from.
                    switch (paymentType)
                    {
                        case PaymentType.AppsCardPayment:
                            // The member card number is taken from the payment's Reference, and
                            // the card kind from GertMemberCardType.
                            rp.AppsTransaction = new AppsTransaction()
                            {
                                MemberCardNumber = payment.Reference,
                                MemberCardType = GertMemberCardType(payment.PaymentType)
                            };
                            rp.BookkeepingAccount = GetBookkeepingAccount(payment.PaymentType);
                            break;
                        case PaymentType.Invoice:
                            rp.AppsTransaction = new AppsTransaction()
                            {
                                MemberCardNumber = payment.Reference,
                                MemberCardType = MemberCardType.Debit
                            };
                            rp.BookkeepingAccount = GetBookkeepingAccount(payment.PaymentType);
                            break;

                        case PaymentType.BankCardPayment:

                            rp.BankCardTransaction = GetBankCardTransaction(receipt, payment);
                            // Card payments take their account from the payment itself;
                            // GetBookkeepingAccount throws for CreditCard, so it must not be
                            // called here.
                            rp.BookkeepingAccount = payment.BookkeepingAccount;
                            break;

                        // Soldatix payments get no bookkeeping account.
                        case PaymentType.SoldatixBNPL:

                            rp.BookedPaymentId = payment.SoldatixBnplPayment.BookedPaymentId;
                            rp.TransactionId = payment.SoldatixBnplPayment.OrderReference;
                            break;

                        default:
                            // All remaining API types look up the account from settings by receipt
                            // payment type, which gives null for Exchange and for any enum value
                            // without a case there.
                            rp.BookkeepingAccount = GetBookkeepingAccount(payment.PaymentType);
                            break;
                    }

                    
                    payments.Add(rp);
                }
            }
            return payments;
        }

        /// <summary>
        /// Fills the card transaction from the receipt's card fields; only CardVendor comes from
        /// the payment, so two card payments on one receipt carry the same terminal data. Text
        /// amounts go through ToDec, which yields 0 on bad input. PwId joins two text fields, and
        /// string concatenation treats a null part as empty. TransactionType is the fixed text
        /// "Payment".
        /// </summary>
        private static BankCardTransaction GetBankCardTransaction(ReceiptEntry receipt, ReceiptPayment payment)
        {
            return new BankCardTransaction()
            {
                CardVendor = payment.ApplicationProviderName,
                AcquirerId = receipt.CardAcquirerId,
                ApprovalCode = null,
                AuthorizationMethod = null,
                AuthorizationResponder = null,
                BaseAmount = ToDec(receipt.CardMisc3),
                CardAuthInfo = receipt.CardAuthInfo,
                DccAmount = receipt.CardDccAmount,
                EmvAID = receipt.CardAID,
                EmvARC = null,
                EmvATC = null,
                EmvPSN = receipt.CardPSN,
                ExtraAmount = ToDec(receipt.CardMisc5),
                TotalAmount = ToDec(receipt.CardMisc4),
                CurrencySymbol = receipt.CardMisc2,
                DccCurrencyCode = receipt.CardDccCurrencyCode,
                DccCurrencyExponent = receipt.CardDccCurrencyExponent.ToString(),
                DccCurrencySymbol = receipt.CardDccCurrencySymbol,
                DccExchangeRate = receipt.CardDccExchangeRate,
                DccMarginRate = receipt.CardDccMarginRate,
                DccMerchantDisclaimer = null,
                EmvTSI = receipt.CardTSI,
                EmvTVR = receipt.CardTVR,
                MaskedPAN = receipt.CardCardNumber,
                EntryMode = receipt.CardEntryMode,
                FinancialInstitution = null,
                EncryptedInformation = null,
                InternalReference = null,
                MerchantId = receipt.CardMerchantId,
                ProductName = receipt.CardProduct,
                PwId = receipt.CardMisc7 + receipt.CardMisc8,
                DccCardholderDisclaimer = receipt.CardDccCardholderDisclaimer,
                RetrievalReference = null,
                ReversalReference = null,
                SPDHResponseCode = null,
                TerminalId = receipt.CardTerminalId,
                TransactionReference = null,
                TransactionResult = null,
                TransactionType = "Payment",
                VerificationMethod = receipt.CardVerificationMode,

                TransactionId = receipt.CardTransactionId,
                ReferenceNo = receipt.CardReferenceNo,
                RefundId = receipt.CardRefundId
            };

        }

        private static decimal ToDec(string s)
        {
            // Commas become dots before parsing with en-US rules, so "12,50" and "12.50" both give
            // 12.50. A value with both separators, such as "1,234.50", becomes "1.234.50" and
            // fails to parse. On failure or null input, TryParse leaves result at 0.
            decimal.TryParse((s ?? "").Replace(",", "."), NumberStyles.Any, new CultureInfo("en-US"), out decimal result);
            return result;
        }

        /// <summary>
        /// Adds one VAT row per rate key in TotalVAT, in the dictionary's enumeration order, each
        /// with the amount for that rate and an account from GetVatBookkeepingAccount.
        /// </summary>
        private static List<Vat> GetVats(ReceiptEntry receipt)
        {
            List<Vat> result = new List<Vat>();
            foreach (var vat in receipt.TotalVAT.Keys)
            {
                result.Add(new Vat()
                {
                    VatRate = vat,
                    BookkeepingAccount = GetVatBookkeepingAccount(vat),
                    TotalVat = receipt.TotalVAT[vat],
                    TotalAmount = receipt.TotalAmountIncVatForVat(vat)
                });
            }
            return result;
        }

        /// <summary>
        /// Settings default to 0, so an unconfigured account is sent as 0 rather than null; null is
        /// returned only for Exchange and for types without a case. CreditCard throws, and
        /// GetPayments reads card accounts from the payment instead.
        /// </summary>
        private static int? GetBookkeepingAccount(ReceiptPaymentEnum paymentType)
        {
            int? result = null;
            switch (paymentType)
            {
                case ReceiptPaymentEnum.Cash: result = Cashier.GetSetting<int>("AccountPaymentCash", 0); break;
                case ReceiptPaymentEnum.CashRefundSlip: result = Cashier.GetSetting<int>("AccountPaymentCashRefundSlip", 0); break;
                case ReceiptPaymentEnum.Check: result = Cashier.GetSetting<int>("AccountPaymentCheck", 0); break;
                case ReceiptPaymentEnum.Coupon: result = Cashier.GetSetting<int>("AccountPaymentCoupon", 0); break;
                case ReceiptPaymentEnum.Klarna: result = Cashier.GetSetting<int>("AccountPaymentKlarna", 0); break;
                case ReceiptPaymentEnum.Own0: result = Cashier.GetSetting<int>("AccountPaymentOwn0", 0); break;
                case ReceiptPaymentEnum.Own1: result = Cashier.GetSetting<int>("AccountPaymentOwn1", 0); break;
                case ReceiptPaymentEnum.Own2: result = Cashier.GetSetting<int>("AccountPaymentOwn2", 0); break;
                case ReceiptPaymentEnum.Own3: result = Cashier.GetSetting<int>("AccountPaymentOwn3", 0); break;
                case ReceiptPaymentEnum.Rounding: result = Cashier.GetSetting<int>("AccountRounding", 0); break;
                case ReceiptPaymentEnum.Exchange: result = null; break;
                case ReceiptPaymentEnum.CreditCard: throw new Exception("Use the right phuikking method!");
                case ReceiptPaymentEnum.InternalGiftCard: result = Cashier.GetSetting<int>("AccountPaymentInternalGiftcard", 0); break;
                case ReceiptPaymentEnum.Prepay: result = Cashier.GetSetting<int>("AccountPaymentPrepay", 0); break;
                case ReceiptPaymentEnum.ValueCard: result = Cashier.GetSetting<int>("AccountPaymentValueCard", 0); break;
            }
            return result;
        }

        /// <summary>
        /// The rate must equal one of the four ArticleEntry rates exactly; any other rate gets a
        /// null account, and an unconfigured one gets 0.
        /// </summary>
        private static int? GetVatBookkeepingAccount(decimal vat)
        {
            int? result = null;
            if (vat == ArticleEntry.Vat0)
            {
                result = Cashier.GetSetting<int>("AccountOutputVat0", 0);
            }
            else if (vat == ArticleEntry.Vat1)
            {
                result = Cashier.GetSetting<int>("AccountOutputVat1", 0);
            }
            else if (vat == ArticleEntry.Vat2)
            {
                result = Cashier.GetSetting<int>("AccountOutputVat2", 0);
            }
            else if (vat == ArticleEntry.Vat3)
            {
                result = Cashier.GetSetting<int>("AccountOutputVat3", 0);
            }
            return result;
        }

        /// <summary>
        /// Gives the card kind for member card transactions; any type other than the four listed
        /// ones gets NotSet.
        /// </summary>
        private static MemberCardType GertMemberCardType(ReceiptPaymentEnum paymentType)
        {
            switch (paymentType)
            {
                case ReceiptPaymentEnum.CashRefundSlip: return MemberCardType.CashRefundSlip;
                case ReceiptPaymentEnum.InternalGiftCard: return MemberCardType.Gift;
                case ReceiptPaymentEnum.Prepay: return MemberCardType.PrePay;
                case ReceiptPaymentEnum.ValueCard: return MemberCardType.Value;
                default:
                    return MemberCardType.NotSet;
            }
        }

        /// <summary>
        /// No control unit is sent when the identity is blank. The control code is included only
        /// when the identity starts with "RIHTT", compared after ToUpper so letter case does not
        /// matter; otherwise it is null.
        /// </summary>
        private static ControlUnit GetControlUnit(ReceiptEntry receipt)
        {
            if (string.IsNullOrWhiteSpace(receipt.ControlBoxIdentity))
                return null;

            return new ControlUnit()
            {
                UnitId = receipt.ControlBoxIdentity,
                ControlCode = receipt.ControlBoxIdentity.ToUpper().StartsWith("RIHTT") ? receipt.ControlID : null
            };

        }

        /// <summary>
        /// Returns at most one recipient, and none without a non-blank SendReceiptTo. When both the
        /// email and SMS flags are set, email is chosen.
        /// </summary>
        private static List<Recipient> GetRecipients(ReceiptEntry receipt)
        {
            var result = new List<Recipient>();

            if (receipt.SendReceiptAsEmail && !string.IsNullOrWhiteSpace(receipt.SendReceiptTo))
            {
                result.Add(new Recipient()
                { 
                    EmailAddress = receipt.SendReceiptTo,
                    Carrier = CarrierType.Email
                });
            }
            else if (receipt.SendReceiptAsSMS && !string.IsNullOrWhiteSpace(receipt.SendReceiptTo))
            {
                result.Add(new Recipient()
                {
                    MobilePhone = receipt.SendReceiptTo,
                    Carrier = CarrierType.SMS
                });
            }

            return result;
        }

        /// <summary>
        /// Returns five header and five footer lines from the legal data, with nulls replaced by
        /// empty strings so each group keeps five entries. The typed list is filled through
        /// collection-initializer Add calls, one per row type, and then converted with ToList.
        /// </summary>
        public static List<ReceiptTextRow> GetTextRows()
        {
            return new ReceiptTextRowList()
                    {

                        { TextRowType.Header, new List<string>() { Legal.ReceiptHeaderLine1 ?? "", Legal.ReceiptHeaderLine2 ?? "", Legal.ReceiptHeaderLine3 ?? "", Legal.ReceiptHeaderLine4 ?? "", Legal.ReceiptHeaderLine5 ?? ""} },
                        { TextRowType.Footer, new List<string>() { Legal.ReceiptFooterLine1 ?? "", Legal.ReceiptFooterLine2 ?? "", Legal.ReceiptFooterLine3 ?? "", Legal.ReceiptFooterLine4 ?? "", Legal.ReceiptFooterLine5 ?? ""} },
                    }.ToList();
        }
    }
}
