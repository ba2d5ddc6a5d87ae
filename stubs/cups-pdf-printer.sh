#!/usr/bin/env bash
# Printer stand-in: Debian's CUPS with its PDF printer (packages cups, printer-driver-cups-pdf).
# Under Mono, System.Drawing.Printing prints only to a printer that CUPS knows (PrintDocument.Print
# needs the printer's paper sizes), so a program's printer name must be a CUPS queue. This starts
# the CUPS scheduler if it is not running and adds the queue named by $1 (default VoucherPDF), which
# keeps every job it is sent as a PDF in ~/PDF of the job's user (/root/PDF for root).
set -euo pipefail
queue="${1:-VoucherPDF}"
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
  cupsd
  for _ in $(seq 100); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.1; done
fi
lpstat -p "$queue" >/dev/null 2>&1 || lpadmin -p "$queue" -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E
cupsenable "$queue"
cupsaccept "$queue"
