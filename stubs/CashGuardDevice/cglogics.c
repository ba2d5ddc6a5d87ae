/*
 * Stand-in for cglogics.dll, the native library of the CashGuard cash machine that part 011
 * (Dradario.BRIBERA.CashGuard.Functions) imports. Built as libcglogics.so, it keeps the machine's
 * state in memory: the cash inserted in the current transaction, the cash held for change and the
 * registered callbacks. The run feeds cash, sets the float and cancels a payment through the
 * cgStandIn_* exports (wrapped by CashGuardDevice.StandIn). It exports the entry points the
 * program calls through Dradario.Bribera.Client.Component.CashGuard.Integration.
 *
 * Amounts are in hundredths. Results: 0 OK, 2 refused (not initialised / not logged in / bad
 * argument), 3 amount due not reached, 4 payment cancelled at the machine, 8 not enough cash for
 * change. Status callback codes: 0 ready, 1 busy, 2 error, 3 no cash.
 */
#include <stdio.h>
#include <string.h>

typedef void (*status_call)(int amount, short status, short mode);
typedef void (*error_call)(int errorCode, char *errorText, char *extInfo);
typedef void (*level_warning_call)(short warningType, int denomination, short numberOf, char *typeString,
                                   char *denominationString, char *warningMessage, char *extInfo);
typedef void (*cash_session_call)(short infoType, int amount, char *extInfo);

#define CG_OK 0
#define CG_REFUSED 2
#define CG_AMOUNT_NOT_REACHED 3
#define CG_CANCELLED 4
#define CG_NO_CHANGE 8
#define MESSAGE_SIZE 255 /* the callers' message buffers hold 255 bytes */

static int initialized, logged_in, cancel_next;
static int inserted, last_inserted, level;
static char port[64], cash_register[64], cashier[64];
static status_call on_status;
static error_call on_error;

static short set_message(char *message, short result, const char *text)
{
    if (message)
        snprintf(message, MESSAGE_SIZE, "%s", text);
    return result;
}

static void report_status(short status)
{
    if (on_status)
        on_status(inserted, status, 0);
}

static void report_error(int code, const char *text, const char *ext)
{
    if (on_error)
        on_error(code, (char *)text, (char *)ext);
}

/* ---- control exports for the run ---- */

/* A fresh machine: holds `cashForChange` for change, nothing inserted, no cancel pending. */
void cgStandIn_setup(int cashForChange)
{
    level = cashForChange;
    inserted = last_inserted = cancel_next = 0;
}

/* The customer feeds cash into the acceptor. */
void cgStandIn_insert(int amount)
{
    inserted += amount;
    last_inserted = amount;
    report_status(0);
}

/* The customer presses cancel at the machine: the next payment ends cancelled. */
void cgStandIn_cancelNextPayment(void)
{
    cancel_next = 1;
}

/* ---- cglogics entry points ---- */

short registerEvents3CG(status_call status, error_call error, level_warning_call warning,
                        cash_session_call session, char *message)
{
    (void)warning;
    (void)session;
    (void)message;
    on_status = status;
    on_error = error;
    return CG_OK;
}

/* portSettings: "Type:RS232;Name:<port>" */
short initCG(char *portSettings, char *initSettings, char *message)
{
    (void)initSettings;
    const char *name = portSettings ? strstr(portSettings, "Name:") : NULL;
    if (!name || !name[5] || name[5] == ';')
        return set_message(message, CG_REFUSED, "No port in the port settings");
    snprintf(port, sizeof port, "%s", name + 5);
    initialized = 1;
    return set_message(message, CG_OK, "");
}

short exitCG(char *message)
{
    initialized = logged_in = 0;
    return set_message(message, CG_OK, "");
}

short loginStrCG(char *cashRegId, char *cashierId, char *message)
{
    if (!initialized)
        return set_message(message, CG_REFUSED, "CashGuard is not initialised");
    if (!cashRegId || !*cashRegId || !cashierId || !*cashierId)
        return set_message(message, CG_REFUSED, "Cash register and cashier are required");
    snprintf(cash_register, sizeof cash_register, "%s", cashRegId);
    snprintf(cashier, sizeof cashier, "%s", cashierId);
    logged_in = 1;
    return set_message(message, CG_OK, "");
}

short logoutCG(char *message)
{
    if (!logged_in)
        return set_message(message, CG_REFUSED, "Nobody is logged in");
    logged_in = 0;
    return set_message(message, CG_OK, "");
}

/*
 * The amount due is paid from the cash inserted: the change comes out of the cash held for change
 * and the inserted cash goes into the machine. A cancelled payment hands the inserted cash back.
 */
short amountDueCG(int amountDue, char *transactId, int *amountRest, char *message)
{
    char text[MESSAGE_SIZE];
    if (!logged_in)
        return set_message(message, CG_REFUSED, "Nobody is logged in");
    if (amountRest)
        *amountRest = amountDue;
    if (cancel_next) {
        cancel_next = 0;
        snprintf(text, sizeof text, "ACTION_CASH_CANCELLED: payment %s cancelled, %d.%02d returned",
                 transactId ? transactId : "", inserted / 100, inserted % 100);
        inserted = last_inserted = 0;
        report_error(CG_CANCELLED, "ACTION_CASH_CANCELLED", text);
        report_status(0);
        return set_message(message, CG_CANCELLED, text);
    }
    if (inserted < amountDue) {
        if (amountRest)
            *amountRest = amountDue - inserted;
        snprintf(text, sizeof text, "Amount due not reached: %d.%02d missing",
                 (amountDue - inserted) / 100, (amountDue - inserted) % 100);
        report_error(CG_AMOUNT_NOT_REACHED, "Amount due not reached", text);
        return set_message(message, CG_AMOUNT_NOT_REACHED, text);
    }
    int change = inserted - amountDue;
    if (change > level) {
        if (amountRest)
            *amountRest = 0;
        return set_message(message, CG_NO_CHANGE, "Not enough cash for change");
    }
    level += amountDue;
    inserted = last_inserted = 0;
    if (amountRest)
        *amountRest = 0;
    report_status(0);
    return set_message(message, CG_OK, "");
}

/* The part of a payout the cash held for change cannot cover. */
short askPayout2CG(int amountAskPay, int *amountRest, char *message)
{
    if (!initialized)
        return set_message(message, CG_REFUSED, "CashGuard is not initialised");
    if (amountRest)
        *amountRest = amountAskPay > level ? amountAskPay - level : 0;
    return set_message(message, CG_OK, "");
}

/* regretType 1 hands back all cash of the transaction, 0 only the last inserted. */
short regretCG(short regretType, char *message)
{
    if (!logged_in)
        return set_message(message, CG_REFUSED, "Nobody is logged in");
    inserted = regretType == 1 ? 0 : inserted - last_inserted;
    last_inserted = 0;
    report_status(0);
    return set_message(message, CG_OK, "");
}

short resetCG(char *message)
{
    if (!logged_in)
        return set_message(message, CG_REFUSED, "Nobody is logged in");
    cancel_next = 0;
    report_status(0);
    return set_message(message, CG_OK, "");
}

short changeCG(char *message)
{
    if (!initialized)
        return set_message(message, CG_REFUSED, "CashGuard is not initialised");
    report_status(0);
    return set_message(message, CG_OK, "");
}
