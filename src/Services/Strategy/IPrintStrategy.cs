namespace CalveRel.Services.Strategy;

/// <summary>
/// Printing strategy used by the PrintContext.
/// </summary>
public interface IPrintStrategy
{
    void Print(string printerName, bool onlyRedirectedPrinters = false);
}
