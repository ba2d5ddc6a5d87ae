/*
 * Keeps a local SQLite copy of incoming orders and tracks which ones were printed and which raised
 * a user notification. The single instance is built when the class is first used: it opens the
 * database file under the settings data path and runs the schema migrations. AddOrder inserts or
 * updates an order by number, then rereads it. If the order matches the configured types, statuses
 * and payment rule and was not yet notified, AddOrder posts a message on MessageBus and flags the
 * order. Each method opens and closes its own connection, the list properties return only orders
 * modified within the last three days, and LastModifiedDate reports the newest stored change time.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    public class Database
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The static initializer creates the instance, so the database is opened and migrated on
        /// first use of Database; a failure there is logged and the instance exists anyway.
        /// </summary>
        private static Database _instance = new Database();

        public static Database Instance => _instance;

        /// <summary>
        /// A URI-form connection string pointing at local.db in the settings data folder; reading
        /// it calls DataPath, which may create that folder.
        /// </summary>
        private string DbPath => "URI=file:" + ApplicationSettings.DataPath + "\\local.db";

        private Database()
        {
            // Init, create and migrate
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
                {
                    con.Open();
                    DatabaseMigrationManager.RunMigrations(con);
                }
            }
            catch(Exception ex)
            {
                log.Fatal(ex);
            }
        }

        public void AddOrder(OrderInfoDto row)
        {
            using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
            {
                con.Open();

                // Order numbers are unique in the table, so this chooses between update and
                // insert. The update leaves Printed, PrintedDate and Notified alone, so an order
                // that was already printed or notified stays that way when it changes again.
                if (this.OrderExists(con, row.OrderNumber))
                {
                    log.DebugFormat($"Updating order: {row.OrderNumber}");
                    this.UpdateOrder(con, row);
                }
                else
                {
                    log.DebugFormat($"Adding order: {row.OrderNumber}");
                    this.InsertOrder(con, row);
                }
            }

            // Check if notification has not been sent
            var order = this.GetOrder(row.OrderNumber);

            // The order is reread from the database rather than taken from row, so the stored
            // Notified flag and enum values are the ones checked. All four conditions must hold:
            // an order whose type or status is not in the settings lists is stored but not
            // announced, unless a later AddOrder brings it into them.
            if(order != null && !order.Notified && 
                ApplicationSettings.Instance.OrderStatuses.Contains(order.OrderStatus) && 
                ApplicationSettings.Instance.OrderTypes.Contains(order.OrderType) &&
                this.ValidatePayedOnly(order.PaymentStatus))
            {
                // Notify user
                MessageBus.Instance.Notify(new NewAppsOrder() { CustomerName = order.CustomerName, OrderNumber = order.OrderNumber});
                // Flagging right after the notify means each order is announced at most once
                // through this path, even when AddOrder sees the same order again.
                this.MarkOrderAsNotified(order.OrderNumber);
            }
        }

        /// <summary>
        /// Narrows anything only when ManageOnlyPaidOrders is on; then a known status other than
        /// Paid fails and a null status passes. With the setting off, every status passes.
        /// </summary>
        private bool ValidatePayedOnly(FenviFen.OrderPayment.PaymentStatus? paymentStatus)
        {
            if (ApplicationSettings.Instance.ManageOnlyPaidOrders)
            {
                if (paymentStatus.HasValue &&
                    paymentStatus.Value != FenviFen.OrderPayment.PaymentStatus.Paid)
                {
                    return false;
                }
            }

            return true;
        }

        private bool OrderExists(SQLiteConnection con, int orderNumber)
        {
            var result = false;

            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                cmd.CommandText = "SELECT COUNT(OrderNumber) FROM Orders WHERE OrderNumber = @OrderNumber";

                cmd.Parameters.AddWithValue("@OrderNumber", orderNumber);
                cmd.Prepare();

                // COUNT is 0 or 1 because OrderNumber is unique, and Convert.ToBoolean turns any
                // nonzero value into true.
                result = Convert.ToBoolean(cmd.ExecuteScalar());
            }

            return result;
        }

        private void InsertOrder(SQLiteConnection con, OrderInfoDto row)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                // Notified is written as a literal 0 and Printed as false, so a new row starts
                // unprinted and unannounced.
                cmd.CommandText = @"
INSERT INTO Orders (
    OrderNumber, 
    OrderType, 
    OrderStatus, 
    CustomerName, 
    TotalIncVat, 
    MemberNumber, 
    IncomingDate, 
    Printed,
    ModifiedDate,
    Notified,
    PaymentStatus
)
VALUES (
    @OrderNumber,
    @OrderType,
    @OrderStatus,    
    @CustomerName,
    @TotalIncVat,
    @MemberNumber,
    @IncomingDate,
    @Printed,
    @ModifiedDate,
    0,
    @PaymentStatus
)
";

                // Save
                cmd.Parameters.AddWithValue("@OrderNumber", row.OrderNumber);
                cmd.Parameters.AddWithValue("@OrderType", row.Type);
                cmd.Parameters.AddWithValue("@OrderStatus", row.Status);
                cmd.Parameters.AddWithValue("@CustomerName", row.CustomerName);
                // InvariantCulture means an amount given as text, such as "12.50", is read with a
                // dot as the decimal point whatever the machine's culture.
                cmd.Parameters.AddWithValue("@TotalIncVat", Convert.ToDecimal(row.TotalInclVat, CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@MemberNumber", row.MemberNo);
                cmd.Parameters.AddWithValue("@IncomingDate", row.IncomingDate);
                cmd.Parameters.AddWithValue("@ModifiedDate", row.ModifiedDate);
                cmd.Parameters.AddWithValue("@PaymentStatus", row.PaymentStatus);

                // New orders should not be printed
                cmd.Parameters.AddWithValue("@Printed", false);

                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        private void UpdateOrder(SQLiteConnection con, OrderInfoDto row)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                // Overwrites every column except the key, Printed, PrintedDate and Notified with
                // the incoming values.
                cmd.CommandText = @"
UPDATE Orders
SET
    
    OrderType    = @OrderType,
    OrderStatus  = @OrderStatus,    
    CustomerName = @CustomerName, 
    TotalIncVat  = @TotalIncVat,
    MemberNumber = @MemberNumber, 
    IncomingDate = @IncomingDate, 
    ModifiedDate = @ModifiedDate,
    PaymentStatus = @PaymentStatus
WHERE
    OrderNumber = @OrderNumber
";

                // Save
                cmd.Parameters.AddWithValue("@OrderNumber", row.OrderNumber);
                cmd.Parameters.AddWithValue("@OrderType", row.Type);
                cmd.Parameters.AddWithValue("@OrderStatus", row.Status);
                cmd.Parameters.AddWithValue("@CustomerName", row.CustomerName);
                cmd.Parameters.AddWithValue("@TotalIncVat", Convert.ToDecimal(row.TotalInclVat, CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@MemberNumber", row.MemberNo);
                cmd.Parameters.AddWithValue("@IncomingDate", row.IncomingDate);
                cmd.Parameters.AddWithValue("@ModifiedDate", row.ModifiedDate);
                cmd.Parameters.AddWithValue("@PaymentStatus", row.PaymentStatus);

                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        public ICollection<Order> NonPrintedOrders
        {
            get
            {
                var result = new List<Order>();

                using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
                {
                    con.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        // Selects unprinted orders changed within the last three days, lowest
                        // order number first; the column order here must match the ordinals that
                        // MapOrder reads.
                        cmd.CommandText = @"
SELECT 
    OrderNumber, 
    OrderType, 
    OrderStatus,     
    CustomerName, 
    TotalIncVat, 
    MemberNumber, 
    IncomingDate, 
    Printed, 
    PrintedDate,
    ModifiedDate,
    Notified,
    PaymentStatus
FROM Orders 
WHERE
    Printed = 0 AND
    ModifiedDate > @ModifiedDate
ORDER BY OrderNumber
";

                        // The cutoff moves with the clock: at 12:00 it is 12:00 three days
                        // earlier, so an unprinted order not modified since then drops out of this
                        // list.
                        cmd.Parameters.AddWithValue("@ModifiedDate", DateTime.Now.AddDays(-3));

                        cmd.Prepare();

                        using (SQLiteDataReader sqlite_datareader = cmd.ExecuteReader())
                        {
                            while (sqlite_datareader.Read())
                            {
                                result.Add(this.MapOrder(sqlite_datareader));
                            }
                        }
                    }
                }

                return result;
            }
        }

        private Order MapOrder(SQLiteDataReader r)
        {
            // Reads by position, so every SELECT that feeds it lists the same twelve columns in
            // the same order. PrintedDate stays null until MarkOrderAsPrinted runs, and
            // PaymentStatus is null on rows stored before the migration added that column.
            Order order = new Order()
            {
                OrderNumber = r.GetInt32(0),
                OrderType = (FenviFen.Order.OrderType)r.GetInt32(1),
                OrderStatus = (FenviFen.Order.OrderStatus)r.GetInt32(2),
                CustomerName = r.GetString(3),
                TotalIncVat = r.GetDecimal(4),
                MemberNumber = r.GetString(5),
                IncomingDate = r.GetDateTime(6),
                Printed = r.GetBoolean(7),
                PrintedDate = r.IsDBNull(8) ? (DateTime?)null : r.GetDateTime(8),
                ModifiedDate = r.GetDateTime(9),
                Notified = r.GetBoolean(10),
                PaymentStatus = r.IsDBNull(11) ? (FenviFen.OrderPayment.PaymentStatus?)null : (FenviFen.OrderPayment.PaymentStatus)r.GetInt32(11)
            };

            return order;
        }

        public ICollection<Order> AllOrders
        {
            get
            {
                var result = new List<Order>();

                using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
                {
                    con.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        // Uses the same three-day window as NonPrintedOrders but includes printed
                        // orders, newest order number first.
                        cmd.CommandText = @"
SELECT 
    OrderNumber, 
    OrderType, 
    OrderStatus,     
    CustomerName, 
    TotalIncVat, 
    MemberNumber, 
    IncomingDate, 
    Printed, 
    PrintedDate,
    ModifiedDate,
    Notified,
    PaymentStatus
FROM Orders 
WHERE     
    ModifiedDate > @ModifiedDate
ORDER BY OrderNumber DESC
";
                        cmd.Parameters.AddWithValue("@ModifiedDate", DateTime.Now.AddDays(-3));

                        cmd.Prepare();

                        using (SQLiteDataReader sqlite_datareader = cmd.ExecuteReader())
                        {
                            while (sqlite_datareader.Read())
                            {
                                result.Add(this.MapOrder(sqlite_datareader));
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns null when no row matches; with the unique key at most one row comes back, so the
        /// loop assigns at most once.
        /// </summary>
        public Order GetOrder(int orderNumber)
        {
            Order result = null;
            using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
            {
                con.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    cmd.CommandText = @"
SELECT 
    OrderNumber, 
    OrderType, 
    OrderStatus,     
    CustomerName, 
    TotalIncVat, 
    MemberNumber, 
    IncomingDate, 
    Printed, 
    PrintedDate,
    ModifiedDate,
    Notified,
    PaymentStatus
FROM Orders 
WHERE     
    OrderNumber = @OrderNumber
";

                    cmd.Parameters.AddWithValue("OrderNumber", orderNumber);

                    cmd.Prepare();

                    using (SQLiteDataReader sqlite_datareader = cmd.ExecuteReader())
                    {
                        while (sqlite_datareader.Read())
                        {
                            result = MapOrder(sqlite_datareader);
                        }
                    }
                }
            }

            return result;
        }

        public string LastModifiedDate
        {
            get
            {
                // Formats the last sync time as an eight-digit date, a literal T and a six-digit
                // time with no separators.
                return string.Format("{0:yyyyMMdd}T{0:HHmmss}", this.GetLastSync());
            }
        }

        private DateTime GetFirstSync()
        {
            DateTime result;

            using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
            {
                con.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    cmd.CommandText = @"SELECT SyncDate FROM SyncInfo WHERE Name = 'FIRST-SYNC'";

                    // FIRST-SYNC is seeded by the migrations on first run; if it is absent or
                    // cannot be parsed, the current time is used.
                    if (!DateTime.TryParse(cmd.ExecuteScalar() as string, out result))
                    {
                        result = DateTime.Now;
                    }
                }
            }

            return result;
        }

        private DateTime GetLastSync()
        {
            DateTime result;

            using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
            {
                con.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    cmd.CommandText = @"SELECT MAX(ModifiedDate) FROM Orders";

                    // An empty Orders table makes MAX return NULL. The "as string" cast turns that
                    // into null, so TryParse fails and the first-sync time is used instead.
                    if (!DateTime.TryParse(cmd.ExecuteScalar() as string, out result))
                    {
                        result = this.GetFirstSync();
                    }
                }
            }

            return result;
        }

        public void MarkOrderAsPrinted(int orderNumber)
        {
            using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
            {
                con.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    // Setting Printed removes the order from NonPrintedOrders, and PrintedDate
                    // records the local time of marking.
                    cmd.CommandText = @"UPDATE Orders SET Printed = 1, PrintedDate = @PrintedDate WHERE OrderNumber = @OrderNumber";

                    cmd.Parameters.AddWithValue("@OrderNumber", orderNumber);
                    cmd.Parameters.AddWithValue("@PrintedDate", DateTime.Now);

                    cmd.Prepare();
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void MarkOrderAsNotified(int orderNumber)
        {
            using (SQLiteConnection con = new SQLiteConnection(this.DbPath))
            {
                con.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    // Only the flag changes; AddOrder calls this right after posting the
                    // notification.
                    cmd.CommandText = @"UPDATE Orders SET Notified = 1 WHERE OrderNumber = @OrderNumber";

                    cmd.Parameters.AddWithValue("@OrderNumber", orderNumber);

                    cmd.Prepare();
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
