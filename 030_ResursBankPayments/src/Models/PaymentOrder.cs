using System;
using System.Collections.Generic;
using System.Linq;

namespace ResursBankPayments.Models
{
    public class PaymentOrder
    {
        /// <summary>
        /// At least one line is required because payment-method lookup reads the first line's
        /// amount.
        /// </summary>
        public PaymentOrder(IEnumerable<PaymentOrderLine> paymentOrderLines, PaymentCustomer customer)
        {
            if (paymentOrderLines == null || !paymentOrderLines.Any())
            {
                throw new ArgumentException("Needs at least one item", nameof(paymentOrderLines));
            }

            // The null check here can never fire, as the check above already throws on null.
            OrderLines = paymentOrderLines ?? throw new ArgumentNullException(nameof(paymentOrderLines));
            Customer = customer;
        }
        
        public IEnumerable<PaymentOrderLine> OrderLines { get; }
        /// <summary>
        /// Never assigned, so it is always null.
        /// </summary>
        public string CustomerNumber { get; }
        
        public PaymentCustomer Customer { get; }
        public decimal GetTotalAmount()
        {
            // Sum of all lines; OrderLines is never null after construction, so the fallback 0 is
            // not reached. Example: lines of 100.00 and 49.50 give 149.50.
            return OrderLines?.Sum(x => x.AmountIncludingVat) ?? 0;
        }
    }
    
    /// <summary>
    /// Validation runs only through this constructor; default(PaymentCustomer) skips it and carries
    /// null strings.
    /// </summary>
    public readonly struct PaymentCustomer
    {
        public PaymentCustomer(bool governmentIdRequired, string governmentId, string customerType, string mobilePhone, string email, string name)
        {
            // Government id may be empty only when it is not required, which also selects the
            // general method list instead of a customer lookup.
            if (governmentIdRequired && string.IsNullOrEmpty(governmentId))
            {
                throw new ArgumentException("'governmentId' cannot be null or empty.", nameof(governmentId));
            }
            if (string.IsNullOrEmpty(customerType))
            {
                throw new ArgumentException("'customerType' cannot be null or empty.", nameof(customerType));
            }
            
            if (string.IsNullOrEmpty(mobilePhone))
            {
                throw new ArgumentException("mobilePhone cannot be null or empty");
            }

            GovernmentIdRequired = governmentIdRequired;
            GovernmentId = governmentId;
            CustomerType = customerType;
            MobilePhone = mobilePhone;
            Email = email;
            Name = name;

        }
        public bool GovernmentIdRequired { get; }
        public string GovernmentId { get; }
        public string CustomerType { get; }
        
        public string MobilePhone { get; }
        public string Email { get; }
        /// <summary>
        /// Kept out of JSON so the name is shown on the form but not sent with the order.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Name { get; }
    }
    
    public struct PaymentOrderLine
    {
        /// <summary>
        /// Purchased item that should be sent to middle DLL server
        /// Upon retrieving the payment options, only the amount of the first order line is sent
        /// to determine the max amount that is payable; multiple lines are not supported in that call.
        /// </summary>
        /// <param name="amountIncludingVat"></param>
        /// <param name="quantityUnit"></param>
        /// <param name="quantity"></param>
        /// <param name="vatRate"></param>
        /// <param name="lineType"></param>
        /// <param name="reference"></param>
        /// <param name="description"></param>
        public PaymentOrderLine(decimal amountIncludingVat, string quantityUnit, decimal quantity, decimal vatRate,
            string lineType, string reference, string description)
        {
            AmountIncludingVat = amountIncludingVat;
            QuantityUnit = quantityUnit;
            Quantity = quantity;
            VatRate = vatRate;
            LineType = lineType;
            Reference = reference;
            Description = description;
        }
        
        /// <summary>
        /// The amount including vat
        /// </summary>
        public decimal AmountIncludingVat { get; private set; }
        /// <summary>
        /// Unit of quantity
        /// </summary>
        public string QuantityUnit { get; private set; }
        /// <summary>
        /// Quantity
        /// </summary>
        public decimal Quantity { get; private set; }
        /// <summary>
        ///  Vat rate as percentage 
        /// </summary>
        public decimal VatRate { get; private set; }
        /// <summary>
        /// Line type
        /// </summary>
        public string LineType { get; private set; }
        /// <summary>
        /// Unique reference for the orderline/SKU
        /// </summary>
        public string Reference { get; private set; }
        /// <summary>
        /// Description of orderline
        /// </summary>
        public string Description { get; private set; }
    }
}
