using CalveRel.Models;

namespace CalveRel;

internal static class Program
{
    /// <summary>
    /// CalveRel.exe &lt;arquivo&gt; [--print] [--disable-links] [--disable-local-printers] [--title &lt;texto&gt;]
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
    {
        var request = new CalveRelRequest();
        for (var i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--print": request.PrintMode = true; break;
                case "--disable-links": request.DisableLinks = true; break;
                case "--disable-local-printers": request.DisableLocalPrinters = true; break;
                case "--title" when i + 1 < args.Length: request.CustomTitle = args[++i]; break;
                default: request.Path = args[i]; break;
            }
        }

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        // A form that failed to load closed itself in its constructor and is already disposed.
        var form = new CalveRelForm(request);
        if (!form.IsDisposed)
            Application.Run(form);
    }
}
