/*
 * Prints drawings, text and photos through the image viewer and checks the PDFs that the CUPS PDF
 * queue writes for each job. A test stores printer settings in the machine registry with Set,
 * drives the viewer on an STA thread through Ui, takes a snapshot of the PDFs already in Out,
 * starts the print, and then waits in NewPdf for a file that was not in the snapshot. The PDF is
 * read back in one of two ways: as a low-resolution PNG (Page, Count, Dark) to check orientation
 * and dark pixels, or as text through pdftotext and pdfinfo. Registry settings and the output
 * folder stay from one test to the next, so each job is found by difference against its snapshot,
 * never by name.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    /// <summary>
    /// Print jobs through the stand-in printer: CUPS's queue PDF (cups-pdf, its Out folder below,
    /// set up by .ci/run) turns each print into a PDF that pdftoppm and pdftotext read back.
    /// </summary>
    public class PrintTests
    {
        /// <summary>
        /// This folder is shared by every test and every run, so a job's PDF can only be told apart
        /// as a file that was missing from the snapshot taken before printing.
        /// </summary>
        const string Out = "/var/spool/cups-pdf/out";
        /// <summary>
        /// xUnit builds the class anew for each test, so each test writes its files into its own
        /// fresh folder.
        /// </summary>
        readonly string dir = Ui.NewDir();

        // A tall drawing, 400 x 600, with a 20 px black frame.
        string Drawing(string name = "drawing.cal")
        {
            // The array is indexed [row, column], so 600 rows by 400 columns gives a drawing
            // taller than wide; the portrait checks rely on this shape.
            var image = new bool[600, 400];
            // A pixel is black when it lies within 20 of any edge (x in 0..19 or 380..399, y in
            // 0..19 or 580..599), so the page shows a frame around a blank middle.
            for (int y = 0; y < 600; y++)
                for (int x = 0; x < 400; x++)
                    image[y, x] = x < 20 || y < 20 || x >= 380 || y >= 580;
            string path = Path.Combine(dir, name);
            // Writes the array as a raster file at path, keeping the extension given, e.g.
            // .calplot.
            RasterFiles.WriteCal(path, image);
            return path;
        }

        static void Set(string name, object value)
        {
            // CreateSubKey opens the key or creates it, so a setting can be stored on a fresh
            // machine; the key is released right after the single value is written.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"software\US Army PELVOBEX PMO\Imageview\Printer Settings"))
                key.SetValue(name, value);
        }

        static string Sh(string exe, string args)
        {
            // Standard output is read to the end before WaitForExit, so a long output cannot fill
            // the pipe and stall the child; standard error is not captured.
            var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true });
            string text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
        }

        static string[] Pdfs()
        {
            // The folder may not exist before the queue has printed anything, and an empty list
            // then means there were no earlier PDFs.
            return Directory.Exists(Out) ? Directory.GetFiles(Out, "*.pdf") : new string[0];
        }

        // Waits until the queue is idle and a PDF that was not in before is there (20 s at most).
        static string NewPdf(string[] before)
        {
            // 100 tries of 200 ms give the 20 s limit. New PDFs are looked for only once lpstat
            // lists no unfinished jobs, so a file still being written is not taken. Except drops
            // every PDF in before, and if several are new the first one listed wins.
            string pdf = null;
            for (int i = 0; i < 100 && pdf == null; i++)
            {
                Thread.Sleep(200);
                if (Sh("lpstat", "-W not-completed -o").Trim().Length == 0)
                    pdf = Pdfs().Except(before).FirstOrDefault();
            }
            // Fails the test here when no new PDF appeared in time, instead of handing null to the
            // caller.
            Assert.NotNull(pdf);
            return pdf;
        }

        static Bitmap Page(string pdf)
        {
            // GetTempFileName creates an empty file. pdftoppm with -singlefile treats png as a
            // prefix and adds .png, so the image that is loaded is png + ".png".
            string png = Path.GetTempFileName();
            // -r 20 renders at 20 dpi, so a letter page of 8.5 x 11 in becomes about 170 x 220
            // pixels, small enough to scan with GetPixel.
            Sh("pdftoppm", "-png -r 20 -singlefile \"" + pdf + "\" \"" + png + "\"");
            return new Bitmap(png + ".png");
        }

        /// <summary>
        /// Visits every pixel once with GetPixel and counts those that test accepts.
        /// </summary>
        static int Count(Bitmap page, Func<Color, bool> test)
        {
            int n = 0;
            for (int y = 0; y < page.Height; y++)
                for (int x = 0; x < page.Width; x++)
                    if (test(page.GetPixel(x, y))) n++;
            return n;
        }

        /// <summary>
        /// All three channels must be below 100, so a grey with any channel at 100 or above is not
        /// counted.
        /// </summary>
        static bool Dark(Color c) { return c.R < 100 && c.G < 100 && c.B < 100; }

        // Presses OK in a common dialog (print, font) once it is shown; act first changes it.
        static void WhenDialog(string okField, Action<CommonDialog> act = null)
        {
            // The dialog's window is a DialogForm whose owner field holds the CommonDialog. The OK
            // button is a field of that dialog, looked up by okField, not a control of the form.
            Ui.WhenShown("DialogForm", f =>
            {
                var dialog = Ui.Get<CommonDialog>(f, "owner");
                if (act != null) act(dialog);
                Ui.Get<Button>(dialog, okField).PerformClick();
            });
        }

        // The drawing, printed: a frame of dark pixels; wide pages are landscape.
        static void AssertDrawing(string pdf, bool landscape)
        {
            // The rendered page is disposed once both checks are done.
            using (Bitmap page = Page(pdf))
            {
                // Orientation is judged only by the page's shape: wider than tall counts as
                // landscape.
                Assert.Equal(landscape, page.Width > page.Height);
                // At least 40 dark pixels shows that the frame printed. At most a quarter of the
                // page rules out a solid black page; for a 170 x 220 render that limit is 9350.
                Assert.InRange(Count(page, Dark), 40, page.Width * page.Height / 4);
            }
        }

        [Fact]
        public void PrintButtonPrintsTheDrawingOnTheLastPrinterInTheStoredOrientation()
        {
            // PDF is the cups-pdf queue. In these tests Orientation 1 with AutoOrientation 0 has
            // to print landscape, as the wide-page check at the end asserts.
            Set("Last Printer", "PDF");
            Set("Orientation", 1);
            Set("AutoOrientation", 0);
            string file = Drawing();
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(file);
                string[] before = Pdfs();
                // The handler is set up before the click because the print dialog is modal: the
                // click does not return until the timer presses accept_button.
                WhenDialog("accept_button");
                Ui.Click(view, "toolStripButtonPrint");
                AssertDrawing(NewPdf(before), true);
                view.Close();
            });
        }

        // Mono's preview cannot print (its Print button only writes a line): the page it shows is checked.
        [Fact]
        public void PrintPreviewShowsTheDrawingOnItsPage()
        {
            // Orientation 0 is portrait in these tests, so the preview page must be taller than
            // wide.
            Set("Orientation", 0);
            string file = Drawing();
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(file);
                Bitmap page = null;
                // This runs while the modal preview is up. It pumps until the control has its page
                // images, copies the first image into a new Bitmap, and closes the preview so that
                // the click below can return.
                Ui.WhenShown("PrintPreviewDialog", f =>
                {
                    var preview = Ui.Get<PrintPreviewControl>(f, "print_preview");
                    // The page images may not exist yet when the form becomes visible, so the wait
                    // is bounded at 5 s.
                    Ui.Pump(() => Ui.Get<object>(preview, "page_infos") != null, 5000);
                    page = new Bitmap(Ui.Get<System.Drawing.Printing.PreviewPageInfo[]>(preview, "page_infos")[0].Image);
                    f.Close();
                });
                Ui.Click(view, "fileMenuPrintPreview");
                // This is checked after Click returns, because page is only set inside the modal
                // handler.
                Assert.True(page.Height > page.Width);
                // This is the same frame check as AssertDrawing, with a floor of 100 dark pixels.
                Assert.InRange(Count(page, Dark), 100, page.Width * page.Height / 4);
                view.Close();
            });
        }

        [Fact]
        public void PrintSetupKeepsTheChoicesThatPrintFileUses()
        {
            Set("Orientation", 0);
            string file = Drawing();
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(file);
                // The setup form is modal: its handler picks landscape, turns auto orientation
                // off, chooses US Letter and presses OK, and the assertions after the click check
                // that these choices were kept.
                Ui.WhenShown("PrintSetup", f =>
                {
                    Ui.Get<RadioButton>(f, "landscapeButton").Checked = true;
                    Ui.Get<CheckBox>(f, "autoOrientBox").Checked = false;
                    Ui.Get<ComboBox>(f, "paperBox").SelectedItem = "US Letter";
                    Ui.Get<Button>(f, "okButton").PerformClick();
                });
                Ui.Click(view, "printSetupToolStripMenuItem");
                Assert.False(view.AutoOrient);
                string[] before = Pdfs();
                // PrintFile prints with no dialog, so the page can only follow the choices that
                // the setup form stored.
                view.PrintFile(file);
                string pdf = NewPdf(before);
                AssertDrawing(pdf, true);
                // pdfinfo writes the page size followed by the paper name in brackets, so
                // "(letter)" shows that the US Letter choice reached the job.
                Assert.Contains("(letter)", Sh("pdfinfo", "\"" + pdf + "\""));
                view.Close();
            });
        }

        [Fact]
        public void AutoOrientPrintsATallDrawingUpright()
        {
            // Landscape is stored with auto orientation off, so an upright page can only come from
            // the menu toggle below.
            Set("Orientation", 1);
            Set("AutoOrientation", 0);
            string file = Drawing();
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(file);
                // Turns auto orientation on. The 400 x 600 drawing is taller than wide, so the
                // page must come out portrait.
                Ui.Click(view, "fileMenuAutoOrient");
                string[] before = Pdfs();
                view.PrintFile(file);
                AssertDrawing(NewPdf(before), false);
                view.Close();
            });
        }

        [Fact]
        public void PrintFontSetsTheFontOfThePrintedText()
        {
            string file = Path.Combine(dir, "notes.txt");
            File.WriteAllText(file, "Fontsized line\n");
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(file);
                // Sets a 24 pt font in the font dialog before its OK button is pressed.
                WhenDialog("okButton", d => ((FontDialog)d).Font = new Font("DejaVu Sans", 24));
                Ui.Click(view, "toolBoxMenuPrintFont");
                string[] before = Pdfs();
                view.PrintFile(file);
                // -bbox writes each word as an element with xMin, yMin, xMax and yMax attributes;
                // the output file "-" sends it to standard output.
                string words = Sh("pdftotext", "-bbox \"" + NewPdf(before) + "\" -");
                string line = words.Split('\n').First(l => l.Contains(">Fontsized<"));
                // Splitting the word's line on quotes puts the attribute values at odd indexes: 1
                // is xMin, 3 is yMin, 5 is xMax and 7 is yMax. InvariantCulture reads the decimal
                // point the same way whatever the locale.
                float yMin = float.Parse(line.Split('"')[3], System.Globalization.CultureInfo.InvariantCulture);
                float yMax = float.Parse(line.Split('"')[7], System.Globalization.CultureInfo.InvariantCulture);
                // This is the word box's height in points; a 24 pt font must give a height between
                // 20 and 40.
                Assert.InRange(yMax - yMin, 20, 40);
                view.Close();
            });
        }

        [Fact]
        public void ExtraPrintTextPrintsTheTimeStampAndTheExtraLine()
        {
            string file = Drawing();
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(file);
                // Inside the modal form, this turns on the time stamp, sets a second text line and
                // places the text at 50, 50 before pressing OK.
                Ui.WhenShown("ExtraPrintText", f =>
                {
                    Ui.Get<CheckBox>(f, "timeStampBox").Checked = true;
                    Ui.Get<TextBox>(f, "text2Box").Text = "Extra line for QA";
                    Ui.Get<NumericUpDown>(f, "xBox").Value = 50;
                    Ui.Get<NumericUpDown>(f, "yBox").Value = 50;
                    Ui.Get<Button>(f, "okButton").PerformClick();
                });
                Ui.Click(view, "imageContextMenuPrintText");
                string[] before = Pdfs();
                view.PrintFile(file);
                string text = Sh("pdftotext", "\"" + NewPdf(before) + "\" -");
                // Today's date, in month-name, day, year form, must appear in the page text.
                Assert.Contains(DateTime.Now.ToString("MMMM d, yyyy"), text);
                Assert.Contains("Extra line for QA", text);

                // With the time stamp's line kept free, a photo prints below it.
                string photo = Path.Combine(dir, "photo.jpg");
                // A plain red 300 x 200 JPEG, which is easy to tell apart from the white page and
                // the black text.
                using (var bmp = new Bitmap(300, 200))
                {
                    using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                    bmp.Save(photo, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                view.OpenFiles(new[] { photo });
                // Switches the photo to scale image mode before it is printed.
                Ui.Click(view, "imageDropdownMenuScaleImage");
                before = Pdfs();
                view.PrintFile(photo);
                // At 20 dpi, rows 0 and 1 must hold no red pixel (R above 200, G below 60) while
                // row 10 must hold one, so the photo begins below the top line kept for the stamp.
                using (Bitmap page = Page(NewPdf(before)))
                    Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 10 }.Select(y => Enumerable.Range(0, page.Width).Any(x => page.GetPixel(x, y).R > 200 && page.GetPixel(x, y).G < 60)));
                view.Close();
            });
        }

        /// <summary>
        /// Each case writes one file, stores portrait with no extra text, and calls Program.Main
        /// with layout, where {0} is replaced by the path and the result is split on spaces. The
        /// /p, -p and /pt forms and the bare .calplot and .bpti names must all print and return.
        /// </summary>
        [Theory]
        [InlineData("drawing.cal", "{0}/p")]
        [InlineData("drawing.cal", "{0} /p")]
        [InlineData("drawing.cal", "-p {0}")]
        [InlineData("drawing.cal", "{0} PDF cups-pdf cups-pdf:/ /pt")]
        [InlineData("drawing.calplot", "{0}")]
        [InlineData("batch.bpti", "{0}")]
        [InlineData("notes.txt", "{0}/p")]
        [InlineData("photo.jpg", "{0}/p")]
        public void CommandLinePrintsEachFileAndCloses(string name, string layout)
        {
            string file = Path.Combine(dir, name);
            if (name == "notes.txt")
                File.WriteAllText(file, "Printed from the command line\n");
            else if (name == "photo.jpg")
                using (var bmp = new Bitmap(300, 200))
                {
                    using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                    bmp.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            else if (name == "batch.bpti")
            {
                // Python's zipfile module builds a zip named batch.bpti that holds the drawing
                // sheet.cal.
                Sh("python3", "-m zipfile -c \"" + file + "\" \"" + Drawing("sheet.cal") + "\"");
                // a folder of the package's name beside it is the user's own
                Directory.CreateDirectory(Path.Combine(dir, "batch"));
                // The empty keep.txt has to survive the print, which is checked at the end.
                File.WriteAllText(Path.Combine(dir, "batch", "keep.txt"), "");
            }
            else
                Drawing(name);
            Set("Orientation", 0);
            Set("AutoOrientation", 0);
            // Clearing both extra text values keeps a stamp or line stored by an earlier test off
            // the page.
            Set("Extra TimeStamp or text", "");
            Set("Extra Text", "");
            string[] before = Pdfs();
            string box = null;
            Ui.Run(() =>
            {
                // Any message box shown while Main runs is recorded by its control count and title
                // and then closed; box must stay null.
                Ui.WhenShown("MessageBoxForm", f => { box = f.Controls.Count + " " + f.Text; f.Close(); });
                // This runs on the STA thread of Ui.Run, and the test only goes on once Main
                // returns, so the program has to close itself after printing.
                Ui.Main(string.Format(layout, file).Split(' '));
            });
            Assert.Null(box);
            string pdf = NewPdf(before);
            // Text is checked by its words, the photo by more than 100 red pixels, and every
            // drawing by a portrait page with the frame.
            if (name == "notes.txt")
                Assert.Contains("Printed from the command line", Sh("pdftotext", "\"" + pdf + "\" -"));
            else if (name == "photo.jpg")
                using (Bitmap page = Page(pdf))
                    Assert.True(Count(page, c => c.R > 200 && c.G < 60 && c.B < 60) > 100);
            else
                AssertDrawing(pdf, false);
            if (name == "batch.bpti")
                Assert.True(File.Exists(Path.Combine(dir, "batch", "keep.txt")));
        }

        [Fact]
        public void PrintImagerFilePrintsTheNamedTab()
        {
            Set("Orientation", 0);
            Set("AutoOrientation", 0);
            string file = Drawing();
            string text = Path.Combine(dir, "other.txt");
            File.WriteAllText(text, "another tab\n");
            Ui.Run(() =>
            {
                // Two files are opened, so the drawing has to be found among the tabs by its path.
                ImageView view = Ui.Open(file, text);
                string[] before = Pdfs();
                // PrintImagerFile must return 0 for the named tab, and its PDF must show the
                // portrait drawing.
                Assert.Equal(0, view.PrintImagerFile(file));
                AssertDrawing(NewPdf(before), false);
                view.Close();
            });
        }
    }
}
