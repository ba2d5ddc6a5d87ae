/*
 * Decides which payment methods are allowed for the current receipt and hands the result to a
 * single registered callback. Validate starts from everything allowed. Only when JDE is enabled
 * does it restrict a receipt that contains an article-control goods line to order payment. When
 * JDE is disabled, no callback runs at all.
 */
namespace Dradario.Isupos.Client.Base.Modules.Payments
{
    using Dradario.Isupos.Client.Base.Data.Article;
    using System;
    using System.Linq;

    public class PaymentAccessRightManager
    {
        /// <summary>
        /// Only one callback is held; registering another replaces it.
        /// </summary>
        private static Action<PaymentAccessRight> validationAction;

        public static void Validation(Action<PaymentAccessRight> a)
        {
            validationAction = a;
        }

        public static void Validate()
        {
            // This is the result when no article-control line is present: every method is allowed.
            var access = new PaymentAccessRight(true);

            if (Cashier.JDE.IsEnabled)
            {
                if (Cashier.DS.CurrentReceipt.Articles.Any(e => e.GoodsType == ArticleGoodsType.ArticleControl))
                {
                    // Example: a receipt with one article-control line gets every flag false
                    // except AllowOrder.
                    access = new PaymentAccessRight(false) { AllowOrder = true };
                }

                // Nothing happens if no callback was registered through Validation.
                validationAction?.Invoke(access);
            }
        }
    }

    public class PaymentAccessRight
    {
        /// <summary>
        /// The parameterless constructor leaves every flag false, the same as passing false to the
        /// other constructor.
        /// </summary>
        public PaymentAccessRight() { }

        public PaymentAccessRight(bool setAllTo)
        {
            AllowCash = setAllTo;
            AllowCard = setAllTo;
            AllowDebit = setAllTo;
            AllowValuecard = setAllTo;
            AllowOther = setAllTo;
            AllowCoupon = setAllTo;
            AllowOrder = setAllTo;
            AllowOwn0 = setAllTo;
            AllowOwn1 = setAllTo;
            AllowOwn2 = setAllTo;
            AllowOwn3 = setAllTo;
            AllowCheck = setAllTo;
            AllowBriljant = setAllTo;
            AllowInvoice = setAllTo;
            AllowKlarna = setAllTo;
        }

        public bool AllowCash { get; set; }
        public bool AllowCard { get; set; }
        public bool AllowDebit { get; set; }
        public bool AllowValuecard { get; set; }
        public bool AllowOther { get; set; }
        public bool AllowCoupon { get; set; }
        public bool AllowOrder { get; set; }
        public bool AllowOwn0 { get; set; }
        public bool AllowOwn1 { get; set; }
        public bool AllowOwn2 { get; set; }
        public bool AllowOwn3 { get; set; }
        public bool AllowCheck { get; set; }
        public bool AllowBriljant { get; set; }
        public bool AllowInvoice { get; set; }
        public bool AllowKlarna { get; set; }
    }
}
