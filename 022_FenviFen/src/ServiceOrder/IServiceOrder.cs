/*
 * Extends the generic order contract with service fields: a note, an issue description, the
 * serviced object and its reference, and who performed the work.
 */
using FenviFen.Order;
using System.ComponentModel;

namespace FenviFen.ServiceOrder
{
    public interface IServiceOrder<T> : IOrder<T> where T : IOrderArticle
    {
        // service specifik
        [DisplayName("Observation")]
        string ServiceNote { get; set; }

        [DisplayName("Beskrivning")]
        string IssueDescription { get; set; }

        #region Object
        string ServiceObject { get; set; }
        string ServiceObjectRef { get; set; }
        #endregion
        #region booking
        /// <summary>
        /// Integer id of an original service, grouped under booking.
        /// </summary>
        int OriginalServiceId { get; set; }
        #endregion
        string PerformedBy { get; set; }
    }
}
