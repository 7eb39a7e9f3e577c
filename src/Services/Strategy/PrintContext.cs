using System.Drawing.Printing;

namespace CalveRel.Services.Strategy;

/// <summary>
/// Printing context of the strategy.
/// </summary>
public class PrintContext
{
    private IPrintStrategy? printStrategy;

    public PrintContext() { }

    public void SetStrategy(IPrintStrategy strategy) => printStrategy = strategy ?? throw new ArgumentNullException(nameof(strategy));

    /// <summary>
    /// Triggers the execution of the strategy.
    /// </summary>
    public void ExecutePrint(string printerName, bool onlyRedirectedPrinters = false)
    {
        // SetStrategy must be called before ExecutePrint.
        if (printStrategy == null)
            throw new InvalidOperationException("Estratégia de impressão não definida.");

        printStrategy.Print(printerName, onlyRedirectedPrinters);
    }
}
