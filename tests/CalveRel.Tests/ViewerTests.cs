using CalveRel.Models;
using CalveRel.Services;
using CalveRel.Services.Factory.Handlers;
using PdfiumViewer;
using static CalveRel.Tests.TestFiles;

namespace CalveRel.Tests;

/// <summary>
/// The viewing jobs, each through the form as the program starts it.
/// </summary>
public class ViewerTests
{
    private static CalveRelForm Show(string path, bool disableLinks = false, string? title = null)
    {
        var form = new CalveRelForm(new CalveRelRequest { Path = path, DisableLinks = disableLinks, CustomTitle = title });
        form.Show();
        return form;
    }

    private static void PressEnter(TextBox box, string text)
    {
        box.Text = text;
        // OnKeyDown is called directly so the Enter handler runs without a real key press.
        Call(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
    }

    [Fact]
    public void ThreePagePdf_PagesThroughWithTheFooter()
    {
        using var form = Show(Pdf("tres.pdf", 3, 1));
        Assert.Equal("CalveRel - V1.0", form.Text);
        var renderer = Assert.IsType<PdfRenderer>(Field(form, "pdfRenderer"));
        Find<Button>(form, "Imprimir");
        Find<Button>(form, "Links");
        Find<Button>(form, "Fechar");
        var (first, prev, next, last) = (Find<Button>(form, "<< Primeira"), Find<Button>(form, "< Anterior"),
            Find<Button>(form, "Próxima >"), Find<Button>(form, "Última >>"));
        var box = All(form).OfType<TextBox>().Single();
        Find<Label>(form, "3");
        Assert.Equal("1", box.Text);
        Assert.False(first.Enabled || prev.Enabled);

        next.PerformClick();
        // renderer.Page counts from zero while the box shows numbers from one.
        Assert.Equal((1, "2"), (renderer.Page, box.Text));
        last.PerformClick();
        Assert.Equal((2, "3"), (renderer.Page, box.Text));
        Assert.False(next.Enabled || last.Enabled);
        prev.PerformClick();
        first.PerformClick();
        Assert.Equal(0, renderer.Page);

        PressEnter(box, "3");
        Assert.Equal(2, renderer.Page);
        // A page that does not exist gives one message and leaves the page shown unchanged.
        var seen = AnswerDialogs(() => PressEnter(box, "9"), Press("OK"));
        Assert.Contains("A página informada não existe.", Assert.Single(seen));
        Assert.Equal(2, renderer.Page);
    }

    [Fact]
    public void Title_IsPutBeforeTheProgramName()
    {
        using var form = Show(Pdf("titulo.pdf", 1), title: "Relatório");
        Assert.Equal("Relatório - CalveRel - V1.0", form.Text);
    }

    [Fact]
    public void LargePdf_IsPagedByTheHandlerWithTheLinksOfThePageShown()
    {
        // At 501 pages the form leaves pdfRenderer null and pages through PdfDocumentHandler.
        using var form = Show(Pdf("grande.pdf", 501, 2));
        Assert.Null(Field(form, "pdfRenderer"));
        var handler = Assert.IsType<PdfDocumentHandler>(((DocumentViewControlLoader)Field(form, "loader")!).LastHandler);
        var box = All(form).OfType<TextBox>().Single();
        Find<Label>(form, "501");

        // Only the page shown is searched for links, and page 1 has none.
        var seen = AnswerDialogs(() => Find<Button>(form, "Links").PerformClick(), Press("OK"));
        Assert.Contains("Nenhum link encontrado nesta página.", Assert.Single(seen));

        Find<Button>(form, "Próxima >").PerformClick();
        Assert.Equal(1, handler.CurrentPage);
        var listed = new List<object>();
        AnswerDialogs(() => Find<Button>(form, "Links").PerformClick(),
            dialog => listed.AddRange(All(dialog).OfType<ListBox>().Single().Items.Cast<object>()));
        Assert.Equal(["https://example.com/p2"], listed);

        PressEnter(box, "400");
        Assert.Equal((399, "400"), (handler.CurrentPage, box.Text));
        Find<Button>(form, "Última >>").PerformClick();
        Assert.Equal(500, handler.CurrentPage);
        // Próxima on the last page stays at 500, the last page counted from zero.
        Find<Button>(form, "Próxima >").PerformClick();
        Assert.Equal(500, handler.CurrentPage);
    }

    // Chooses the first link of the Links dialog, answering its question with Yes.
    private static Action<Form> ChooseFirstLink(List<string> listed) => dialog =>
    {
        // A dialog without a list is the copy question that comes when links are disabled.
        if (All(dialog).OfType<ListBox>().SingleOrDefault() is not { } list)
        {
            Press("Yes")(dialog);
            return;
        }

        listed.AddRange(list.Items.Cast<string>());
        list.SelectedIndex = 0;
        // A double click chooses the selected entry.
        Call(list, "OnDoubleClick", EventArgs.Empty);
    };

    [Fact]
    public void PdfLinks_AreListedAndOpenedOrCopied()
    {
        var opened = FakeBrowser();
        var path = Pdf("links.pdf", 3, 1);
        var listed = new List<string>();
        using (var form = Show(path))
            AnswerDialogs(() => Find<Button>(form, "Links").PerformClick(), ChooseFirstLink(listed));
        Assert.Equal(["https://example.com/p1"], listed);
        Assert.Equal(["https://example.com/p1"], Opened(opened));

        File.Delete(opened);
        Clipboard.Clear();
        // With links disabled, choosing a link asks whether to copy it; Yes puts it on the
        // clipboard and opens nothing.
        using (var form = Show(path, disableLinks: true))
        {
            var seen = AnswerDialogs(() => Find<Button>(form, "Links").PerformClick(), ChooseFirstLink(listed));
            Assert.Contains(seen, s => s.Contains("Deseja copiar o link?"));
        }
        Assert.Equal("https://example.com/p1", Clipboard.GetText());
        Assert.False(File.Exists(opened));
    }

    [Fact]
    public void Rtf_ShowsTheTextAndOpensOrCopiesItsLink()
    {
        var opened = FakeBrowser();
        var path = Write("doc.rtf", @"{\rtf1\ansi Acesse https://example.com/rtf agora.\par}");
        using (var form = Show(path))
        {
            var rtb = All(form).OfType<RichTextBox>().Single();
            Assert.Equal("Acesse https://example.com/rtf agora.", rtb.Text.Trim());
            Call(rtb, "OnLinkClicked", new LinkClickedEventArgs("https://example.com/rtf"));
        }
        Assert.Equal(["https://example.com/rtf"], Opened(opened));

        Clipboard.Clear();
        using (var form = Show(path, disableLinks: true))
        {
            var rtb = All(form).OfType<RichTextBox>().Single();
            var seen = AnswerDialogs(() => Call(rtb, "OnLinkClicked", new LinkClickedEventArgs("https://example.com/rtf")), Press("Yes"));
            // With links disabled a clicked link raises two dialogs, and the link ends up on the
            // clipboard.
            Assert.Equal(2, seen.Count);
        }
        Assert.Equal("https://example.com/rtf", Clipboard.GetText());
    }

    [Fact]
    public void Xml_ShowsTheTreeAndOpensTheLinkOfAClickedLabel()
    {
        var opened = FakeBrowser();
        using var form = Show(Write("doc.xml", "<pedido id=\"7\"><site url=\"https://example.com/xml\">Portal</site><itens><item>Caneta</item></itens></pedido>"));
        var tree = All(form).OfType<TreeView>().Single();
        Assert.Equal(
            "pedido\n  site [url=\"https://example.com/xml\"]: Portal\n  itens\n    item: Caneta\n",
            XmlTreeBuilder.TreeToString(tree.Nodes).Replace(Environment.NewLine, "\n"));

        var site = tree.Nodes[0].Nodes[0];
        var bounds = site.Bounds;
        // The first click lands left of the label and must not open anything, so exactly one URL
        // is opened.
        Call(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(site, MouseButtons.Left, 1, bounds.Left - 8, bounds.Top + 2));
        Call(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(site, MouseButtons.Left, 1, bounds.Left + 5, bounds.Top + 2));
        Assert.Equal(["https://example.com/xml"], Opened(opened));
    }

    [Fact]
    public void InfoIcon_ShowsTheHelpAndFecharClosesTheProgram()
    {
        var form = Show(Pdf("info.pdf", 1));
        var images = new List<Image?>();
        var seen = AnswerDialogs(() => Call(All(form).OfType<PictureBox>().Single(p => p.Cursor == Cursors.Hand), "OnClick", EventArgs.Empty),
            dialog => images.AddRange(All(dialog).OfType<PictureBox>().Select(p => p.Image)));
        // The help dialog shows three images.
        Assert.Equal(3, images.Count(i => i != null));
        Assert.Contains("Versão: 1.0.0.0", Assert.Single(seen));

        Find<Button>(form, "Fechar").PerformClick();
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void MissingOrUnsupportedFile_ShowsTheErrorLogsItAndEnds()
    {
        // The log is deleted first so the checks below see only this run's errors.
        File.Delete("calverel-error.log");
        foreach (var path in new[] { Path.Combine(Path.GetTempPath(), "nao-existe.pdf"), Write("nota.txt", "texto") })
        {
            CalveRelForm? form = null;
            // The form is assigned, so a failure inside the constructor shows one error dialog and
            // disposes the form instead of throwing.
            var seen = AnswerDialogs(() => form = new CalveRelForm(new CalveRelRequest { Path = path }), Press("OK"));
            Assert.StartsWith("Erro no Form\nFalha ao inicializar o CalveRelForm", Assert.Single(seen));
            Assert.True(form!.IsDisposed);
        }

        var log = File.ReadAllText("calverel-error.log");
        Assert.Contains("System.IO.FileNotFoundException: Arquivo não encontrado.", log);
        Assert.Contains("System.NotSupportedException: Formato não suportado: TXT", log);
    }
}
