namespace CalveRel.Models;

/// <summary>
/// Opções de abertura do CalveRelForm, lidas da linha de comando.
/// </summary>
public class CalveRelRequest
{
    public string Path { get; set; } = string.Empty;

    public bool PrintMode { get; set; }

    public bool DisableLinks { get; set; }

    public bool DisableLocalPrinters { get; set; }

    public string? CustomTitle { get; set; }
}
