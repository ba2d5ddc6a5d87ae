/*
 * Contracts for orders in the Fortnox shape: article rows, a summary per order, a page of
 * summaries and a full order that holds its rows. The generic parameters let the list and the
 * order carry any concrete summary or row type while callers still reach the interface members.
 * Every member is settable, so an implementation can be filled one field at a time, and most
 * trailing comments give the matching Fortnox field name.
 */
using FenviFen.Discount;
using System.Collections.Generic;

namespace FenviFen.Fortnox {
    public interface IFortnoxOrderArticle {
        string ArticleNumber { get; set; } // ArticleNumber
        string ArticleName { get; set; } // Description
        decimal Price { get; set; } // Price
        decimal Quantity { get; set; } // Quantity
        decimal DeliveredQuantity { get; set; } // Delivered
        decimal Vat { get; set; }
        decimal TotalPrice { get; set; } // TotalPrice
        decimal Discount { get; set; } // Discount
        DiscountType DiscountType { get; set; }
        string Unit { get; set; } // Unit
        bool AddedInCashRegister { get; set; }
        /// <summary>
        /// Kept apart from ArticleName, whose trailing comment names the Description field.
        /// </summary>
        string Description { get; set; }
    }

    /// <summary>
    /// Holds a subset of IFortnoxOrder's header fields and no article rows.
    /// </summary>
    public interface IFortnoxOrderInfo {
        int OrderNumber { get; set; } // OrderNumber
        bool Canceled { get; set; } // Cancelled

        string CustomerNumber { get; set; } // Number
        string CustomerName { get; set; } // CustomerName
        /// <summary>
        /// Dates are held as text rather than DateTime, so their format is whatever the
        /// implementation stores.
        /// </summary>
        string OrderDate { get; set; } // OrderDate
        string DeliveryDate { get; set; } // DeliveryDate
        decimal TotalInclVat { get; set; } // Total
    }

    /// <summary>
    /// T is bound to IFortnoxOrderInfo so every page exposes the common summary fields; CurrentPage
    /// and TotalPages place this page within the paged results.
    /// </summary>
    public interface IFortnoxOrderList<T> where T : IFortnoxOrderInfo {
        List<T> Orders { get; set; }
        int CurrentPage { get; set; }
        int TotalPages { get; set; }
    }

    /// <summary>
    /// T is bound to IFortnoxOrderArticle so Articles holds rows of any concrete type that
    /// implements it.
    /// </summary>
    public interface IFortnoxOrder<T> where T : IFortnoxOrderArticle {
        int OrderNumber { get; set; } // OrderNumber
        bool Canceled { get; set; } // Cancelled

        string CustomerNumber { get; set; } // CustomerNumber
        string CustomerName { get; set; } // CustomerName
        string OrderDate { get; set; } // OrderDate
        string DeliveryDate { get; set; } // DeliveryDate
        decimal TotalInclVat { get; set; } // Total
        decimal TotalVat { get; set; } // TotalVAT 
        decimal TotalToPay { get; set; } // TotalToPay
        string OurReference { get; set; } // OurReference
        string YourReference { get; set; } // YourReference
        string YourOrderNumber { get; set; } // YourOrderNumber
        string OrganisationNumber { get; set; } // OrganisationNumber
        decimal RoundOff { get; set; } // RoundOff
        string Remarks { get; set; } // Remarks
        bool VATIncluded { get; set; } // VATIncluded
        decimal AdminFee { get; set; } // AdministrationFee
        decimal Freight { get; set; } // Freight
        bool Deliverable { get; set; } // Deliverable

        List<T> Articles { get; set; }
    }
}
