#!/usr/bin/env bash
# Starts CUPS with cups-pdf as the default printer "PDF" (printing makes a PDF file) and prints the
# folder where cups-pdf puts this user's PDFs: its Out setting, ${HOME} being the user's home.
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E
lpadmin -d PDF
out=$(sed -n 's/^Out[[:space:]]\+//p' /etc/cups/cups-pdf.conf)
out=${out:-/var/spool/cups-pdf/\$\{USER\}}
out=${out//\$\{HOME\}/$(getent passwd "$(id -un)" | cut -d: -f6)}
echo "${out//\$\{USER\}/$(id -un)}"
