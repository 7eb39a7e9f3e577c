using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalveRel.Utils;
using CalveRel.Resources;

namespace CalveRel.UI
{
    /// <summary>
    /// Dialog form for selecting a printer and optionally specifying pages to print (for PDF).
    /// </summary>
    public class PrinterSelectionDialog : Form
    {
        /// <summary>
        /// Gets the name of the selected printer.
        /// </summary>
        public string? SelectedPrinter { get; private set; }

        /// <summary>
        /// Gets the text entered in the pages textbox (only for PDFs).
        /// </summary>
        public string? SelectedPages => txtPages?.Text;

        /// <summary>
        /// Initializes a new instance centered relative to a given control, with optional RDP filter and PDF page input.
        /// </summary>
        public PrinterSelectionDialog(Control? relativeTo, bool onlyRedirectRdpPrinters, string? fileExtension)
            : this(onlyRedirectRdpPrinters, fileExtension)
        {
            // Position is only set when a control is given; the start position then goes back to
            // Manual, so the CenterParent set by the other constructor does not replace it.
            if (relativeTo != null)
            {
                this.StartPosition = FormStartPosition.Manual;

                // Calcula posição centralizada relativo ao relativeTo
                var pt = relativeTo.PointToScreen(Point.Empty);

                // When the control scrolls horizontally, half the scroll offset is subtracted so
                // the dialog shifts left by that amount.
                int scrollFix = 0;
                if (relativeTo is ScrollableControl sc && sc.HorizontalScroll.Visible)
                {
                    scrollFix = sc.HorizontalScroll.Value;
                }

                // Example: a 600x400 control at screen (100,50) with a 400x240 dialog and no
                // scroll gives (200,130).
                this.Location = new Point(
                    pt.X + (relativeTo.Width - this.Width) / 2 - (scrollFix / 2),
                    pt.Y + (relativeTo.Height - this.Height) / 2
                );
            }
        }

        /// <summary>
        /// One tooltip is shared by the combo's handlers and is released in Dispose.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip
        {
            AutoPopDelay = 10000,
            InitialDelay = 500,
            ReshowDelay = 200,
            ShowAlways = true
        };
        private TextBox? txtPages;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterSelectionDialog"/> class.
        /// Configura controles dinâmicos: combo de impressoras, label e textbox de páginas condicional,
        /// botões centralizados e ícone dinâmico.
        /// </summary>
        /// <param name="onlyRedirectRdpPrinters">If set to <c>true</c>, filters only printers using redirection (e.g., RDP).</param>
        /// <param name="fileExtension">Optional file extension (e.g. ".pdf") to determine whether to show pages textbox.</param>
        public PrinterSelectionDialog(bool onlyRedirectRdpPrinters, string? fileExtension = null)
        {
            this.Text = Resource.IMPRIMIR;
            this.Width = 400;
            this.Height = 240;
            // This is replaced by CenterParent a few lines below, so that value is the one in
            // effect when no relative control is given.
            this.StartPosition = FormStartPosition.Manual; // Manual para posicionar depois
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;

            this.StartPosition = FormStartPosition.CenterParent;
            this.BringToFront();
            this.Activate();

            // Set icon from internal resource
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CalveRel.Resources.impressora.png"))
            {
                if (stream != null)
                {
                    // The bitmap is disposed after the icon is made; the icon is built from a
                    // handle taken from it.
                    using var icon = new Bitmap(stream);
                    this.Icon = Icon.FromHandle(icon.GetHicon());
                }
            }

            // Printer selection label
            var label = new Label
            {
                Text = Resource.DESTINO,
                AutoSize = true,
                Top = 25,
                Left = (this.ClientSize.Width - 300) / 2,
            };

            // Printer combo box
            var comboPrinters = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = 300,
                Top = 45,
                Left = (this.ClientSize.Width - 300) / 2,
            };

            // A second Resize handler (PositionButtons) also re-centres the combo, so this one
            // repeats that work.
            this.Resize += (_, _) => comboPrinters.Left = (this.ClientSize.Width - comboPrinters.Width) / 2;

            // The tooltip is suppressed while the list is open and restored when it closes, so it
            // does not cover the dropped list.
            bool isDropDownOpen = false;

            comboPrinters.MouseMove += (s, e) =>
            {
                if (!isDropDownOpen && comboPrinters.IsHandleCreated)
                {
                    string? selected = comboPrinters.SelectedItem as string;
                    if (selected != null)
                    {
                        toolTip.SetToolTip(comboPrinters, selected);
                    }
                }
            };

            comboPrinters.DropDown += (s, e) =>
            {
                isDropDownOpen = true;
                if (comboPrinters.IsHandleCreated)
                {
                    // Passing null removes the tooltip text for the combo.
                    toolTip.SetToolTip(comboPrinters, null); // Hides tooltip
                }
            };

            comboPrinters.DropDownClosed += (s, e) =>
            {
                isDropDownOpen = false;
                if (comboPrinters.IsHandleCreated)
                {
                    string? selected = comboPrinters.SelectedItem as string;
                    if (selected != null)
                    {
                        toolTip.SetToolTip(comboPrinters, selected);
                    }
                }
            };


            // With the RDP filter on, only printers that PrinterHelper.IsRdpPrinter accepts are
            // listed; the list is sorted case-insensitively.
            var printers = PrinterSettings.InstalledPrinters.Cast<string>()
                .Where(p => !onlyRedirectRdpPrinters || PrinterHelper.IsRdpPrinter(p))
                .OrderBy(p => p, StringComparer.OrdinalIgnoreCase)
                .ToList();

            // Default printer detection
            var defaultPrinter = new PrinterSettings().PrinterName;
            // The default printer goes first with a " (default)" suffix and is left out of the
            // rest, so it appears only once.
            if (printers.Contains(defaultPrinter, StringComparer.OrdinalIgnoreCase))
            {
                comboPrinters.Items.Add($"{defaultPrinter} (default)");
                foreach (var printer in printers.Where(p => !p.Equals(defaultPrinter, StringComparison.OrdinalIgnoreCase)))
                {
                    comboPrinters.Items.Add(printer);
                }
            }
            else
            {
                foreach (var printer in printers)
                {
                    comboPrinters.Items.Add(printer);
                }
            }

            // With no printers the combo stays empty and nothing is selected, so OK leaves
            // SelectedPrinter null.
            if (comboPrinters.Items.Count > 0)
                comboPrinters.SelectedIndex = 0;

            // Label for pages
            var lblPages = new Label
            {
                Text = "Páginas (ex: 1-3, 5, 7-10):",
                AutoSize = true,
                Top = comboPrinters.Bottom + 15,
                Left = (this.ClientSize.Width - 300) / 2,
                Visible = string.Equals(fileExtension, ".pdf", StringComparison.OrdinalIgnoreCase)
            };

            // Textbox for pages
            txtPages = new TextBox
            {
                Width = 300,
                Top = lblPages.Bottom + 5,
                Left = (this.ClientSize.Width - 300) / 2,
                Visible = lblPages.Visible
            };

            // Buttons
            int buttonWidth = 75;
            int buttonHeight = 25;
            int spacing = 10;
            int gapTop = 15;

            var btnOk = new Button
            {
                Text = Resource.IMPRIMIR,
                Width = buttonWidth,
                Height = buttonHeight
            };

            var btnClose = new Button
            {
                Text = Resource.FECHAR,
                Width = buttonWidth,
                Height = buttonHeight
            };

            // Enter triggers Print and Esc triggers Close.
            AcceptButton = btnOk;
            CancelButton = btnClose;

            // Posicionamento dos botões (alinhados à direita, abaixo do textbox/páginas)
            void PositionButtons()
            {
                comboPrinters.Left = (this.ClientSize.Width - comboPrinters.Width) / 2;
                label.Left = comboPrinters.Left;
                lblPages.Left = comboPrinters.Left;
                txtPages.Left = comboPrinters.Left;

                // The buttons go below the pages textbox even when it is hidden for non-PDF files,
                // so the gap stays the same.
                btnClose.Top = txtPages.Bottom + gapTop;
                btnOk.Top = btnClose.Top;

                // Close is right-aligned with the combo and Print sits to its left, 10 px away.
                btnClose.Left = comboPrinters.Right - buttonWidth;
                btnOk.Left = btnClose.Left - spacing - buttonWidth;
            }

            PositionButtons();

            this.Resize += (_, _) => PositionButtons();

            btnOk.Click += (_, __) =>
            {
                if (comboPrinters.SelectedItem != null)
                    SelectedPrinter = comboPrinters.SelectedItem?.ToString()?.Replace(" (default)", string.Empty)?.Trim();
                DialogResult = DialogResult.OK;
                Close();
            };

            btnClose.Click += (_, _) =>
            {
                DialogResult = DialogResult.Cancel;
                Close();
            };

            this.Controls.Add(label);
            this.Controls.Add(comboPrinters);
            this.Controls.Add(lblPages);
            this.Controls.Add(txtPages);
            this.Controls.Add(btnOk);
            this.Controls.Add(btnClose);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip is not in Controls, so it has to be disposed here.
                toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
