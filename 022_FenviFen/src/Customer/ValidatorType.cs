/*
 * Enumerates five validator kinds; Central has value zero and is the default.
 */
namespace FenviFen.Customer {
    public enum ValidatorType {
        Central,
        Fortnox,
        Visma,
        Textalk,
        Starweb
    }
}
