using CalveRel.Enums;
using CalveRel.Services.Factory.Handlers;

namespace CalveRel.Services
{
    /// <summary>
    /// Fábrica para criar instâncias de IDocumentHandler com base na extensão do arquivo.
    /// </summary>
    public static class DocumentHandlerFactory
    {
        /// <summary>
        /// Cria a implementação apropriada de IDocumentHandler para o tipo de arquivo.
        /// </summary>
        /// <param name="ext">Extensão do arquivo (por exemplo, Rtf ou Xml).</param>
        /// <returns>Uma instância de IDocumentHandler compatível.</returns>
        public static IDocumentHandler CreateHandler(FileExtension ext) => ext switch
        {
            FileExtension.Rtf => new RtfDocumentHandler(),
            FileExtension.Xml => new XmlDocumentHandler(),
            FileExtension.Pdf => new PdfDocumentHandler(false),
            _ => throw new NotSupportedException("Tipo de arquivo não suportado.")
        };
    }
}
