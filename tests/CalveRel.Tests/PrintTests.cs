using System.Diagnostics;
using CalveRel.Models;
using CalveRel.UI;
using Docnet.Core;
using Docnet.Core.Models;
using static CalveRel.Tests.TestFiles;

namespace CalveRel.Tests;

/// <summary>
/// The printing jobs on the printer stand-in (stubs/printer.sh): the queue PDF, the default
/// printer, writes each job as a PDF file into /tmp/calverel-printed.
/// </summary>
public class PrintTests
{
    /// <summary>
    /// PrintedBy compares this folder's listing before and after a job to find the new file.
    /// </summary>
    private const string Printed = "/tmp/calverel-printed";

    // Jobs CUPS has taken, finished or not.
    private static int Jobs()
    {
        // -W all also counts finished jobs, so two counts show whether a job was sent at all.
        using var lpstat = Process.Start(new ProcessStartInfo("lpstat", "-W all -o PDF")
            { RedirectStandardOutput = true, UseShellExecute = false })!;
        // One line per job; empty lines are dropped so an empty queue counts 0.
        var lines = lpstat.StandardOutput.ReadToEnd().Split(['\n'], StringSplitOptions.RemoveEmptyEntries).Length;
        lpstat.WaitForExit();
        return lines;
    }

    // The file cups-pdf writes for the job that print sends.
    private static string PrintedBy(Action print)
    {
        var before = Directory.GetFiles(Printed);
        print();
        // Polls up to 300 times at 100 ms, about 30 seconds in all.
        for (var i = 0; i < 300; i++, Thread.Sleep(100))
        {
            if (Directory.GetFiles(Printed).Except(before).FirstOrDefault() is not { } file)
                continue;
            try
            {
                // A new file PdfPig cannot open yet is taken as still being written and retried on
                // the next poll.
                using var doc = UglyToad.PdfPig.PdfDocument.Open(file);
                return file;
            }
            catch (Exception)
            {
                // still being written
            }
        }

        throw new TimeoutException("Nothing was printed.");
    }

    // For each printed page, how many black squares it shows in a row.
    private static int[] Squares(string pdf)
    {
        // Renders pages at half size, which is enough to count squares.
        using var doc = DocLib.Instance.GetDocReader(pdf, new PageDimensions(0.5));
        return Enumerable.Range(0, doc.GetPageCount()).Select(i =>
        {
            using var page = doc.GetPageReader(i);
            var (w, h, bgra) = (page.GetPageWidth(), page.GetPageHeight(), page.GetImage());
            // BGRA gives 4 bytes per pixel, blue first and alpha last; a pixel is dark when alpha
            // is above 128 and blue is below 128.
            bool Dark(int x, int y) => bgra[(y * w + x) * 4 + 3] > 128 && bgra[(y * w + x) * 4] < 128;
            // The row with the most dark pixels is taken to cross every square.
            var row = Enumerable.Range(0, h).OrderByDescending(y => Enumerable.Range(0, w).Count(x => Dark(x, y))).First();
            // Counts runs of dark pixels: a square starts where the pixel to its left is not dark.
            return Enumerable.Range(0, w).Count(x => Dark(x, row) && (x == 0 || !Dark(x - 1, row)));
        }).ToArray();
    }

    private static string Text(string pdf)
    {
        using var doc = UglyToad.PdfPig.PdfDocument.Open(pdf);
        return string.Join(" ", doc.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
    }

    [Fact]
    public void Pdf_PrintsEveryPageOnePageOrAList()
    {
        using var form = new CalveRelForm(new CalveRelRequest { Path = Pdf("imprimir.pdf", 3) });
        form.Show();
        // Page k of this PDF shows k squares, so the counts name the pages printed.
        Assert.Equal([1, 2, 3], Squares(PrintedBy(() => form.SendDocumentToPrinter("PDF", ""))));
        Assert.Equal([2], Squares(PrintedBy(() => form.SendDocumentToPrinter("PDF", "2"))));
        Assert.Equal([1, 3], Squares(PrintedBy(() => form.SendDocumentToPrinter("PDF", "1,3"))));

        var jobs = Jobs();
        // A page outside the document gives one message and sends no job.
        var seen = AnswerDialogs(() => form.SendDocumentToPrinter("PDF", "9"), Press("OK"));
        Assert.Contains("Nenhuma página válida informada.", Assert.Single(seen));
        Assert.Equal(jobs, Jobs());
    }

    [Fact]
    public void RtfAndXml_PrintTheirText()
    {
        using (var form = new CalveRelForm(new CalveRelRequest { Path = Write("imprimir.rtf", @"{\rtf1\ansi Texto do RTF\par}") }))
            Assert.Equal("Texto do RTF", Text(PrintedBy(() => form.SendDocumentToPrinter("PDF"))));
        using (var form = new CalveRelForm(new CalveRelRequest { Path = Write("imprimir.xml", "<nota>Texto do XML</nota>") }))
            Assert.Equal("<nota>Texto do XML</nota>", Text(PrintedBy(() => form.SendDocumentToPrinter("PDF"))));
    }

    // Opens the footer's printer dialog on path and answers it; returns the printers it listed.
    // The dialog must stand centred on the document.
    private static List<string> Imprimir(string path, bool disableLocalPrinters, string button)
    {
        var listed = new List<string>();
        Point shownAt = default, centred = default;
        using var form = new CalveRelForm(new CalveRelRequest { Path = path, DisableLocalPrinters = disableLocalPrinters });
        form.Show();
        AnswerDialogs(() => Find<Button>(form, "Imprimir").PerformClick(), dialog =>
        {
            var document = (Control)Field(form, "docControl")!;
            var corner = document.PointToScreen(Point.Empty);
            // The top-left corner that centres the dialog over docControl, in screen coordinates.
            centred = new Point(corner.X + (document.Width - dialog.Width) / 2, corner.Y + (document.Height - dialog.Height) / 2);
            shownAt = dialog.Location;
            listed.AddRange(All(dialog).OfType<ComboBox>().Single().Items.Cast<string>());
            // A visible page box is listed as a marker, so the result also shows whether pages can
            // be chosen.
            listed.AddRange(All(dialog).OfType<TextBox>().Where(t => t.Visible).Select(_ => "[páginas]"));
            Press(button)(dialog);
        });
        Assert.Equal(centred, shownAt);
        return listed;
    }

    [Fact]
    public void PrinterDialog_ListsTheDefaultFirstOrOnlyRedirectedPrinters()
    {
        var jobs = Jobs();
        Assert.Equal(["PDF (default)", "[páginas]"], Imprimir(Pdf("dialogo.pdf", 1), false, "Fechar"));
        Assert.Equal(["PDF (default)"], Imprimir(Write("dialogo.rtf", @"{\rtf1\ansi x\par}"), false, "Fechar"));
        // With local printers disabled the list is empty here, and pressing Imprimir must send no
        // job.
        Assert.Equal(["[páginas]"], Imprimir(Pdf("dialogo.pdf", 1), true, "Imprimir"));
        Assert.Equal(jobs, Jobs());

        using var dialog = new PrinterSelectionDialog(true, ".pdf");
        Assert.All(All(dialog).OfType<ComboBox>().Single().Items.Cast<string>(), p => Assert.Contains("(redirect", p));
    }

    [Fact]
    public void PrintMode_PrintsBeforeTheProgramEnds()
    {
        foreach (var (button, printed) in new[] { ("Fechar", 0), ("Imprimir", 1) })
        {
            var jobs = Jobs();
            var form = new CalveRelForm(new CalveRelRequest { Path = Pdf("modo.pdf", 3), PrintMode = true });
            AnswerDialogs(() =>
            {
                form.Show();
                // In print mode the form closes itself; messages are pumped until it is disposed
                // so the dialog shows and the job goes out.
                while (!form.IsDisposed)
                    Application.DoEvents();
            }, Press(button));
            Assert.Equal(jobs + printed, Jobs());
        }
    }

    [Fact]
    public void PageSelection_TakesRangesAndListsWithinTheDocument()
    {
        using var form = new CalveRelForm(new CalveRelRequest { Path = Pdf("paginas.pdf", 1) });
        int[] Pages(string input, int total) => ((IEnumerable<int>)Call(form, "ParsePages", input, total)!).ToArray();
        // Empty input means every page. A reversed range is turned round, range ends are clamped
        // to the document, and repeats appear once in order. Entries beyond the document,
        // non-numbers or open ranges are dropped.
        Assert.Equal([1, 2], Pages("", 2));
        Assert.Equal([1, 2, 3], Pages("3-1", 5));
        Assert.Equal([1, 3, 4], Pages("3, 1, 3-4", 5));
        Assert.Equal([1, 2, 3], Pages("0-9", 3));
        Assert.Empty(Pages("9, x, 2-", 3));
    }
}
