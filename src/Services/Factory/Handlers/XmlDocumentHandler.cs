using System.Xml;
using PdfiumViewer;

namespace CalveRel.Services.Factory.Handlers;

/// <summary>
/// Exibe arquivos XML como uma árvore.
/// </summary>
public class XmlDocumentHandler : IDocumentHandler
{
    public Control Load(string path, bool disableLinks, out string content, out IReadOnlyList<string> links,
        out PdfRenderer? pdfRenderer)
    {
        var xml = new XmlDocument();
        xml.Load(path);

        var tree = new TreeView { Dock = DockStyle.Fill };
        // XmlDocument.Load throws on a file without a root element, so DocumentElement is set
        // here.
        var root = new TreeNode(xml.DocumentElement!.Name);
        XmlTreeBuilder.AddXmlNode(xml.DocumentElement, root);
        tree.Nodes.Add(root);
        tree.ExpandAll();

        content = XmlTreeBuilder.TreeToString(tree.Nodes);
        // Links are the string tags XmlTreeBuilder put on nodes, gathered over the whole tree,
        // each only once.
        links = AllNodes(tree.Nodes).Select(n => n.Tag).OfType<string>().Distinct().ToList();
        pdfRenderer = null;
        return tree;
    }

    /// <summary>
    /// Depth first, each node before its children.
    /// </summary>
    private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes) =>
        nodes.Cast<TreeNode>().SelectMany(n => AllNodes(n.Nodes).Prepend(n));
}
