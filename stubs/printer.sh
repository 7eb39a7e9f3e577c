#!/usr/bin/env bash
# Printer stand-in: Debian's CUPS with the cups-pdf virtual printer (packages cups and
# printer-driver-cups-pdf). Starts cupsd and adds the queue PDF, the default printer, which
# writes each job as a PDF file into the folder given (default /tmp/calverel-printed).
# Run as root.
set -euo pipefail
out=${1:-/tmp/calverel-printed}
mkdir -p "$out"
sed -i "s|^Out .*|Out $out|" /etc/cups/cups-pdf.conf
pgrep -x cupsd >/dev/null || cupsd
for _ in $(seq 40); do lpstat -r >/dev/null 2>&1 && break; sleep 0.25; done
lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
