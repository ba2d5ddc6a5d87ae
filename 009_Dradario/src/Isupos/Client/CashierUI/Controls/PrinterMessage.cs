/*
 * Defines three item types for combo boxes. Each one pairs the text shown to the user with the
 * value behind it: a VAT type, an account number or an article type. Each overrides ToString,
 * which a WinForms ComboBox uses for the item's label unless DisplayMember is set.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// VAT entry used in combobox
    /// </summary>
    public class DropDownVatEntry
    {
        /// <summary>
        /// Leaves Text null and VatType at its enum default, so ToString returns null until Text is
        /// assigned.
        /// </summary>
        public DropDownVatEntry() { }

        public DropDownVatEntry(string text, Dradario.Isupos.Client.Base.Data.Article.ArticleVatType vatType)
        {
            Text = text;
            VatType = vatType;
        }

        /// <summary>
        /// Text that will be displayed i ui
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// VAT Type
        /// </summary>
        public Base.Data.Article.ArticleVatType VatType { get; set; }
        /// <summary>
        /// Actual VAT
        /// </summary>
        public decimal Vat
        {
            // Computed on every read and never stored, so it always follows the current VatType.
            get
            {
                // Looks up the rate for the type through ArticleEntry.GetVat rather than keeping a
                // rate in this entry.
                return Base.Data.Article.ArticleEntry.GetVat(VatType);
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// account entry used in combobox
    /// </summary>
    public class DropDownAccountEntry
    {
        public DropDownAccountEntry() { }

        public DropDownAccountEntry(string text, int account)
        {
            Text = text;
            Account = account;
        }

        /// <summary>
        /// Text that will be displayed i ui
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// account number..
        /// </summary>
        public int Account { get; set; }

        public override string ToString()
        {
            // Puts the account number first, so account 3010 with text "Sales" shows as "3010 :
            // Sales".
            return string.Format("{0} : {1}", Account, Text);
        }
    }

    public class DropDownArticleTypeEntry
    {
        /// <summary>
        /// Sets no label, so Text stays null and ToString returns null until Text is assigned.
        /// </summary>
        public DropDownArticleTypeEntry() { }

        /// <summary>
        /// Derives Text from the article type only here, so a later change to ArticleType does not
        /// update the label.
        /// </summary>
        public DropDownArticleTypeEntry(Base.Data.Article.ArticleTypeEnum articleType)
        {
            ArticleType = articleType;
            // Each case passes a fixed Swedish source string through Translation.Manager.Tr, so
            // the label comes out in the current language.
            switch (articleType)
            {
                case Base.Data.Article.ArticleTypeEnum.Coupon:
                    Text = Translation.Manager.Tr("Kupong");
                    break;
                case Base.Data.Article.ArticleTypeEnum.Debit:
                    Text = Translation.Manager.Tr("Debitkort");
                    break;
                case Base.Data.Article.ArticleTypeEnum.GiftCard:
                    Text = Translation.Manager.Tr("Presentkort");
                    break;
                case Base.Data.Article.ArticleTypeEnum.Goods:
                    Text = Translation.Manager.Tr("Vara");
                    break;
                case Base.Data.Article.ArticleTypeEnum.Prepay:
                    Text = Translation.Manager.Tr("Handpenning");
                    break;
                case Base.Data.Article.ArticleTypeEnum.Service:
                    Text = Translation.Manager.Tr("Tjänst");
                    break;
                case Base.Data.Article.ArticleTypeEnum.ValueCard:
                    Text = Translation.Manager.Tr("Värdekort");
                    break;
                case Base.Data.Article.ArticleTypeEnum.GoodsMarginProfit:
                    Text = Translation.Manager.Tr("Marginalvinstvara");
                    break;
                case Base.Data.Article.ArticleTypeEnum.CommissionSale:
                    Text = Translation.Manager.Tr("Kommissionsförsäljningsvara");
                    break;
                case Base.Data.Article.ArticleTypeEnum.ArticleSet:
                    Text = Translation.Manager.Tr("Artikelset");
                    break;
                // Catches any enum value not listed above and gives it the general fallback label
                // instead of leaving Text null.
                default:
                    Text = Translation.Manager.Tr("Övrig");
                    break;
            }
        }

        /// <summary>
        /// Text that will be displayed i ui
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Articletype
        /// </summary>
        public Base.Data.Article.ArticleTypeEnum ArticleType { get; set; }
   
        /// <summary>
        /// Returns the translated label set by the constructor, or whatever was assigned to Text
        /// later.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

}
