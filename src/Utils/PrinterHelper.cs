using System.Text.RegularExpressions;

namespace CalveRel.Utils;

public static class PrinterHelper
{
    /// <summary>
    /// Printers redirected over Remote Desktop are named like "HP (redirected 2)" or, in
    /// Portuguese, "HP (redirecionado 2)".
    /// </summary>
    public static bool IsRdpPrinter(string? printerName) =>
        printerName != null &&
        Regex.IsMatch(printerName, @"\((redirected|redirecionado)\s*\d+\)", RegexOptions.IgnoreCase);
}
