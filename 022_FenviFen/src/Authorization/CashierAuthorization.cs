namespace FenviFen.Authorization {
    /// <summary>
    /// Cashier permission flags; implementers must allow each to be set independently.
    /// </summary>
    public interface CashierAuthorization {
        // När det är true (aktivt) så får kassören rätt att använda "lägg på lappen" funktionen
        bool CashCard {
            get;
            set;
        }
        bool Customers {
            get;
            set;
        }
    }
}
