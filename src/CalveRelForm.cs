/*
 * Hosts one document in a locked, maximized, always-on-top window, and either prints it as soon as
 * the window appears or builds a footer for printing, following links and paging through PDFs. The
 * constructor asks the loader for a viewer control and, for PDFs, a PdfRenderer. That renderer, or
 * else the loader's last PdfDocumentHandler, decides which navigation and link buttons are built
 * and which PDF document printing reuses. Both print paths open the printer selection dialog on
 * the UI thread, show a LoadingForm, and then run SendDocumentToPrinter on a worker thread.
 * Anything that worker needs from the UI goes back through Invoke. WndProc and InitializeComponent
 * together keep the window from being dragged, restored or resized.
 */
using System.Diagnostics;
using System.Drawing.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using CalveRel.Models;
using CalveRel.Resources;
using CalveRel.Services;
using CalveRel.Services.Factory.Handlers;
using CalveRel.Services.Strategy;
using CalveRel.UI;
using PdfiumViewer;
using PdfSharp.Pdf.IO;

namespace CalveRel;

public class CalveRelForm : Form
{
    #region Campos

    /// <summary>
    /// Besides building the viewer control, the loader keeps what later steps read back: the
    /// extension text, content and links of the loaded document, and its last handler.
    /// </summary>
    private readonly DocumentViewControlLoader loader = new();

    /// <summary>
    /// Fixed at construction: true makes the Shown handler print and close, false builds the
    /// footer.
    /// </summary>
    private readonly bool isPrintMode;

    /// <summary>
    /// Makes both link handlers offer to copy the address to the clipboard instead of opening it,
    /// and is passed to each LinkModal.
    /// </summary>
    private readonly bool disableLinks;

    /// <summary>
    /// Passed to every PrinterSelectionDialog this form opens.
    /// </summary>
    private readonly bool disableLocalPrinters;

    private Label lblPageInfo;

    /// <summary>
    /// Taken from the request, and the source of both the extension that chooses the print branch
    /// and the file read for printing.
    /// </summary>
    private readonly string documentPath;

    /// <summary>
    /// Null until loader.Load succeeds, so every use falls back to the form itself as the dialog
    /// owner.
    /// </summary>
    private Control? docControl;

    /// <summary>
    /// Filled through the out argument of loader.Load; null selects the PdfDocumentHandler branches
    /// for navigation and links. Its document is borrowed for printing and only disposed with the
    /// form.
    /// </summary>
    private PdfRenderer? pdfRenderer;

    #endregion

    #region Construtor e Init do form

    protected override void WndProc(ref Message m)
    {
        // Win32 message numbers and the hit-test code for the caption, the only part of the
        // non-client area this handler acts on.
        const int WM_NCLBUTTONDOWN = 0xA1;
        const int HTCAPTION = 2;
        const int WM_NCLBUTTONDBLCLK = 0xA3;

        // Bloqueia tentativa de arrasto por barra de título
        if (m.Msg == 0x0084) // WM_NCHITTEST
        {
            // The default hit test runs first, so only a result of HTCAPTION is changed. Replacing
            // it with zero makes the title bar report no hit, so it cannot start a drag. The
            // border, close button and client area keep their normal codes.
            base.WndProc(ref m);
            if (m.Result == (IntPtr)HTCAPTION)
                m.Result = IntPtr.Zero; // cancela o arrasto
            return;
        }

        // Bloqueia duplo clique na barra de título
        if (m.Msg == WM_NCLBUTTONDBLCLK)
        {
            // Swallowing the double click stops the caption from toggling the maximized state that
            // InitializeComponent sets.
            return;
        }

        // Bloqueia clique na barra de título
        if (m.Msg == WM_NCLBUTTONDOWN && m.WParam == (IntPtr)HTCAPTION)
        {
            // A caption press that still arrives is dropped before the base class can begin a
            // move.
            return;
        }

        // All other messages, and caption messages that do not match, keep their default handling.
        base.WndProc(ref m);
    }

    public CalveRelForm(CalveRelRequest request)
    {
        // Checked before InitializeComponent, so a null request fails before any window state is
        // set up.
        ArgumentNullException.ThrowIfNull(request);
        this.InitializeComponent();
        this.documentPath = request.Path;
        isPrintMode = request.PrintMode;
        this.disableLinks = request.DisableLinks;
        this.disableLocalPrinters = request.DisableLocalPrinters;

        var version = Assembly.GetExecutingAssembly().GetName().Version;
        var versaoFormatada = $"{version?.Major}.{version?.Minor}";

        Text = string.IsNullOrWhiteSpace(request.CustomTitle)
            ? "CalveRel - V" + versaoFormatada
            : request.CustomTitle + " - CalveRel - V" + versaoFormatada;
        var iconStream = Assembly.GetExecutingAssembly()
            .GetManifestResourceStream("CalveRel.Resources.dratador.ico");
        // A missing icon resource is not an error; the form keeps its default icon.
        if (iconStream != null) this.Icon = new Icon(iconStream);
        TopMost = true;

        try
        {
            // Carrega o controle de visualização de documento com base no caminho do arquivo
            docControl = loader.Load(request.Path, disableLinks, out pdfRenderer);
            // The viewer control is added before the footer. That order decides how the two share
            // the client area when they dock.
            Controls.Add(docControl);

            // Only rich-text and tree viewers get a link handler here; PDF links are reached
            // through the footer's links button.
            if (docControl is RichTextBox rtb)
                rtb.LinkClicked += OnLinkClicked;

            // Evento para árvore de links (se usar TreeView)
            if (docControl is TreeView tv)
                tv.NodeMouseClick += OnTreeLinkClicked;


            // The print-mode branch sends no request to the loader of its own, so the document
            // must already have loaded above.
            if (isPrintMode)
            {
                // Força a impressão assim que o formulário for exibido
                Shown += async (_, _) =>
                {
                    // In print mode no footer is built; printing starts once the window is visible
                    // and the form closes once it is done, or at once if the user cancels the printer
                    // dialog.
                    var context = new PrintContext();

                    // The extension text, the renderer's document (when one exists) and the loaded
                    // content are what the selector receives. A missing extension is passed as an
                    // empty string rather than null.
                    var strategy = PrintStrategySelector.Select(
                        loader.FileExtensionText ?? string.Empty,
                        pdfRenderer?.Document as PdfDocument,
                        loader.DocumentContent
                    );

                    context.SetStrategy(strategy);
                    await PrintDocument(context);
                    // Runs once the returned task ends. That happens after printing, after an
                    // error message, or straight away if the printer dialog was cancelled.
                    Close();
                };
            }
            else
            {
                AddFooterButtons();
            }
        }
        catch (Exception ex)
        {
            // Any failure while loading the document or building the footer ends here, including a
            // missing embedded footer image. The full stack trace is shown to the user.
            MessageBox.Show(
                $"Falha ao inicializar o CalveRelForm:\n{ex.GetType().FullName}\n{ex.Message}\n\nStackTrace:\n{ex.StackTrace}",
                "Erro no Form",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );

            try
            {
                // The relative path puts the log in the process's current working directory, and
                // each failure is appended followed by a line of 80 dashes.
                var logPath = "calverel-error.log";
                // A failure to write the log is swallowed so that the form still reaches Close
                // below.
                File.AppendAllText(logPath,
                    $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {ex.GetType().FullName}: {ex.Message}{Environment.NewLine}{ex.StackTrace}{Environment.NewLine}{new string('-', 80)}{Environment.NewLine}");
            }
            catch
            {
            }

            Close();
        }
    }

    #endregion

    #region Funções do PDF e impressão

    // Função para definir o intervalo de páginas a serem impressas
    public Task PrintDocument(PrintContext context)
    {
        // The dialog is owned by the viewer control when it exists and receives the extension, so
        // it can tailor its choices to the document type.
        using var dialog = new PrinterSelectionDialog(
            docControl ?? this,
            disableLocalPrinters,
            Path.GetExtension(documentPath));

        // A cancelled dialog or a blank printer name returns an already completed task. The
        // print-mode handler then closes the form without showing the loading window.
        if (dialog.ShowDialog() != DialogResult.OK || string.IsNullOrWhiteSpace(dialog.SelectedPrinter))
            return Task.CompletedTask;

        var selectedPrinter = dialog.SelectedPrinter;

        // The loading window is modeless and owned by this form. Refresh paints it at once, before
        // the worker thread starts.
        var loading = new LoadingForm();
        loading.Show(this);
        loading.BringToFront();
        loading.Refresh();

        // Printing runs off the UI thread so the LoadingForm marquee keeps animating; anything
        // that touches controls from here must go through Invoke. The task is returned so print mode
        // can wait for it before closing the program.
        return Task.Run(() =>
        {
            try
            {
                // The file is checked again on the worker, and a missing file becomes an error
                // message shown through Invoke rather than an exception.
                if (!string.IsNullOrWhiteSpace(documentPath) && File.Exists(documentPath))
                    SendDocumentToPrinter(selectedPrinter, dialog.SelectedPages);
                else
                    ShowPrintError("Caminho do arquivo inválido ou não encontrado", new FileNotFoundException());
            }
            catch (Exception ex)
            {
                ShowPrintError("Erro ao imprimir", ex);
            }
            finally
            {
                // Close is marshalled to the loading window's thread when called from the worker,
                // and runs whether printing succeeded or not.
                if (loading.InvokeRequired)
                    loading.Invoke(() => loading.Close());
                else
                    loading.Close();
            }
        });
    }


    // Função de impressão do PDF, usando a biblioteca PDFiumViewer   
    public void SendDocumentToPrinter(string printerName, string? pageSelection = null)
    {
        // The document loaded here when no renderer holds one, and the temporary PDF of selected
        // pages, are released once printing ends.
        PdfDocument? fallbackDoc = null;
        // The finally block below deletes this temporary file only when a multi-page selection
        // created it.
        string? tempPdfPath = null;
        try
        {
            // Lower-casing lets ".PDF" and ".pdf" take the same branch; any other extension, or
            // none, reaches the unsupported-format message.
            var ext = Path.GetExtension(documentPath)?.ToLowerInvariant();

            if (ext == ".pdf")
            {
                PdfDocument? doc = null;

                // ✅ Reutiliza o documento aberto pelo PdfRenderer
                if (pdfRenderer?.Document is PdfDocument loadedDoc)
                {
                    // The renderer owns this document, so it is not put in fallbackDoc and is not
                    // disposed when printing ends.
                    doc = loadedDoc;
                }
                else if (!string.IsNullOrWhiteSpace(documentPath) && File.Exists(documentPath))
                {
                    // fallback: recarrega se necessário
                    doc = fallbackDoc = PdfDocument.Load(documentPath);
                }

                // Reached only when there is no renderer and the file no longer exists.
                if (doc == null)
                {
                    MessageBox.Show("Nenhum documento PDF válido encontrado para impressão.", "Erro",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!string.IsNullOrWhiteSpace(pageSelection))
                {
                    // The selection is parsed into sorted, distinct, 1-based page numbers within
                    // the document. For a 6-page PDF, "5, 3-1, 9" becomes 1, 2, 3, 5.
                    var selectedPages = ParsePages(pageSelection, doc.PageCount).ToList();

                    // Input such as "0" or "abc" yields no pages and stops here without printing.
                    if (selectedPages.Count == 0)
                    {
                        // Shown by the form, as ShowPrintError does, so it is not hidden behind the
                        // loading form.
                        Invoke(() => MessageBox.Show(this, "Nenhuma página válida informada.", "Erro", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning));
                        return;
                    }

                    // Several pages may not form one range, so they are copied into a separate PDF
                    // that is printed whole. For "2,4-5" the temporary file holds pages 2, 4 and 5
                    // in that order.
                    if (selectedPages.Count > 1)
                    {
                        // Criar PDF temporário com páginas selecionadas
                        tempPdfPath = ExtractPagesToTempPdf(documentPath, selectedPages);

                        // The temporary copy is opened as a new document, so the renderer's
                        // document is left untouched.
                        using var splitDoc = PdfDocument.Load(tempPdfPath);
                        using var printDoc = splitDoc.CreatePrintDocument();

                        if (!string.IsNullOrWhiteSpace(printerName))
                            printDoc.PrinterSettings.PrinterName = printerName;

                        printDoc.Print();
                    }
                    else
                    {
                        // A single page is printed from the loaded document by narrowing the print
                        // range to that 1-based page number; "3" sets FromPage and ToPage to 3.
                        using var printDoc = doc.CreatePrintDocument();
                        printDoc.DocumentName = Path.GetFileName(documentPath);
                        printDoc.PrinterSettings.PrintRange = PrintRange.SomePages;
                        printDoc.PrinterSettings.FromPage = selectedPages[0];
                        printDoc.PrinterSettings.ToPage = selectedPages[0];

                        if (!string.IsNullOrWhiteSpace(printerName))
                            printDoc.PrinterSettings.PrinterName = printerName;

                        printDoc.Print();
                    }
                }
                else
                {
                    // Reached when no page selection was given, so the whole document is printed.
                    using var printDoc = doc.CreatePrintDocument();
                    printDoc.DocumentName = Path.GetFileName(documentPath);

                    if (!string.IsNullOrWhiteSpace(printerName))
                        printDoc.PrinterSettings.PrinterName = printerName;

                    if (!string.IsNullOrWhiteSpace(pageSelection))
                    {
                        if (pageSelection.Contains("-"))
                        {
                            var partes = pageSelection.Split('-');
                            if (partes.Length == 2 &&
                                int.TryParse(partes[0], out var p1) &&
                                int.TryParse(partes[1], out var p2))
                            {
                                if (p1 > p2) (p1, p2) = (p2, p1);
                                printDoc.PrinterSettings.FromPage = p1;
                                printDoc.PrinterSettings.ToPage = p2;
                                printDoc.PrinterSettings.PrintRange = PrintRange.SomePages;
                            }
                            else
                            {
                                MessageBox.Show("Intervalo inválido. Use formato '1-3'.", "Erro", MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        else
                        {
                            if (int.TryParse(pageSelection, out var page))
                            {
                                printDoc.PrinterSettings.FromPage = page;
                                printDoc.PrinterSettings.ToPage = page;
                                printDoc.PrinterSettings.PrintRange = PrintRange.SomePages;
                            }
                        }
                    }

                    // Without a printer name the standard print dialog decides, and its settings
                    // replace the document's own. Cancelling it prints nothing.
                    if (string.IsNullOrWhiteSpace(printerName))
                    {
                        using var dialog = new PrintDialog
                        {
                            Document = printDoc,
                            AllowSomePages = true,
                            UseEXDialog = true
                        };

                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            printDoc.PrinterSettings = dialog.PrinterSettings;
                            printDoc.Print();
                        }
                    }
                    else
                    {
                        printDoc.Print();
                    }
                }
            }
            else if (ext == ".rtf" || ext == ".xml")
            {
                string text;
                // RTF is loaded through a RichTextBox so that only its plain text is printed,
                // without formatting. XML is printed as the raw file text.
                if (ext == ".rtf")
                {
                    using var rtb = new RichTextBox();
                    rtb.LoadFile(documentPath, RichTextBoxStreamType.RichText);
                    text = rtb.Text;
                }
                else
                {
                    text = File.ReadAllText(documentPath);
                }

                using var printDoc = new PrintDocument();
                printDoc.DocumentName = Path.GetFileName(documentPath);

                // Captured by the page handler and advanced on each page, so each page starts
                // where the previous one stopped.
                int currentChar = 0;

                printDoc.PrintPage += (_, e) =>
                {
                    var area = e.MarginBounds;
                    using var format = new StringFormat();

                    // MeasureString reports how many characters of the remaining text fit inside
                    // the margins. For 5,000 characters with 1,800 fitting per page, pages start
                    // at 0, 1,800 and 3,600, and the third page ends the job.
                    e.Graphics.MeasureString(text.Substring(currentChar), SystemFonts.DefaultFont,
                        area.Size, format, out var charsFitted, out int _);

                    e.Graphics.DrawString(text.Substring(currentChar, charsFitted), SystemFonts.DefaultFont,
                        Brushes.Black, area, format);

                    currentChar += charsFitted;
                    // Empty text still prints one blank page, because 0 < 0 is false on the first
                    // call.
                    e.HasMorePages = currentChar < text.Length;
                };

                if (string.IsNullOrWhiteSpace(printerName))
                {
                    using var dialog = new PrintDialog { Document = printDoc };
                    if (dialog.ShowDialog() == DialogResult.OK)
                        printDoc.Print();
                }
                else
                {
                    printDoc.PrinterSettings.PrinterName = printerName;
                    printDoc.Print();
                }
            }
            else
            {
                // The supported extensions are ".pdf", ".rtf" and ".xml"; anything else shows its
                // extension in this message.
                MessageBox.Show("Formato não suportado: " + ext, "Erro",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        catch (Exception ex)
        {
            // Catches failures from any branch and reports them through Invoke, then the finally
            // block still releases the fallback document and the temporary file.
            ShowPrintError("Erro inesperado durante a impressão", ex);
        }
        finally
        {
            // Only a document loaded here is disposed; the renderer's document stays open for
            // viewing.
            fallbackDoc?.Dispose();
            if (tempPdfPath != null)
                File.Delete(tempPdfPath);
        }
    }

    // Imprime o arquivo carregado como texto através de um RichTextBox
    private void PrintTextFile(RichTextBoxStreamType type)
    {
        string text;

        using (var rtb = new RichTextBox())
        {
            rtb.LoadFile(documentPath, type);
            text = rtb.Text;
        }

        using var printDoc = new PrintDocument();
        int currentChar = 0;

        printDoc.PrintPage += (_, e) =>
        {
            var area = e.MarginBounds;
            using var format = new StringFormat();

            e.Graphics.MeasureString(text.Substring(currentChar), SystemFonts.DefaultFont,
                area.Size, format, out var charsFitted, out int _);

            e.Graphics.DrawString(text.Substring(currentChar, charsFitted), SystemFonts.DefaultFont, Brushes.Black,
                area, format);

            currentChar += charsFitted;
            e.HasMorePages = currentChar < text.Length;
        };

        using var dialog = new PrintDialog { Document = printDoc };
        dialog.AllowSomePages = true;
        dialog.UseEXDialog = true;

        if (dialog.ShowDialog() == DialogResult.OK)
        {
            printDoc.PrinterSettings = dialog.PrinterSettings;
            printDoc.Print();
        }
    }

    #endregion

    #region Override no dispose

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The viewer control and the renderer are disposed only on an explicit Dispose, so a
            // finalizer pass never touches managed objects.
            docControl?.Dispose();
            pdfRenderer?.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion

    #region Funções auxiliares

    // Função que cria um Clipboard e carrega para STA
    internal static void SetClipboardTextSafe(string text)
    {
        // The clipboard needs a single-threaded apartment, which the print worker thread does not
        // have. A dedicated STA thread sets the text.
        var thread = new Thread(() => { Clipboard.SetText(text); });

        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        // Join makes the call synchronous, so the confirmation message that follows appears only
        // after the text has been set.
        thread.Join();
    }

    // Função para mostrar erro de impressão
    private void ShowPrintError(string userMessage, Exception ex)
    {
        // Invoke runs the message box on the form's thread and blocks the calling worker until the
        // user dismisses it. The loading window therefore stays open until the error has been
        // read.
        Invoke(() =>
        {
            MessageBox.Show(userMessage + "\n\n" + ex.Message, "Erro ao Imprimir", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        });
    }

    // Função para montar os botões de ação
    private void AddFooterButtons()
    {
        // Builds a 70-pixel footer docked to the bottom. A left panel holds the print, links and
        // close buttons; a centred panel holds page navigation for PDFs only; a right panel holds
        // the information icon.
        var footerPanel = new Panel
        {
            Dock = DockStyle.Bottom,
            Height = 70,
            BackColor = Color.Transparent
        };

        var leftPanel = new FlowLayoutPanel
        {
            FlowDirection = FlowDirection.LeftToRight,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            Dock = DockStyle.Left,
            Padding = new Padding(15),
            WrapContents = false,
            Margin = Padding.Empty
        };

        var centerContainer = new Panel { Dock = DockStyle.Fill };

        var centerPanel = new FlowLayoutPanel
        {
            FlowDirection = FlowDirection.LeftToRight,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            Dock = DockStyle.None,
            Anchor = AnchorStyles.None,
            Padding = new Padding(5),
            WrapContents = false,
            Margin = new Padding(0)
        };
        // The centre panel is not docked, so it keeps the size of its buttons and is positioned by
        // hand inside a filling container.
        centerContainer.Controls.Add(centerPanel);

        centerContainer.Resize += (s, e) =>
        {
            // Centres the panel: an 800×70 container with a 600×45 panel puts it at (100, 12),
            // with integer division dropping the half pixel.
            centerPanel.Location = new Point(
                (centerContainer.ClientSize.Width - centerPanel.Width) / 2,
                (centerContainer.ClientSize.Height - centerPanel.Height) / 2
            );
        };

        var btnPrint = new Button { Text = Resource.IMPRIMIR, Width = 120, Height = 35 };
        btnPrint.Click += (_, _) =>
        {
            // Follows the same dialog and loading-window steps as PrintDocument, but the task is
            // not awaited. The form stays open, and any exception inside SendDocumentToPrinter is
            // handled there.
            using var dialog = new PrinterSelectionDialog(docControl ?? this, disableLocalPrinters,
                Path.GetExtension(documentPath));
            if (dialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPrinter))
            {
                var loading = new LoadingForm();
                loading.Show(this);
                loading.BringToFront();
                loading.Refresh();

                Task.Run(() =>
                {
                    try
                    {
                        SendDocumentToPrinter(dialog.SelectedPrinter, dialog.SelectedPages);
                    }
                    finally
                    {
                        if (loading.InvokeRequired)
                            loading.Invoke(() => loading.Close());
                        else
                            loading.Close();
                    }
                });
            }
        };
        leftPanel.Controls.Add(btnPrint);

        var btnLinks = new Button { Text = Resource.LINKS_DISPONIVEIS, Width = 120, Height = 35 };

        // With a renderer, the links are read once here, and the button exists only if the
        // document had at least one link when the footer was built.
        if (pdfRenderer != null)
        {
            var links = loader.AllLinks;
            if (links is { Count: > 0 })
            {
                btnLinks.Click += (_, _) =>
                {
                    var modal = new LinkModal(loader.AllLinks, disableLinks);
                    modal.ShowDialog();
                };
                leftPanel.Controls.Add(btnLinks);
            }
        }
        else if (loader.LastHandler is PdfDocumentHandler pdfHandler)
        {
            // With a PDF handler, the button always exists and the links are read at click time.
            // The list can therefore change with the page shown, and an empty list only shows a
            // notice.
            btnLinks.Click += (_, _) =>
            {
                if (pdfHandler.CurrentLinks.Count > 0)
                {
                    var modal = new LinkModal(pdfHandler.CurrentLinks, disableLinks);
                    modal.ShowDialog();
                }
                else
                {
                    MessageBox.Show("Nenhum link encontrado nesta página.", "Aviso", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
            };
            leftPanel.Controls.Add(btnLinks);
        }

        // Navigation is built only for PDFs; other documents get just the print, links, close and
        // information controls.
        if (pdfRenderer != null || loader.LastHandler is PdfDocumentHandler)
        {
            var btnFirst = new Button { Text = "<< Primeira", Width = 100, Height = 35 };
            var btnPrev = new Button { Text = Resource.PAGINA_ANTERIOR, Width = 100, Height = 35 };
            var btnNext = new Button { Text = Resource.PROXIMA_PAGINA, Width = 100, Height = 35 };
            var btnLast = new Button { Text = "Última >>", Width = 100, Height = 35 };

            var txtPage = new TextBox
            {
                Width = 75,
                Height = 30,
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                TextAlign = HorizontalAlignment.Center,
                Multiline = true,
                BorderStyle = BorderStyle.Fixed3D,
                Margin = new Padding(5, 5, 5, 0),
                MaxLength = 6
            };

            // Keys other than digits and control keys such as Backspace are discarded, so typed
            // input stays numeric; MaxLength caps it at 6 characters.
            txtPage.KeyPress += (s, e) =>
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                    e.Handled = true;
            };

            var lblTotalPages = new Label
            {
                AutoSize = true,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleCenter,
                Padding = new Padding(0, 8, 0, 0)
            };

            // Renderer pages are zero-based. The previous and next handlers clamp the index to 0
            // through PageCount - 1, and each handler ends by refreshing the box, the total and
            // the button states.
            if (pdfRenderer != null)
            {
                btnFirst.Click += (a, e) =>
                {
                    pdfRenderer.Page = 0;
                    UpdatePageInfo(pdfRenderer.Page, pdfRenderer.Document.PageCount, btnFirst, btnPrev, btnNext,
                        btnLast, txtPage, lblTotalPages);
                };
                btnPrev.Click += (a, e) =>
                {
                    if (pdfRenderer.Page > 0)
                        pdfRenderer.Page--;
                    UpdatePageInfo(pdfRenderer.Page, pdfRenderer.Document.PageCount, btnFirst, btnPrev, btnNext,
                        btnLast, txtPage, lblTotalPages);
                };
                btnNext.Click += (a, e) =>
                {
                    if (pdfRenderer.Page < pdfRenderer.Document.PageCount - 1)
                        pdfRenderer.Page++;
                    UpdatePageInfo(pdfRenderer.Page, pdfRenderer.Document.PageCount, btnFirst, btnPrev, btnNext,
                        btnLast, txtPage, lblTotalPages);
                };
                btnLast.Click += (a, e) =>
                {
                    pdfRenderer.Page = pdfRenderer.Document.PageCount - 1;
                    UpdatePageInfo(pdfRenderer.Page, pdfRenderer.Document.PageCount, btnFirst, btnPrev, btnNext,
                        btnLast, txtPage, lblTotalPages);
                };

                // The initial call fills the page box and total before the user clicks anything.
                UpdatePageInfo(pdfRenderer.Page, pdfRenderer.Document.PageCount, btnFirst, btnPrev, btnNext, btnLast,
                    txtPage, lblTotalPages);
            }
            else if (loader.LastHandler is PdfDocumentHandler pdfHandler)
            {
                // The handler's own methods move the page, and its CurrentPage and PageCount are
                // read back afterwards to refresh the footer.
                btnFirst.Click += (a, e) =>
                {
                    pdfHandler.GoToFirstPage();
                    UpdatePageInfo(pdfHandler.CurrentPage, pdfHandler.PageCount, btnFirst, btnPrev, btnNext, btnLast,
                        txtPage, lblTotalPages);
                };
                btnPrev.Click += (a, e) =>
                {
                    pdfHandler.PreviousPage();
                    UpdatePageInfo(pdfHandler.CurrentPage, pdfHandler.PageCount, btnFirst, btnPrev, btnNext, btnLast,
                        txtPage, lblTotalPages);
                };
                btnNext.Click += (a, e) =>
                {
                    pdfHandler.NextPage();
                    UpdatePageInfo(pdfHandler.CurrentPage, pdfHandler.PageCount, btnFirst, btnPrev, btnNext, btnLast,
                        txtPage, lblTotalPages);
                };
                btnLast.Click += (a, e) =>
                {
                    pdfHandler.GoToLastPage();
                    UpdatePageInfo(pdfHandler.CurrentPage, pdfHandler.PageCount, btnFirst, btnPrev, btnNext, btnLast,
                        txtPage, lblTotalPages);
                };
                UpdatePageInfo(pdfHandler.CurrentPage, pdfHandler.PageCount, btnFirst, btnPrev, btnNext, btnLast,
                    txtPage, lblTotalPages);
            }

            // Controls are added in reading order, so the footer shows first, previous, the page
            // box, " de ", the total, next and last.
            centerPanel.Controls.Add(btnFirst);
            centerPanel.Controls.Add(btnPrev);
            centerPanel.Controls.Add(txtPage);
            centerPanel.Controls.Add(new Label
            {
                Text = " de ",
                AutoSize = true,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                Padding = new Padding(0, 8, 0, 0)
            });
            centerPanel.Controls.Add(lblTotalPages);
            centerPanel.Controls.Add(btnNext);
            centerPanel.Controls.Add(btnLast);

            txtPage.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    if (int.TryParse(txtPage.Text, out int page))
                    {
                        // The box holds a 1-based number, converted here to the zero-based index
                        // both viewers use. With 10 pages, typing 10 gives index 9, while 0 or 11
                        // falls outside the range and shows a warning.
                        page = page - 1;
                        // The total comes from the renderer, then from the PDF handler, and is 0
                        // when neither exists. With 0 pages, any number is rejected.
                        int totalPages = pdfRenderer?.Document.PageCount
                                         ?? (loader.LastHandler as PdfDocumentHandler)?.PageCount
                                         ?? 0;

                        if (page < 0 || page >= totalPages)
                        {
                            MessageBox.Show("A página informada não existe.", "Aviso", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        else if (pdfRenderer != null)
                        {
                            pdfRenderer.Page = page;
                            UpdatePageInfo(pdfRenderer.Page, pdfRenderer.Document.PageCount, btnFirst, btnPrev, btnNext,
                                btnLast, txtPage, lblTotalPages);
                        }
                        else if (loader.LastHandler is PdfDocumentHandler pdfHandler)
                        {
                            // The handler's non-public RenderPage is found by reflection and
                            // passed the index and false. If no such method exists, the
                            // null-conditional skips the call and the footer is refreshed from the
                            // handler's unchanged page.
                            typeof(PdfDocumentHandler)
                                .GetMethod("RenderPage", BindingFlags.NonPublic | BindingFlags.Instance)
                                ?.Invoke(pdfHandler, [page, false]);

                            UpdatePageInfo(
                                pdfHandler.CurrentPage,
                                pdfHandler.PageCount,
                                btnFirst,
                                btnPrev,
                                btnNext,
                                btnLast,
                                txtPage,
                                lblTotalPages
                            );
                        }
                    }
                    else
                    {
                        MessageBox.Show("Número de página inválido.", "Erro", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }

                    // Stops the Enter key from reaching the multiline box, so no line break is
                    // added to the page number.
                    e.SuppressKeyPress = true;
                }
            };
        }

        var rightPanel = new FlowLayoutPanel
        {
            FlowDirection = FlowDirection.RightToLeft,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            Dock = DockStyle.Right,
            Padding = new Padding(15),
            WrapContents = false,
            Margin = Padding.Empty
        };

        var btnClose = new Button { Text = Resource.FECHAR, Width = 120, Height = 35 };
        btnClose.Click += (a, e) => Close();
        // The close button joins the left panel after the print and links buttons, so it appears
        // last in that row.
        leftPanel.Controls.Add(btnClose);

        var imgInfo = new PictureBox
        {
            Image = LoadEmbeddedImage("info.png"),
            SizeMode = PictureBoxSizeMode.Zoom,
            Width = 28,
            Height = 30,
            Cursor = Cursors.Hand,
            Margin = new Padding(0, 5, 0, 0)
        };
        rightPanel.Controls.Add(imgInfo);
        // The tooltip is created here and is not kept in a field.
        new ToolTip().SetToolTip(imgInfo, "Informações");

        imgInfo.Click += (a, e) =>
        {
            // The information window is built afresh on each click and disposed when its
            // ShowDialog returns.
            using var modal = new Form
            {
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                Size = new Size(550, 710),
                Text = "Informações",
                ShowInTaskbar = false,
                TopMost = true
            };

            modal.BringToFront();
            modal.Activate();

            // Three label rows of 40 pixels alternate with three image rows of 150. The last two
            // rows split the remaining height between the OK button and the version text in a
            // ratio of 100 to 170.
            var table = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RowCount = 8,
                ColumnCount = 1
            };

            table.RowStyles.Clear();
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 150));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 150));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 150));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 170));

            var lblZoom = new Label
            {
                Text = "Zoom:",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", 11, FontStyle.Bold),
                Padding = new Padding(10, 10, 0, 0)
            };
            table.Controls.Add(lblZoom, 0, 0);

            var picZoom = new PictureBox
            {
                Dock = DockStyle.Fill,
                Image = LoadEmbeddedImage("zoom.png"),
                SizeMode = PictureBoxSizeMode.Zoom,
                MinimumSize = new Size(0, 120),
                Margin = new Padding(0, 10, 0, 20)
            };
            table.Controls.Add(picZoom, 0, 1);

            var lblRolar = new Label
            {
                Text = "Rolar:",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", 11, FontStyle.Bold),
                Padding = new Padding(10, 0, 0, 0)
            };
            table.Controls.Add(lblRolar, 0, 2);

            var picScroll = new PictureBox
            {
                Dock = DockStyle.Fill,
                Image = LoadEmbeddedImage("scroll.png"),
                SizeMode = PictureBoxSizeMode.Zoom,
                MinimumSize = new Size(0, 120),
                Margin = new Padding(0, 5, 0, 20)
            };
            table.Controls.Add(picScroll, 0, 3);

            var lblArrastar = new Label
            {
                Text = "Arrastar:",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", 11, FontStyle.Bold),
                Padding = new Padding(10, 0, 0, 0)
            };
            table.Controls.Add(lblArrastar, 0, 4);

            var picScrollDrag = new PictureBox
            {
                Dock = DockStyle.Fill,
                Image = LoadEmbeddedImage("scroll2.png"),
                SizeMode = PictureBoxSizeMode.Zoom,
                MinimumSize = new Size(0, 120),
                Margin = new Padding(0, 5, 0, 20)
            };
            table.Controls.Add(picScrollDrag, 0, 5);

            var btnOk = new Button
            {
                Text = "OK",
                Anchor = AnchorStyles.None,
                AutoSize = true
            };

            btnOk.Click += (_, _) => modal.Close();
            table.Controls.Add(btnOk, 0, 6);

            // The version comes from the assembly file's version resource, and the build stamp is
            // the file's last write time, formatted as day, month and year, then hour and minute.
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            var buildDate = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location).ToString("ddMMyyyy.HHmm");

            var lblVersion = new Label
            {
                Text = $"Versão: {version}\n" +
                       $"Build: {buildDate}\n" +
                       $"Copyright (c) 1993-{DateTime.Now.Year} Dratador Informática",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.BottomRight,
                Font = new Font("Segoe UI", 9, FontStyle.Regular),
                ForeColor = Color.DarkSlateGray,
                Margin = new Padding(0, 0, 4, 5)
            };

            table.Controls.Add(lblVersion, 0, 7);

            modal.Controls.Add(table);
            modal.ShowDialog(this);
        };

        // Docking runs from the back of the z-order, so the Fill container is added first: it is
        // docked last and takes only the space the left and right panels leave.
        footerPanel.Controls.Add(centerContainer);
        // Both side panels are added after the container, which puts them behind it in the
        // z-order. They are docked first, so each is placed before the container fills what
        // remains.
        footerPanel.Controls.Add(leftPanel);
        footerPanel.Controls.Add(rightPanel);

        var footerLine = new Panel { Dock = DockStyle.Bottom, Height = 1, BackColor = Color.LightGray };
        Controls.Add(footerLine);
        // Index 0 puts the separator at the front of the z-order. It is docked after the footer
        // panel, which is added behind it, so the line sits just above the footer.
        Controls.SetChildIndex(footerLine, 0);

        Controls.Add(footerPanel);
    }

    // Função para carregar a imagem do icone
    private static Image LoadEmbeddedImage(string fileName)
    {
        // Images are looked up as manifest resources under the "CalveRel.Resources." prefix, so a
        // name such as "info.png" must match the embedded resource exactly, case included.
        var assembly = Assembly.GetExecutingAssembly();
        var resourceName = $"CalveRel.Resources.{fileName}";

        var stream = assembly.GetManifestResourceStream(resourceName);

        // A missing image throws. When this happens while the footer is being built, the
        // constructor's catch reports it and closes the form.
        if (stream == null)
            throw new FileNotFoundException($"Recurso {resourceName} não encontrado.");

        // GDI+ may read the stream again whenever the image is drawn, so it stays open for the
        // image's lifetime and is not disposed here.
        return Image.FromStream(stream);
    }

    // Função para atualizar informação da página
    private void UpdatePageInfo(int currentPage, int totalPages, Button btnFirst, Button btnPrev, Button btnNext,
        Button btnLast)
    {
        lblPageInfo.Text = $"Página {currentPage + 1} de {totalPages}";
        UpdateNavigationButtons(currentPage, totalPages, btnFirst, btnPrev, btnNext, btnLast);
    }

    // Função para atualizar informação do botão de navegação
    private void UpdateNavigationButtons(int currentPage, int totalPages, Button btnFirst, Button btnPrev, Button btnNext,
        Button btnLast)
    {
        // With one page or none, all four buttons are disabled. Otherwise the buttons follow the
        // zero-based index: on page 0 of 5 first and previous are off, and on page 4 next and last
        // are off.
        if (totalPages <= 1)
        {
            btnNext.Enabled = btnLast.Enabled = btnPrev.Enabled = btnFirst.Enabled = false;
            return;
        }

        btnFirst.Enabled = currentPage > 0;
        btnPrev.Enabled = currentPage > 0;
        btnNext.Enabled = currentPage < totalPages - 1;
        btnLast.Enabled = currentPage < totalPages - 1;
    }

    // Função para verficar o botão de clique do link
    private void OnLinkClicked(object? sender, LinkClickedEventArgs e)
    {
        // Empty link text is rejected before the disableLinks check, so both modes show the same
        // warning for it.
        var url = e.LinkText;
        if (string.IsNullOrWhiteSpace(url))
        {
            MessageBox.Show("O link é inválido ou está vazio.", "Aviso",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // With links disabled, the address is never opened; the user can only copy it. No further
        // check is made on what the text contains.
        if (disableLinks)
        {
            var resp = MessageBox.Show(
                "Por questões de performance e segurança, o navegador de internet não será aberto automaticamente pelo sistema da Dratador.\n\n" +
                "Deseja copiar o 'link' para a 'área de trabalho' do Windows e receber orientação de como abrir este link manualmente?",
                "Tratamento de Link",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (resp == DialogResult.Yes)
            {
                SetClipboardTextSafe(url);
                MessageBox.Show("O link foi copiado para a área de transferência (Ctrl+C).\n\n" +
                                "Abra uma aba no navegador e pressione Ctrl+V para colar o link.",
                    "Link copiado", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return;
        }

        // Only absolute http and https addresses open. An ftp address, or a bare host name without
        // a scheme, gets the invalid-link warning instead.
        if (!IsWebLink(url))
        {
            MessageBox.Show("O link é inválido ou está vazio.", "Aviso",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // Abre normalmente
        OpenInBrowser(url);
    }

    // Verifica se o link é um endereço http ou https absoluto
    internal static bool IsWebLink(string url) =>
        Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
        (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

    // Abre o endereço no navegador padrão. Mono finds xdg-open for shell execution but reports a
    // failure without running it, so on Unix xdg-open is started directly.
    internal static void OpenInBrowser(string url)
    {
        // Shell execution hands the address to the system's default handler for its scheme.
        try
        {
            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
        }
        catch (System.ComponentModel.Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix)
        {
            // The filter limits the fallback to Unix, so on other platforms the exception reaches
            // the caller. The address is quoted so it stays a single argument.
            Process.Start(new ProcessStartInfo { FileName = "xdg-open", Arguments = $"\"{url}\"", UseShellExecute = false });
        }
    }

    // Outra função que atualiza informação da página
    private void UpdatePageInfo(int currentPage, int totalPages, Button btnFirst, Button btnPrev, Button btnNext,
        Button btnLast, TextBox txtPageInput, Label lblTotalPages)
    {
        // Shows the zero-based index as a 1-based number: index 0 of 12 shows "1" in the box and
        // "12" as the total.
        txtPageInput.Text = (currentPage + 1).ToString();
        lblTotalPages.Text = totalPages.ToString();

        // A one-page document, or one with no pages, locks the page box as well as the buttons,
        // since there is nowhere to jump to.
        if (totalPages <= 1)
        {
            txtPageInput.ReadOnly = true;
            txtPageInput.Enabled = false;
        }
        else
        {
            txtPageInput.ReadOnly = false;
            txtPageInput.Enabled = true;
        }

        UpdateNavigationButtons(currentPage, totalPages, btnFirst, btnPrev, btnNext, btnLast);
    }

    // Função que controla clique do TreeView
    private void OnTreeLinkClicked(object? sender, TreeNodeMouseClickEventArgs e)
    {
        // Only nodes whose Tag is a string starting with "http" in any letter case count as links.
        // Other nodes keep normal tree behaviour.
        if (e.Node?.Tag is not string url || !url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            return;

        var tv = sender as TreeView;
        if (tv == null) return;

        // Só abre se for clique no texto
        var hit = tv.HitTest(e.Location);
        // Clicks on the expand glyph, the indent or empty row space are ignored, so expanding a
        // node never opens its link.
        if (hit.Location != TreeViewHitTestLocations.Label) return;

        if (disableLinks)
        {
            var resp = MessageBox.Show("Por questões de performance e segurança, o navegador de internet não será aberto automaticamente pelo sistema da Dratador.\n\n" +
                                       "Deseja copiar o 'link' para a área de transferência e abrir manualmente?",
                "Tratamento de Link", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (resp == DialogResult.Yes)
            {
                SetClipboardTextSafe(url);
                MessageBox.Show("O link foi copiado para a área de transferência (Ctrl+C).", "Link copiado",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return;
        }

        // The prefix test above also lets through text such as "httpx", so the full scheme check
        // runs again before opening.
        if (!IsWebLink(url))
            return;

        // Abre normalmente
        OpenInBrowser(url);
    }

    // Função para fazer o parse das páginas a serem impressas
    private IEnumerable<int> ParsePages(string input, int totalPages)
    {
        // Page numbers here are 1-based, and the result is always sorted with no duplicates.
        var result = new List<int>();

        if (string.IsNullOrWhiteSpace(input))
        {
            // Empty input means every page, 1 through totalPages. SendDocumentToPrinter does not
            // reach this case, because it calls this method only with a non-blank selection.
            for (var i = 1; i <= totalPages; i++)
                result.Add(i);
            return result;
        }

        var parts = input.Split(',');
        foreach (var part in parts)
        {
            var clean = part.Trim();
            // Each comma-separated part is either a range "a-b" or a single number. Parts that do
            // not parse are skipped without a message.
            if (clean.Contains("-"))
            {
                var rangeParts = clean.Split('-');
                if (rangeParts.Length == 2 &&
                    int.TryParse(rangeParts[0], out var start) &&
                    int.TryParse(rangeParts[1], out var end))
                {
                    // Reversed ranges are swapped, so "5-2" means 2 to 5. The loop stops at
                    // totalPages and drops non-positive numbers: for 6 pages, "0-3" gives 1, 2 and
                    // 3.
                    if (start > end) (start, end) = (end, start);
                    for (var i = start; i <= end && i <= totalPages; i++)
                        if (i > 0) result.Add(i);
                }
            }
            else
            {
                // A single number outside 1 through totalPages is dropped.
                if (int.TryParse(clean, out var page) && page > 0 && page <= totalPages)
                    result.Add(page);
            }
        }

        // The same page from overlapping parts, such as "1-3,2", appears once.
        return result.Distinct().OrderBy(p => p);
    }
    
    private void CalveRelForm_Load(object sender, EventArgs e)
    {
    }
    
    // Função para extrair as páginas para um pdf temporário
    private string ExtractPagesToTempPdf(string sourcePath, IEnumerable<int> pages)
    {
        // A new GUID in each name keeps concurrent or repeated print jobs from sharing a temporary
        // file. The caller deletes the file when printing ends.
        var tempPath = Path.Combine(Path.GetTempPath(), $"dratador_split_{Guid.NewGuid()}.pdf");
        LoadingForm? loading = null;

        try
        {
            // Mostrar loading enquanto processa
            Invoke(() =>
            {
                loading = new LoadingForm();
                loading.Show(this);
                loading.Refresh();
            });

            // Import mode is the open mode that allows pages to be copied from the source into
            // another PdfSharp document.
            using var inputDoc = PdfReader.Open(sourcePath, PdfDocumentOpenMode.Import);
            using var outputDoc = new PdfSharp.Pdf.PdfDocument();

            foreach (var p in pages.Distinct().OrderBy(p => p))
            {
                // Numbers arrive 1-based while PdfSharp's page list is zero-based, hence p - 1;
                // pages beyond the source's count are skipped.
                if (p > 0 && p <= inputDoc.PageCount)
                    outputDoc.AddPage(inputDoc.Pages[p - 1]);
            }

            outputDoc.Save(tempPath);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Erro ao gerar PDF temporário:\n" + ex.Message, "Erro",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            // After the message, the exception is rethrown so SendDocumentToPrinter's catch
            // reports it too and prints nothing.
            throw;
        }
        finally
        {
            // Fechar loading depois que terminar
            if (loading != null)
                Invoke(() => loading.Close());
        }

        return tempPath;
    }

    #endregion

    #region Loading Modal

    // Classe de modal que abre quando é pra imprimir, exibe uma barra de carregamento ("Aguarde")
    private class LoadingForm : Form
    {
        /// <summary>
        /// The marquee style animates without a known amount of progress. That is why the print
        /// paths do their work on a worker thread while this window stays on the UI thread.
        /// </summary>
        private ProgressBar progressBar;

        public LoadingForm()
        {
            Text = "Aviso";
            Size = new Size(300, 100);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // No control box is shown, so the user cannot close the window; only the code that
            // opened it closes it.
            ControlBox = false;

            progressBar = new ProgressBar
            {
                Style = ProgressBarStyle.Marquee,
                Dock = DockStyle.Fill,
                MarqueeAnimationSpeed = 30
            };

            var label = new Label
            {
                Text = "Aguarde processamento...",
                Dock = DockStyle.Top,
                Height = 30,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };

            // The label is added after the bar, which puts it behind the bar in the z-order. It is
            // docked first along the top, and the bar fills the rest.
            Controls.Add(progressBar);
            Controls.Add(label);
        }
    }

    #endregion

    #region Override do método InitializeComponent

    /// <summary>
    /// A maximized window with a fixed border and no minimize or maximize box cannot be resized.
    /// Together with WndProc, which blocks moving it, the document always fills the screen.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        WindowState = FormWindowState.Maximized;
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        ControlBox = true;
        Name = "CalveRel";
        StartPosition = FormStartPosition.CenterScreen;
        Load += CalveRelForm_Load;
        ResumeLayout(false);
    }
    
    #endregion
}
