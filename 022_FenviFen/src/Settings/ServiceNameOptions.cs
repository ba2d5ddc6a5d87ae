/*
 * Selectable service names, each with a display label; values start at one, so a default zero
 * matches no member.
 */
using System.ComponentModel.DataAnnotations;

namespace FenviFen.Settings
{
    public enum ServiceNameOptions
    {
        [Display(Name = "Service")]
        Service = 1,
        [Display(Name = "Booking")]
        Booking = 2,
        [Display(Name = "Tilldelning")]
        Assignment = 3,
        [Display(Name = "Serve it")]
        ServeIt = 4
    }
}
