using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace CalveRel.Services;

/// <summary>
/// Provides methods to build and navigate a malformed XML tree structure for WinForms TreeView.
/// </summary>
public static class XmlTreeBuilder
{
    /// <summary>
    /// Adiciona os nós do WINDOWS FORM.
    /// </summary>
    /// <remarks>
    /// Não possui limitação de profundidad de memória.
    /// </remarks>
    /// <param name="xmlNode">Estrutura do XML j'a carreagado na mem'oria, nós XML filhos.</param>
    /// <param name="treeNode">Nós do WINFORM.</param>
    public static void AddXmlNode(XmlNode? xmlNode, TreeNode treeNode)
    {
        // Both arguments must be non-null even though xmlNode is declared nullable.
        ArgumentNullException.ThrowIfNull(xmlNode);
        ArgumentNullException.ThrowIfNull(treeNode);

        foreach (XmlNode child in xmlNode.ChildNodes)
        {
            if (child.NodeType == XmlNodeType.Element)
            {
                string nodeText = child.Name;
                // A "url" attribute takes precedence; otherwise the first http(s) match found in
                // any attribute value is used.
                string? foundLink = child.Attributes?["url"]?.Value;

                if (child.Attributes != null && child.Attributes.Count > 0)
                {
                    nodeText += " [";
                    foreach (XmlAttribute attr in child.Attributes)
                    {
                        // Example: <a id="1" k="v"> produces "a [id="1" k="v"]" after the trailing
                        // space is trimmed.
                        nodeText += $"{attr.Name}=\"{attr.Value}\" ";

                        if (string.IsNullOrEmpty(foundLink))
                        {
                            var match = Regex.Match(attr.Value, @"https?://[^\s""'>]+");
                            if (match.Success)
                                foundLink = match.Value.TrimEnd('.', ',', ';', ':', ')', ']', '}', '"', '\'');
                        }
                    }
                    nodeText = nodeText.TrimEnd() + "]";
                }

                // An element whose only child is text becomes one "name: value" node, and no
                // recursion happens into it.
                bool shouldFlatten = child.ChildNodes.Count == 1 && child.FirstChild?.NodeType == XmlNodeType.Text;

                TreeNode newTreeNode;
                if (shouldFlatten)
                {
                    string value = child.InnerText.Trim();
                    newTreeNode = new TreeNode($"{nodeText}: {value}");

                    if (string.IsNullOrEmpty(foundLink))
                    {
                        // The text value is searched for a link only if the attributes gave none.
                        var match = Regex.Match(value, @"https?://[^\s""'>]+");
                        if (match.Success)
                            foundLink = match.Value.TrimEnd('.', ',', ';', ':', ')', ']', '}', '"', '\'');
                    }
                }
                else
                {
                    newTreeNode = new TreeNode(nodeText);
                }

                // The link is kept in Tag for later use.
                if (!string.IsNullOrEmpty(foundLink))
                    newTreeNode.Tag = foundLink;

                treeNode.Nodes.Add(newTreeNode);

                // Recursion has no depth limit, so very deep XML can exhaust the stack.
                if (!shouldFlatten)
                    AddXmlNode(child, newTreeNode);
            }
        }
    }

    /// <summary>
    /// Navigate and return all the text founded in XML file.
    /// </summary>
    /// <param name="nodes">XMLS nodos</param>
    /// <param name="level">One level up.</param>
    /// <returns>XML tree structure in string format.</returns>
    public static string TreeToString(TreeNodeCollection? nodes, int level = 0)
    {
        ArgumentNullException.ThrowIfNull(nodes);
        string result = string.Empty;
        foreach (TreeNode node in nodes)
        {
            // Each level is indented by two spaces. Example: level 2 gives four spaces.
            result += new string(' ', level * 2) + node.Text + Environment.NewLine;
            result += TreeToString(node.Nodes, level + 1);
        }
        return result;
    }
}
