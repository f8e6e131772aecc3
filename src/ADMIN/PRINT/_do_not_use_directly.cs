/*
 * Prints the rows of a DataGridView as a paginated table with GDI+. It can print through its own
 * PrintDocument, print dialog and preview dialog, or draw onto a page a caller supplies through
 * DrawToGraphics. print and print_with_preview call prepare to set pens, printer name and page
 * counters; the document's PrintPage handler then draws one page per event through
 * DrawDataGridView, which writes the date, user and title, centres the table, draws the header and
 * hands over to DrawGridBody. Fields carry state from page to page: curr_row is the next row to
 * print, curr_page the page number and pages the estimated total. DrawGridBody returns true while
 * rows remain, and that value becomes HasMorePages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace ADMIN.PRINT
{
    /// <summary>
    /// Layout state lives in fields that persist between PrintPage events, so every page of a job
    /// and every DrawToGraphics call on the same instance share curr_row, curr_page and pages.
    /// </summary>
    public class _do_not_use_directly
    {

        /// <summary>
        /// The title is drawn centred on the first page and on any page that follows a break-marker
        /// row.
        /// </summary>
        private string _tytul = "";
        private DataGridView dataGridView1;

        private PrintPreviewDialog printPreviewDialog1;
        private PrintDocument printDocument1;
        private PrintDialog printDialog1;
        /// <summary>
        /// Used for the date, user name, page footer, Lp numbers and any row whose style has no
        /// font of its own.
        /// </summary>
        private Font _font;
        /// <summary>
        /// Graphics of the page being drawn; it is only valid during the PrintPage call that
        /// assigned it.
        /// </summary>
        private Graphics g;

        /// <summary>
        /// Left x of the table. DrawDataGridView recomputes it on every page to centre the table,
        /// and DrawString's default alignment also shifts text by it.
        /// </summary>
        int lm;
        /// <summary>
        /// Row height in page units. Each page recomputes it as 1.5 times the measured text height.
        /// </summary>
        private int lineH = 35;
        /// <summary>
        /// Vertical offset of text inside a row, so the text sits in the middle of the taller row.
        /// </summary>
        private int lOfs = 10;
        RectangleF rect;

        /// <summary>
        /// Drawing cursor: rowPosition is the top of the next row and columnPosition the left edge
        /// of the next cell.
        /// </summary>
        int rowPosition;
        int columnPosition;
        /// <summary>
        /// Width reserved for the Lp (row number) column.
        /// </summary>
        int firstColumn;

        /// <summary>
        /// Index of the first row the next page draws; a page break sets it to the row after the
        /// last one drawn.
        /// </summary>
        int curr_row = 0;
        int curr_page = 0;
        /// <summary>
        /// Page total shown in the footer, estimated once while page 1 is drawn.
        /// </summary>
        int pages;

        /// <summary>
        /// The PrintPage handler draws only when this is 0, which prepare sets.
        /// </summary>
        int print_type;

        private Pen hPen;
        private Pen vPen;

        /// <summary>
        /// Set on page 1 when break-marker rows exist. The total cannot be known then, so footers
        /// show only the current page number.
        /// </summary>
        bool havePageBreaks = false;




        public _do_not_use_directly()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Both dialogs share printDocument1, so the dialog, the preview and Print all use the same
        /// page handler and printer settings. Margins are in hundredths of an inch, and
        /// OriginAtMargins moves the drawing origin to the top-left margin corner.
        /// </summary>
        private void InitializeComponent()
        {
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            printDialog1 = new System.Windows.Forms.PrintDialog();

            printDialog1.UseEXDialog = true;    // PRZEJECIE DIALOGU DRUKOWNIA

            printDialog1.Document = printDocument1;
            printPreviewDialog1.Document = printDocument1;

            printDocument1.PrintPage += new PrintPageEventHandler(printDocument1_PrintPage);
            printDocument1.BeginPrint += (s, e) => { curr_page = printer.start_page; curr_row = 0; pages = 1; };   // każdy wydruk (także z podglądu) od pierwszej strony

            printPreviewDialog1.Width = 1200;
            printPreviewDialog1.Height = 800;

            printDocument1.DefaultPageSettings.Margins.Bottom = 18;
            printDocument1.DefaultPageSettings.Margins.Left = 15;
            printDocument1.DefaultPageSettings.Margins.Right = 10;
            printDocument1.DefaultPageSettings.Margins.Top = 15;

            printDocument1.OriginAtMargins = true;

        }

        /// <summary>
        /// The pens exist only after prepare has run, hence the null check.
        /// </summary>
        public void Dispose()
        {
            printPreviewDialog1.Dispose();
            printDialog1.Dispose();
            printDocument1.Dispose();
            // The font belongs to the caller, so it is only let go here, not disposed.
            _font = null;
            if (hPen != null) { hPen.Dispose(); vPen.Dispose(); }
        }

        /// <summary>
        /// Runs once per page. A true result from DrawDataGridView makes the framework call it
        /// again for the next page.
        /// </summary>
        private void printDocument1_PrintPage(System.Object sender, PrintPageEventArgs e)
        {
            if (print_type == 0)
            {
                // A bold copy of the current font is made for column headers and disposed at the
                // end of the page.
                Font boldFont = new Font(_font, FontStyle.Bold);
                
                g = e.Graphics;
                rect = e.MarginBounds;
                // Example: a measured height of 16 gives lineH = 24 and lOfs = |16 - 24| / 2 = 4,
                // so text starts 4 units below the row top.
                float lh = e.Graphics.MeasureString("Dy", _font).Height;
                lineH = (int) (lh + lh / 2f);
                lOfs = (int)Math.Abs((lh - lineH) / 2f);
                
                // yOfs 0 puts the table body at its normal start of 85.
                e.HasMorePages = DrawDataGridView(boldFont, 0);

                boldFont.Dispose();

                printer.printEndedWithPage = curr_page;   // koniec wydruku - zapamiętanie ostatniej wydrukowanej strony
            }

        }

        /// <summary>
        /// Draws one line of text clipped to rect.Width, aligned by type: 1 right, 2 centre, 3 left
        /// at x, anything else at x + lm.
        /// </summary>
        private void DrawString(string tekst, Font myfont, RectangleF rect, int type, float x, float y)
        {
            float W = rect.Width;

            float R;
            float miarka = g.MeasureString(tekst, myfont).Width;


            // Too-wide text loses one character at a time until it fits, and then "..." is
            // appended and the text measured again.
            if (miarka > W)
            {
                while (g.MeasureString(tekst, myfont).Width > W) tekst = tekst.Remove(tekst.Length - 1);
                tekst += "...";
                miarka = g.MeasureString(tekst, myfont).Width;
            }

            float width = g.MeasureString(tekst, myfont).Width;

            // Example: x = 50, W = 100 and text width 40 give a right-aligned start of 110 and a
            // centred start of 80.
            switch (type)
            {
                case 1: R = x + W - miarka; break;
                case 2: R = x + (W - miarka) / 2; break;
                case 3: R = x; break;
                default: R = x + lm; break;
            }

            g.DrawString(tekst, myfont, Brushes.Black, R, y);
        }

        /// <summary>
        /// Works the same way as the overload above, but paints with colour C through a brush that
        /// is disposed after the draw.
        /// </summary>
        private void DrawString(string tekst, Font myfont, RectangleF rect, int type, float x, float y, Color C)
        {
            float W = rect.Width;

            float R;
            float miarka = g.MeasureString(tekst, myfont).Width;


            if (miarka > W)
            {
                while (g.MeasureString(tekst, myfont).Width > W) tekst = tekst.Remove(tekst.Length - 1);
                tekst += "...";
                miarka = g.MeasureString(tekst, myfont).Width;
            }

            float width = g.MeasureString(tekst, myfont).Width;

            switch (type)
            {
                case 1: R = x + W - miarka; break;
                case 2: R = x + (W - miarka) / 2; break;
                case 3: R = x; break;
                default: R = x + lm; break;
            }

            using (SolidBrush b = new SolidBrush(C)) g.DrawString(tekst, myfont, b, R, y);
        }

        /// <summary>
        /// Draws one page for a caller-owned PrintDocument. cp is the page number to show, p the
        /// page total, and startOfset moves the table body down. It returns whether rows remain
        /// after this page.
        /// </summary>
        public bool DrawToGraphics(DataGridView grid, int startOfset, PrintPageEventArgs e, Font f, int cp, int p)
        {
            // prepare runs only on the first call, to create the pens and pick the printer; later
            // calls keep them.
            if (hPen == null) prepare(grid.GridColor);
            // The page that follows the last one drawn of the same grid goes on from the row where
            // that page ended; any other page starts from the first row.
            if (grid != dataGridView1 || cp != curr_page) curr_row = 0;
            curr_page = cp;
            pages = p;
           
            g = e.Graphics;
            _font = f;

            dataGridView1 = grid;
            // The header font is bold, derived from f, and disposed before returning.
            Font boldFont = new Font(f, FontStyle.Bold);
            
            rect = e.MarginBounds;
            float lh = e.Graphics.MeasureString("Dy", _font).Height;
            lineH = (int) (lh + lh / 2f);
            lOfs = (int)Math.Abs((lh - lineH) / 2f);
            
            e.HasMorePages = DrawDataGridView(boldFont, startOfset);
            boldFont.Dispose();

            return e.HasMorePages;
        }

        /// <summary>
        /// Lays out the page furniture and the header, then draws as many rows as fit from curr_row
        /// on.
        /// </summary>
        private bool DrawDataGridView(Font boldFont, int yOfs)
        {
            Font nfont = new Font("Arial", 10, FontStyle.Bold);

            lm = 25;

            rowPosition = 15;
            columnPosition = lm;

            // Date and user name are right-aligned against the full margin width at y 15 and 30.
            DrawString("Data wydruku :" + PROCKI.DateToStr(DateTime.Now, false, "."), _font, rect, 1, 0, 15);
          
            if ( !String.IsNullOrEmpty(UserController.userName) ) DrawString(UserController.userName, _font, rect, 1, 0, 30);
            

            // The title appears on page 1 and on pages that start after a break-marker row.
            if (curr_page == 1 || isNextPage())
            {
                DrawString(_tytul, nfont, rect, 2, 0, 50);
            }

            nfont.Dispose();


            // First pass: the widths of the visible columns that fit are summed to find the
            // table's right edge W, which is then used to centre the table.
            int W = 0;
            firstColumn = 30;
            int l = dataGridView1.Rows.Count;
            // The Lp column grows by 10 for more than 99 rows and by another 10 for more than 999,
            // so 1500 rows give 50.
            if (l > 99) firstColumn += 10;
            if (l > 999) firstColumn += 10;

            if (printer.drawLP)
            {
                columnPosition += firstColumn;
            }

            // A column that would cross the right margin is skipped without moving the cursor, so
            // a narrower column after it may still fit. The header and body apply the same test.
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column.Visible)
                    if (columnPosition + column.Width + 5 < rect.Width)
                    {
                        columnPosition += column.Width + 5;
                        W = columnPosition;
                    }
            }
            // Example: rect.Width 780 and columns of 200 and 300 give W = 25 + 205 + 305 = 535, so
            // lm = 25 + (int)(245) / 2 = 147.
            lm = lm + (int)(rect.Width - W) / 2;


            columnPosition = lm;
            // Rows start 85 units down, below the date, user and title, plus any caller offset.
            rowPosition = 85 + yOfs;


            if (dataGridView1.ColumnHeadersVisible) DrawHeader(boldFont);

            return DrawGridBody();
        }


        /// <summary>
        /// True when the row just before curr_row is a break marker, meaning this page began
        /// because of a forced break.
        /// </summary>
        private bool isNextPage()
        {
            if (curr_row > 0 && curr_row < dataGridView1.Rows.Count)
                if (goToNextPage(dataGridView1.Rows[curr_row - 1])) return true;

            return false;
        }

        /// <summary>
        /// With break detection on, a row whose first cell's value converts to the string "\n"
        /// forces a new page after it.
        /// </summary>
        private bool goToNextPage(DataGridViewRow dr)
        {
            if (printer.detectPageBreaks) return dr.Cells.Count > 0 && dr.Cells[0].Value != null && dr.Cells[0].Value.ToString() == "\n" ;
            else return false;
        }

        /// <summary>
        /// Draws rows from curr_row until the page is full or a break marker is reached. It writes
        /// the footer and returns true if rows remain, or false after the last row.
        /// </summary>
        private bool DrawGridBody()
        {

            int bo = 0;
            // With vertical lines on, text moves 3 units right so it does not touch the line.
            if (printer.useVerticalLines) bo = 3;


            for (int i = curr_row; i < dataGridView1.Rows.Count; i++)
            {
                Font f;
                DataGridViewRow dr = dataGridView1.Rows[i];

                // Hidden rows take no space, but Lp numbering uses the grid index i + 1, so their
                // numbers are skipped.
                if (dr.Visible)
                {

                    //  ustawienia default dla czcionki

                    if (dr.DefaultCellStyle.Font != null) f = dr.DefaultCellStyle.Font;
                    else f = _font;



                    columnPosition = lm;
          

                    if (printer.drawLP)
                    {
                        if (printer.useVerticalLines)
                        {
                            g.DrawLine(vPen, new Point(columnPosition, rowPosition), new Point(columnPosition, rowPosition + lineH));
                        }
                        g.DrawString(System.Convert.ToString(i + 1), _font, Brushes.Black, (float)columnPosition + bo, (float)(rowPosition + lOfs));
                        columnPosition += firstColumn;
                    }

                    for (int j = 0; j < dr.Cells.Count; j++)
                    {
                        if (dr.Cells[j].Visible)
                            try
                            {
                                int inalign;
                                Color FontColor;

                                // The background fill uses the row's inherited back colour. If
                                // that is white, the cell's own style colour is used instead, so
                                // single coloured cells still show.
                                if (printer.useColors && columnPosition + dr.Cells[j].Size.Width + 5 < rect.Width)    // wypelnienie tla kolorem dziedziczonym
                                {
                                    Color backColor = dr.InheritedStyle.BackColor;
                                    if (backColor == Color.White) backColor = dr.Cells[j].Style.BackColor;
                                    using (SolidBrush b = new SolidBrush(backColor))
                                        g.FillRectangle(b, columnPosition, rowPosition, dr.Cells[j].Size.Width + 5, lineH);
                                }

                                if (printer.useVerticalLines)
                                {
                                    g.DrawLine(vPen, new Point(columnPosition, rowPosition), new Point(columnPosition, rowPosition + lineH));
                                }


                                // Cell alignment follows the column's default style: any right
                                // alignment maps to 1, any centre alignment to 2, everything else
                                // to left (3).
                                inalign = 3;
                                if (dataGridView1.Columns[j].DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleRight
                                    || dataGridView1.Columns[j].DefaultCellStyle.Alignment == DataGridViewContentAlignment.BottomRight
                                    || dataGridView1.Columns[j].DefaultCellStyle.Alignment == DataGridViewContentAlignment.TopRight) inalign = 1;

                                if (dataGridView1.Columns[j].DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter
                                    || dataGridView1.Columns[j].DefaultCellStyle.Alignment == DataGridViewContentAlignment.BottomCenter
                                    || dataGridView1.Columns[j].DefaultCellStyle.Alignment == DataGridViewContentAlignment.TopCenter) inalign = 2;

                                FontColor = Color.Black;
                                if (printer.useColors)
                                {
                                    FontColor = dr.InheritedStyle.ForeColor;
                                    if (FontColor.A < 1) FontColor = Color.Black;   // jeśli kolor transparentny - wymóż default Black                                
                                }


                                // Cells that do not fit inside the margin are neither drawn nor
                                // allowed to advance the cursor.
                                if (columnPosition + dr.Cells[j].Size.Width + 5 < rect.Width)
                                {
                                    object o = null;
                                    if (dr.Cells[j] != null) o = dr.Cells[j].Value;

                                    // Dates go through the shared date formatter. If formatting
                                    // throws, the cell is left blank but the cursor still
                                    // advances.
                                    if (o is DateTime)
                                    {
                                        try
                                        {
                                            string td = PROCKI.DateTimeToStr(Convert.ToDateTime(o), false, "-", ":", " ", true);
                                            DrawString(td
                                            , f, RectangleF.FromLTRB(0, 0, dr.Cells[j].Size.Width, 0), inalign
                                            , (float)columnPosition + bo, (float)(rowPosition + lOfs), FontColor);
                                        }
                                        catch { }

                                    }
                                    else if (o is Boolean)
                                    {
                                        // Booleans are drawn as a 10 by 10 box 10 units left of
                                        // the cell's centre, with a two-stroke tick when true.
                                        int x = columnPosition + dr.Cells[j].Size.Width / 2 - 10;
                                        int y = rowPosition + lOfs;
                                        g.DrawRectangle(Pens.Black, x, y, 10, 10);

                                        Boolean b = Convert.ToBoolean(o);
                                        if (b)
                                        {
                                            Pen pk = new Pen(Color.Black, 2);
                                            g.DrawLine(pk, x + 2, y + 5, x + 5, y + 8);
                                            g.DrawLine(pk, x + 8, y + 3, x + 5, y + 8);
                                        }
                                    }
                                    else
                                    {
                                        string text = "";
                                        // A database null value prints as an empty cell.
                                        if (!PROCKI.isDBNull(o))
                                            text = o.ToString();

                                        DrawString(text
                                        , f, RectangleF.FromLTRB(0, 0, dr.Cells[j].Size.Width, 0), inalign
                                        , (float)columnPosition + bo, (float)(rowPosition + lOfs), FontColor);
                                    }

                                    // The 5-unit gap after each cell matches the gap used in the
                                    // width pass and the header.
                                    columnPosition += dr.Cells[j].Size.Width + 5;
                                }
                            }
                            catch
                            {
                            }

                    }

                    if (printer.useVerticalLines)
                    {
                        g.DrawLine(vPen, new Point(columnPosition, rowPosition), new Point(columnPosition, rowPosition + lineH));
                    }

                    // Each row's horizontal line is drawn along its top edge, from the table's
                    // left edge to the last drawn cell.
                    if (printer.useHorizontalLines) g.DrawLine(hPen, new Point(lm, rowPosition), new Point(columnPosition, rowPosition));     

                    rowPosition += lineH;


                    // && binds tighter than ||, so a page ends either when the cursor passes 40
                    // units above the bottom while rows remain, or right after a break marker,
                    // even on the last row.
                    if (rowPosition > rect.Height - 40 && i < dataGridView1.Rows.Count-1 || goToNextPage(dr))
                    {

                        if (curr_page == 1)
                        {

                            havePageBreaks = false;

                            if (rowPosition > rect.Height - 40 && i < dataGridView1.Rows.Count-1)
                            {
                                // Example: 100 rows with a page full at i = 29 give 99 / 30 = 3,
                                // and because 3 * 29 = 87 < 99 the total becomes 4.
                                pages = (dataGridView1.Rows.Count - 1) / (i + 1);

                                if (pages * i < dataGridView1.Rows.Count - 1) pages++;
                            }
                            else
                            {
                                // For a page ended by a marker, the total is scaled from rows
                                // drawn per height. With height 1040, i = 9 and rowPosition 435,
                                // that gives about 22.99 rows per page, so 99 / 22.99 gives 4.
                                double rowsPerPage = ((rect.Height - 40) * (i + 1)) / rowPosition;
                                pages = (int)((dataGridView1.Rows.Count - 1) / rowsPerPage);
                            }

                            if (printer.detectPageBreaks)
                            {
                                // Each break marker in the grid adds one page to the estimate and
                                // switches the footer to the page number alone.
                                for (int ir = 0; ir < dataGridView1.Rows.Count; ir++)
                                {
                                    if (dataGridView1.Rows[ir].Cells.Count > 0 && dataGridView1.Rows[ir].Cells[0].Value != null && dataGridView1.Rows[ir].Cells[0].Value.ToString() == "\n")
                                    {
                                        pages++;
                                        havePageBreaks = true;
                                    } 

                                }
                            }

                        }

                        // The footer is right-aligned 15 units above the bottom of the margin
                        // area.
                        if (!havePageBreaks) DrawString("Strona " + curr_page.ToString() + " z " + pages.ToString(), _font, rect, 1, 0, rect.Height - 15);
                        else
                            DrawString("Strona " + curr_page.ToString(), _font, rect, 1, 0, rect.Height - 15);
                        // The next page resumes at the row after the one just drawn, and curr_page
                        // advances for its footer.
                        curr_row = i + 1;
                        curr_page++;

                        if (printer.useHorizontalLines) g.DrawLine(hPen, new Point(lm, rowPosition), new Point(columnPosition, rowPosition));
                        return true;
                    }

                }
            }

            // The closing line under the last row, plus the footer, is drawn on the final page
            // before returning false.
            if (printer.useHorizontalLines) g.DrawLine(hPen, new Point(lm, rowPosition), new Point(columnPosition, rowPosition));
            if (!havePageBreaks) DrawString("Strona " + curr_page.ToString() + " z " + pages.ToString(), _font, rect, 1, 0, rect.Height - 15);
            else
                DrawString("Strona " + curr_page.ToString(), _font, rect, 1, 0, rect.Height - 15);
            return false;
        }

        /// <summary>
        /// Draws the Lp heading and the headers of the fitting visible columns, then moves
        /// rowPosition down by 1.25 bold line heights.
        /// </summary>
        private int DrawHeader(Font boldFont)
        {
            if (printer.drawLP)
            {
                g.DrawString("Lp", boldFont, Brushes.Black, (float)columnPosition, (float)rowPosition);
                columnPosition += firstColumn;
            }

            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                
                if (column.Visible)
                    if (columnPosition + column.Width + 5 < rect.Width)
                    {

                        int inalign = 3;
                        // Header alignment comes from the grid's column-header default style, so
                        // every header shares one alignment.
                        if (dataGridView1.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleRight
                        || dataGridView1.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.BottomRight
                        || dataGridView1.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.TopRight) inalign = 1;

                        
                        if (dataGridView1.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter
                        || dataGridView1.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.BottomCenter
                        || dataGridView1.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.TopCenter) inalign = 2;

                        DrawString(column.HeaderText, boldFont, RectangleF.FromLTRB(0, 0, column.Width, 0), inalign, (float)columnPosition, (float)rowPosition);
                        columnPosition += column.Width + 5;
                    }
            }

            float lh = g.MeasureString("Dy", boldFont).Height;
            rowPosition += (int) (lh + lh / 4f);

            return columnPosition;
        }


        /// <summary>
        /// Builds the line pens (black, or the grid's colour when colours are on), sets the target
        /// printer on both the document and the dialog, and resets the page counters to the
        /// configured start page.
        /// </summary>
        private void prepare(Color gc)
        {
            if (hPen != null) { hPen.Dispose(); vPen.Dispose(); }
            hPen = new Pen(Color.Black, (float)printer.horizontalLineWidth);
            vPen = new Pen(Color.Black, (float)printer.verticalLineWidth);


            if (printer.useColors)
            {
                hPen.Dispose(); vPen.Dispose();
                hPen = new Pen(gc, (float)printer.horizontalLineWidth);
                vPen = new Pen(gc, (float)printer.verticalLineWidth); 
            }

            string drukarka_nazwa = printer.drukarka_nazwa;

            // When the default printer is selected, its name is looked up and replaces the
            // configured name.
            if (printer.drukarka_default)
            {
                drukarka_nazwa = printer.GetDefaultPrinterName();
            }

            printDocument1.PrinterSettings.PrinterName = drukarka_nazwa;
            printDialog1.PrinterSettings.PrinterName = drukarka_nazwa;

            // The BeginPrint handler repeats this reset, so each print run starts from the same
            // page.
            curr_page = printer.start_page;    // ustawiam pierwszą stronę
            curr_row = 0;
            pages = 1;

            print_type = 0;
        }

        /// <summary>
        /// Shows the print dialog, then the preview, and prints only if both are confirmed. Any
        /// exception is logged and reported in a message box.
        /// </summary>
        public void print_with_preview(string tytul, ref DataGridView grid, Font font)
        {
            prepare(grid.GridColor);
            
            _tytul = tytul;
            dataGridView1 = grid;
            printDocument1.DocumentName = tytul;
            // A null font keeps the font from an earlier call.
            if (font != null) _font = font;

            try
            {
                Log.Add("[DRUKOWANIE] z podglądem");
                // Cancelling the print dialog ends the call without showing the preview.
                if (printDialog1.ShowDialog() == DialogResult.OK)
                {
                    // Mono's print dialog and preview each leave their own controller on the document:
                    // the preview would print, and the print after it would only preview
                    printDocument1.PrintController = new StandardPrintController();
                    if (printPreviewDialog1.ShowDialog() == DialogResult.OK)
                    {
                        printDocument1.PrintController = new StandardPrintController();
                        printDocument1.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddSysExc(ex, false, false);
                MessageBox.Show("Błąd podczas drukowania !!!", "BŁĄD !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With show true, the print dialog is shown and its confirmation prints. Otherwise the job
        /// goes straight to the chosen printer.
        /// </summary>
        public void print(Boolean show, string tytul, ref DataGridView grid, Font font)
        {
            prepare(grid.GridColor);


            _tytul = tytul;
            dataGridView1 = grid;
            printDocument1.DocumentName = tytul;
            _font = font;

            try
            {
                Log.Add("[DRUKOWANIE] bez podglądu");
                if (show)
                {
                    if (printDialog1.ShowDialog() == DialogResult.OK)
                        printDocument1.Print();
                }
                else
                {
                    // StandardPrintController prints without the progress dialog that Windows
                    // Forms normally shows.
                    printDocument1.PrintController = new StandardPrintController();
                    printDocument1.Print();
                }
            }
            catch(Exception ex)
            {
                // Errors are logged, and the user sees a message box; nothing is rethrown to the
                // caller.
                Log.AddSysExc(ex, false, false);
                MessageBox.Show("Błąd podczas drukowania !!!", "BŁĄD !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

    }
}
