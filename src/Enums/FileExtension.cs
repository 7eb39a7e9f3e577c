namespace CalveRel.Enums;

/// <summary>
/// Tipos de arquivo suportados pelo visualizador.
/// </summary>
public enum FileExtension
{
    Rtf,
    Xml,
    Pdf
}
