namespace CalveRel.Resources;

/// <summary>
/// Textos da interface.
/// </summary>
public static class Resource
{
    /// <summary>
    /// The footer's buttons are found by these exact captions; keep them matching.
    /// </summary>
    public const string IMPRIMIR = "Imprimir";
    public const string FECHAR = "Fechar";
    public const string DESTINO = "Destino:";
    public const string LINKS_DISPONIVEIS = "Links";
    public const string PAGINA_ANTERIOR = "< Anterior";
    public const string PROXIMA_PAGINA = "Próxima >";
}
