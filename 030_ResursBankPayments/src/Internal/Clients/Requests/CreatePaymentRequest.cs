/*
 * Builds the create-payment request body. The constructor copies the request ID and method ID,
 * maps the public PaymentOrder model into the internal ResursOrder, line and customer classes, and
 * attaches metadata. The two static Map overloads do the conversion: one for the order and its
 * lines, one for the optional customer. The classes after it are plain settable shapes with no
 * logic.
 */
using ResursBankPayments.Models;
using System;
using System.Linq;
using System.Collections.Generic;

namespace ResursBankPayments.Internal.Clients.Requests
{
    using M = Models;
    internal class CreatePaymentRequest
    {
        /// <summary>
        /// A null order throws NullReferenceException inside Map when OrderLines is read.
        /// </summary>
        public CreatePaymentRequest(Guid requestId, string paymentMethodId, M.PaymentOrder order)
        {
            RequestId = requestId;
            PaymentMethodId = paymentMethodId;
            Order = Map(order);
            MetaData = new MetaData();
        }

        public Guid RequestId { get; }
        public string PaymentMethodId{ get; }
        public ResursOrder Order{ get; }
        public MetaData MetaData{ get; }

        static ResursOrder Map(M.PaymentOrder order)
        {
            // Select is deferred, so the lines are built each time Lines is enumerated, such as at
            // serialization, and read the source lines as they are at that moment; a null
            // OrderLines throws ArgumentNullException here.
            var lines = order.OrderLines.Select(ol => new OrderLine()
            {
                AmountIncludingVat = ol.AmountIncludingVat,
                Description = ol.Description,
                LineType = ol.LineType,
                Quantity = ol.Quantity,
                QuantityUnit = ol.QuantityUnit,
                Reference = ol.Reference,
                VatRate = ol.VatRate
            });
            // Reference is not set and stays null.
            return new ResursOrder()
            {
                Lines = lines,
                CustomerNumber = order.CustomerNumber,
                Customer = Map(order.Customer),
            };
        }

        /// <summary>
        /// Takes a nullable struct: with no value the order gets a null Customer, otherwise four
        /// fields are copied; DeliveryAddress is never filled.
        /// </summary>
        static ResursCustomer Map(PaymentCustomer? customer)
        {
            if(customer == null)
            {
                return null;
            }
            var c = customer.Value;
            return new ResursCustomer()
            {
                CustomerType = c.CustomerType,
                Email = c.Email,
                GovernmentId = c.GovernmentId,
                MobilePhone= c.MobilePhone
            };
        }
    }

    internal class ResursOrder
    {
        public string Reference { get; set; }
        public IEnumerable<OrderLine> Lines { get; set; }
        public string CustomerNumber { get; set; }
        public ResursCustomer Customer { get; set; }
    }

    internal class ResursCustomer
    {
        public string GovernmentId { get; set; }
        public string CustomerType { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public Deliveryaddress DeliveryAddress { get; set; }
    }

    internal class Deliveryaddress
    {
        public string AddressRow1 { get; set; }
        public string PostalArea { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string AddressRow2 { get; set; }
    }

    internal class OrderLine
    {
        public decimal AmountIncludingVat { get; set; }
        public string QuantityUnit { get; set; }
        public decimal Quantity { get; set; }
        public decimal VatRate { get; set; }
        public string LineType { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
    }

    internal class MetaData
    {
        public MetaData()
        {
            // Creator has only a getter, so each MetaData carries this fixed value.
            Creator = "TEST user";
        }
        public string Creator { get; }
    }
}
