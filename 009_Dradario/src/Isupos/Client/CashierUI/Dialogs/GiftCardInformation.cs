/*
 * Looks up a card by number on the central service and shows its holder, balance and valid date;
 * on OK it checks the card and sets the payment fields. Search stores the card it finds, or leaves
 * null when the lookup fails. Accept refuses to close without a valid, unlocked card. The caller
 * may fill SearchCardNumber before showing the dialog, and the lookup then runs when the form
 * loads.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules;

namespace Dradario.Isupos.Client.CashierUI.Dialogs
{
    /// <summary>
    /// Looks up one of the shop's own cards (gift, prepay or value card) on the central service
    /// and, unless purchase is disabled, pays the receipt with it: PurchaseAmount (at most what
    /// the card has left), CardNumber and CardType are read after OK.
    /// </summary>
    public class GiftCardInformation : DialogForm
    {
        public readonly TextBox SearchCardNumber;
        private readonly Label cardInfo;
        private readonly TextBox amount;
        /// <summary>
        /// Set only by a successful Search and cleared at the start of each one, so Accept never
        /// sees a card left from an earlier number.
        /// </summary>
        private CashCardEntry card;

        public GiftCardInformation() : base(Translation.Manager.Tr("Presentkort"), 420)
        {
            AddLabel(Translation.Manager.Tr("Kortnummer"));
            SearchCardNumber = Add(new TextBox() { Name = "SearchCardNumber" }, 280);
            Button find = Add(new Button() { Name = "btnSearch", Text = Translation.Manager.Tr("Sök"), Height = 34 }, 120);
            find.Click += (s, e) => Search();
            cardInfo = AddLabel("");
            cardInfo.Name = "CardInfo";
            cardInfo.Height = 70;
            AddLabel(Translation.Manager.Tr("Belopp"));
            amount = Add(new TextBox() { Name = "Amount" }, 200);
            // With no accept button, Enter does not press OK before a card has been looked up.
            AcceptButton = null;
            ClientSize = new System.Drawing.Size(420, 340);
            Load += (s, e) => { if (SearchCardNumber.Text != "") Search(); };
        }

        public decimal PurchaseAmount
        {
            // Text that is not a number reads as 0; the text with dots turned into commas is tried
            // first.
            get { decimal d; return decimal.TryParse(amount.Text.Replace('.', ','), out d) || decimal.TryParse(amount.Text, out d) ? d : 0; }
            // Rewrites the box with two decimals, which is how Accept shows a lowered amount.
            set { amount.Text = value.ToString("0.00"); }
        }

        public string CardNumber { get; private set; }

        public ReceiptPaymentEnum CardType { get; private set; }

        /// <summary>Only the card lookup: the receipt is not paid.</summary>
        public void DisablePurchase()
        {
            amount.Enabled = false;
            // With OK hidden Accept cannot run, so CardNumber and CardType stay unset.
            btnOk.Visible = false;
            btnCancel.Text = Translation.Manager.Tr("Stäng");
        }

        private void Search()
        {
            card = null;
            CashCardResult result;
            try
            {
                result = AppsApi.GetCashCard(SearchCardNumber.Text.Trim());
            }
            catch (Exception ex)
            {
                // A failed connection leaves card null and shows the error message.
                cardInfo.Text = Translation.Manager.Tr("Kan inte ansluta till Apps") + ": " + ex.Message;
                return;
            }
            if (result == null || !result.Success || result.Card == null)
            {
                cardInfo.Text = Translation.Manager.Tr("Kortet finns inte");
                return;
            }
            card = result.Card;
            // Holder name on the first line, then the balance as currency and the valid date in
            // short date form.
            cardInfo.Text = string.Format("{0} {1}\r\n{2}: {3:C}\r\n{4}: {5:d}", card.FirstName, card.LastName,
                Translation.Manager.Tr("Kvar på kortet"), card.CreditLeft, Translation.Manager.Tr("Giltigt till"), card.DateValid);
        }

        protected override bool Accept()
        {
            if (card == null)
            {
                cardInfo.Text = Translation.Manager.Tr("Sök fram ett kort först");
                return false;
            }
            if (!card.IsValid || card.Locked)
            {
                cardInfo.Text = Translation.Manager.Tr("Kortet är inte giltigt");
                return false;
            }
            // A card with a credit limit cannot pay more than it has left.
            if (card.CreditLimitEnabled && PurchaseAmount > card.CreditLeft)
                PurchaseAmount = card.CreditLeft;
            // By this point a card with a credit limit has had its amount lowered: 200 typed with
            // 150 left becomes 150.00. The card number is the trimmed text of the search box at
            // OK.
            CardNumber = SearchCardNumber.Text.Trim();
            // Gift cards pay as internal gift card and prepay cards as prepay; any other type pays
            // as value card.
            switch (card.MemberCardType)
            {
                case MemberCardTypeEnum.Gift: CardType = ReceiptPaymentEnum.InternalGiftCard; break;
                case MemberCardTypeEnum.Prepay: CardType = ReceiptPaymentEnum.Prepay; break;
                default: CardType = ReceiptPaymentEnum.ValueCard; break;
            }
            return true;
        }
    }
}
