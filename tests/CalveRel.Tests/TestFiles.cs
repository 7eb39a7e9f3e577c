using System.Diagnostics;
using System.Reflection;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalveRel.Tests;

/// <summary>
/// Documents made for the tests, and ways to drive the forms as a user would.
/// </summary>
internal static class TestFiles
{
    private static readonly string Folder = Directory.CreateDirectory(
        Path.Combine(Path.GetTempPath(), "calverel-tests")).FullName;

    /// <summary>
    /// A PDF whose page N shows N black squares in a row; the page numbers in linkPages (1-based)
    /// get a link annotation to https://example.com/pN.
    /// </summary>
    public static string Pdf(string name, int pages, params int[] linkPages)
    {
        var builder = new PdfDocumentBuilder();
        for (var n = 1; n <= pages; n++)
        {
            var page = builder.AddPage(300, 200);
            for (var k = 0; k < Math.Min(n, 4); k++)
                page.DrawRectangle(new PdfPoint(20 + k * 60, 130), 40, 40, 1, true);
            if (linkPages.Contains(n))
                page.AddLink($"https://example.com/p{n}", new PdfRectangle(20, 20, 200, 60));
        }

        return Write(name, builder.Build());
    }

    public static string Write(string name, string text) => Write(name, System.Text.Encoding.UTF8.GetBytes(text));

    private static string Write(string name, byte[] bytes)
    {
        var path = Path.Combine(Folder, name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    public static IEnumerable<Control> All(Control root) =>
        root.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c));

    public static T Find<T>(Control root, string text) where T : Control =>
        All(root).OfType<T>().Single(c => c.Text == text);

    public static object? Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(target);

    /// <summary>
    /// Calls a protected or private method, as the control itself would on user input.
    /// </summary>
    public static object? Call(object target, string name, params object[] args) =>
        target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == name && m.GetParameters().Length == args.Length)
            .Invoke(target, args);

    /// <summary>
    /// Runs action; each dialog it opens is shown to answer, then closed if still open.
    /// Returns the texts the dialogs showed.
    /// </summary>
    public static List<string> AnswerDialogs(Action action, Action<Form> answer)
    {
        var seen = new List<string>();
        var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        using var timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (_, _) =>
        {
            foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && handled.Add(f)).ToList())
            {
                // Mono's MessageBox draws its text, kept in the field msgbox_text, instead of a label.
                var message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog);
                seen.Add(string.Join("\n", All(dialog).Select(c => c.Text).Prepend($"{dialog.Text}\n{message}")));
                // Answered after this tick returns, so a dialog the answer opens gets its own tick.
                dialog.BeginInvoke(new Action(() =>
                {
                    answer(dialog);
                    if (!dialog.IsDisposed && dialog.Visible)
                        dialog.Close();
                }));
            }
        };
        timer.Start();
        action();
        timer.Stop();
        return seen;
    }

    /// <summary>
    /// Answers a dialog with the button of that text, or its only button.
    /// </summary>
    public static Action<Form> Press(string button) => dialog =>
    {
        var buttons = All(dialog).OfType<Button>().ToList();
        (buttons.FirstOrDefault(b => b.Text == button) ?? buttons.FirstOrDefault())?.PerformClick();
    };

    /// <summary>
    /// Puts an xdg-open first on PATH that writes the address it gets to the returned file, which
    /// is what Mono runs to open a link in the browser.
    /// </summary>
    public static string FakeBrowser()
    {
        var bin = Directory.CreateDirectory(Path.Combine(Folder, "bin")).FullName;
        var opened = Path.Combine(Folder, "opened.txt");
        File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\necho \"$1\" >> {opened}\n");
        Process.Start("chmod", $"+x {bin}/xdg-open").WaitForExit();
        var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
        if (!path.StartsWith(bin))
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        File.Delete(opened);
        return opened;
    }

    /// <summary>
    /// The addresses the fake browser was asked to open, waiting a little for it to run.
    /// </summary>
    public static string[] Opened(string opened)
    {
        for (var i = 0; i < 50 && !File.Exists(opened); i++)
            Thread.Sleep(100);
        return File.Exists(opened) ? File.ReadAllLines(opened) : [];
    }
}
