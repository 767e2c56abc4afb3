/*
 * Exercises the non-UI library by writing small inputs into a per-test temporary folder and
 * checking the exact outputs. Covered are the delimited DLF format, the DH index writer that also
 * places images, the XML load format, field definitions, INI reading, logging, file helpers,
 * conversions and extension methods. FieldDefs and Record build a 57-field definition and a
 * matching record for the DH and XML round trips. The assertions pin exact paths, line texts and
 * messages, so they document the formats the library must keep producing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Pelvobex;
using Pelvobex.DfisIO;
using Xunit;

namespace Pelvobex.Tests
{
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, and Dispose removes it recursively.
        /// </summary>
        readonly string _dir = Ui.NewDir();

        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>
        /// Writes the text to a file of that name in the test folder and returns the full path.
        /// </summary>
        string Write(string name, string text)
        {
            string file = Path.Combine(_dir, name);
            File.WriteAllText(file, text);
            return file;
        }

        // A 57-field definition: ids F1..F57, DH texts D1..D57.
        FieldDefInfo FieldDefs()
        {
            // Every field allows null, has size 10 and length 0 to 10, so any short value passes.
            // The definition is written to fields.xml and loaded from that file.
            var xml = new StringBuilder("<FieldDef>");
            for (int i = 1; i <= 57; i++)
                xml.AppendFormat("<Field id=\"F{0}\" index=\"{0}\" dhtext=\"D{0}\" size=\"10\" minmaxlength=\"0,10\" allownull=\"true\" />", i);
            return new FieldDefInfo(Write("fields.xml", xml.Append("</FieldDef>").ToString()));
        }

        static string[] Record()
        {
            // Values "v1" to "v57" at positions 0 to 56, so position i holds "v" plus i+1, except
            // where the lines below replace them.
            string[] fields = Enumerable.Range(1, 57).Select(i => "v" + i).ToArray();
            fields[12] = "1";       // file type
            fields[19] = "scan01";  // image name
            fields[21] = "sub";     // image path
            return fields;
        }

        [Fact]
        public void DlfRoundTripReportsBadRecords()
        {
            string file = Path.Combine(_dir, "load.dlf"), outFile = null;
            using (var dlf = new DlfIO(file, 3, true))
            {
                // A writer for three fields per record. A two-field record must throw
                // IndexDataException rather than write a short line.
                dlf.Write(new[] { "a", "b", "c" }, ref outFile);
                Assert.Throws<IndexDataException>(() => dlf.Write(new[] { "a", "b" }, ref outFile));
            }
            // Appended as raw text after the written record: a two-field line, a good three-field
            // line with a trailing separator, and a '#' line.
            File.AppendAllText(file, "x|y|\nd|e|f|\n# end\n");

            using (var dlf = new DlfIO(file, 3) { IgnoreCommentLines = true })
            {
                Assert.Equal(new[] { "a", "b", "c" }, dlf.Read());
                Assert.Equal(new[] { "d", "e", "f" }, dlf.Read());
                Assert.Null(dlf.Read());
                Assert.Equal(2, dlf.Errors.Single().LineNumber);

                string report = Path.Combine(_dir, "errors.txt");
                // The error report must contain the bad record's raw text.
                dlf.Errors.WriteToFile(report);
                Assert.Contains("x|y", File.ReadAllText(report));
            }
        }

        [Fact]
        public void DhWritesIndexAndImageAndReadsThemBack()
        {
            FieldDefInfo info = FieldDefs();
            string outDir = Path.Combine(_dir, "out"), outFile = null;
            Directory.CreateDirectory(outDir);
            // The writer roots its output at outDir and is given an empty NoFilesCollection.
            // ImageFile names the source image for the next record.
            var dh = new DhIO(outDir, info, new NoFilesCollection());
            dh.ImageFile = Write("scan01.tif", "image");
            dh.Write(Record(), 0, ref outFile);

            // The output lands under field 22's path ("sub") and is named from field 20 ("scan01")
            // with .dh. The image is copied beside it, and each field is written as its DH text
            // and value, for example D2:v2.
            Assert.Equal(Path.Combine(outDir, "sub", "scan01.dh"), outFile);
            Assert.True(File.Exists(Path.Combine(outDir, "sub", "scan01.tif")));
            Assert.Contains("D2:v2", File.ReadAllLines(outFile));

            using (var reader = new DhIO(outFile, outDir, info, false))
            {
                // Values come back by position, and field 22 is expected as "." rather than the
                // "sub" that was written.
                string[] fields = reader.Read();
                Assert.Equal("v2", fields[1]);
                Assert.Equal("scan01", fields[19]);
                Assert.Equal(".", fields[21]);
            }
            // Made without a no-files record, every file type has its image written.
            new DhIO(outDir, info) { ImageFile = dh.ImageFile }.Write(Record(), 0, ref outFile);
            Assert.True(File.Exists(outFile));

            // A record of 20 fields against the 57 defined must be rejected.
            Assert.Throws<IndexDataException>(() => dh.Write(new string[20], 0, ref outFile));
            dh.ImageFile = string.Empty;
            // Without an image file, file type 1 (field 13) must throw FileNotFoundException with
            // exactly this message.
            Assert.Equal("The file type 1 needs an image file, and none was given.",
                Assert.Throws<FileNotFoundException>(() => dh.Write(Record(), 0, ref outFile)).Message);
            var noFiles = new NoFilesCollection { 1 };
            string[] bad = Record();
            bad[12] = "100000";
            // With a NoFilesCollection holding 1, a file type of 100000 must be rejected with
            // FileTypeException.
            Assert.Throws<FileTypeException>(() => new DhIO(outDir, info, noFiles).Write(bad, 0, ref outFile));
        }

        [Fact]
        public void DfisXmlRoundTrip()
        {
            FieldDefInfo info = FieldDefs();
            string file = Path.Combine(_dir, "load.xml"), outFile = null;
            // The using closes the writer before the reader opens the file. The reader must return
            // the same 57 values in order.
            using (var xml = new DfisXmlIO(file, info, true))
                xml.Write(Record(), ref outFile);

            using (var xml = new DfisXmlIO(file, info))
                Assert.Equal(Record(), xml.Read());
        }

        [Fact]
        public void FieldDefInfoLoadsIniAndSavesXml()
        {
            // Two INI sections with a ";;" line between them; allownull is given as no and yes.
            string ini = Write("defs.ini", "[Field1]\nid=DocNo\nindex=1\ndhtext=DOCNO\nsize=20\nminmaxlength=1,20\nallownull=no\n" +
                ";; comment\n[Field2]\nid=Title\nindex=2\ndhtext=TITLE\nsize=80\nminmaxlength=0,80\nallownull=yes\n");
            var info = new FieldDefInfo(ini);
            Assert.Equal(2, info.Count);
            // Lookups work by DH text, by id and by index. An unknown id throws ArgumentException.
            Assert.Equal(2, info.GetIndexFromDHText("TITLE"));
            Assert.Equal("DOCNO", info.GetDHText("DocNo"));
            Assert.False(info.GetAllowNull(1));
            Assert.Throws<ArgumentException>(() => info.GetIndex("Nope"));

            // Loading the INI must also have saved an XML copy with the same base name, which
            // loads on its own. Setting DataDefinitionFile reloads from the INI.
            var saved = new FieldDefInfo(Path.ChangeExtension(ini, ".xml"));
            Assert.Equal(80, saved.GetSize("Title"));
            saved.DataDefinitionFile = ini;
            Assert.Equal(2, saved.Count);

            // A bare file name is read from, and saved beside, the current folder.
            File.Copy(ini, Path.Combine(_dir, "bare.ini"));
            // The finally restores the current folder so a failed assertion can't leave later
            // tests inside a folder that Dispose deletes.
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(_dir);
            try { Assert.Equal(2, new FieldDefInfo("bare.ini").Count); }
            finally { Directory.SetCurrentDirectory(cwd); }
            // The XML copy of a bare name is expected in the test folder, which was current during
            // the load.
            Assert.True(File.Exists(Path.Combine(_dir, "bare.xml")));
        }

        [Fact]
        public void IniReaderFindsValuesAndSections()
        {
            using (var ini = new IniReader(Write("a.ini", "; note\n[Main]\nName=Viewer\nCount=5\nConn=a=1;b=2\n[Other]\nName=X\nKey=Y\n")))
            {
                // Section and key names match regardless of case, and a missing key returns the
                // default.
                Assert.Equal("Viewer", ini.GetPrivateProfileString("main", "NAME", "-"));
                Assert.Equal("-", ini.GetPrivateProfileString("Main", "Missing", "-"));
                Assert.Equal(5, ini.GetPrivateProfileInt("Main", "Count", 0));
                // The value is everything after the first '=', including later '=' and ';'
                // characters.
                Assert.Equal("a=1;b=2", ini.GetPrivateProfileString("Main", "Conn", "-"));
                // A section is returned as its raw key=value lines in file order.
                Assert.Equal(new[] { "Name=X", "Key=Y" }, ini.GetProfileSection("Other"));
            }
            // Spaces around each part are trimmed before parsing.
            Assert.Equal(new[] { 1, 2, 3 }, IniReader.GetIntParts("1, 2 ,3", ','));

            // Every lookup scans from the top: the first [A] wins on each call.
            using (var ini = new IniReader(Write("b.ini", "[A]\nkey=first\n[B]\nx=1\n[A]\nkey=second\n")))
                for (int i = 0; i < 3; i++)
                    Assert.Equal("first", ini.GetPrivateProfileString("A", "key", "-"));
        }

        [Fact]
        public void LoggerFiltersByLevelAndMovesItsFile()
        {
            // At Warning level the Error message is kept and the Info message is dropped.
            Logger log = Logger.CreateLogger("TestApp", "1.0", Path.Combine(_dir, "logs"), LogLevel.Warning);
            log.LogMessage(LogLevel.Error, "first");
            log.LogMessage(LogLevel.Info, "hidden");
            string moved = Path.Combine(_dir, "moved.log");
            // After the move, new messages go to the moved file, and the original logs folder must
            // be gone.
            log.MoveLogFile(moved);
            log.LogMessage(LogLevel.Warning, "second");
            log.Close();

            Assert.False(Directory.Exists(Path.Combine(_dir, "logs")));
            // The log is XML with the application name as root element and each entry's text in a
            // Message element.
            var doc = new XmlDocument();
            doc.Load(moved);
            Assert.Equal("TestApp", doc.DocumentElement.Name);
            Assert.Equal(new[] { "first", "second" },
                doc.SelectNodes("//Message").Cast<XmlNode>().Select(n => n.InnerText).ToArray());
            Assert.Equal(LogLevel.Error, Logger.ToLogLevel("ERROR"));
        }

        [Fact]
        public void FileAssistLineEndsPathsAndNames()
        {
            // The line-end style is told apart by CR LF, a lone CR and a lone LF.
            Assert.Equal(FileFormat.PC, FileAssist.GetFileFormat(Write("pc.txt", "a\r\nb\r\n")));
            string mac = Write("mac.txt", "a\rb\r");
            Assert.Equal(FileFormat.Mac, FileAssist.GetFileFormat(mac));
            string unix = Write("unix.txt", "a\nb\n");
            Assert.Equal(FileFormat.Unix, FileAssist.GetFileFormat(unix));
            // The destination is longer than the converted text: nothing of it may stay.
            foreach (string source in new[] { unix, mac })
            {
                // The destination is rewritten on each pass so it always starts longer than the
                // converted text.
                string pc = Write("conv.txt", "an older and longer text");
                FileAssist.ToPCFormat(source, pc);
                Assert.Equal("a\r\nb\r\n", File.ReadAllText(pc));
            }

            char s = Path.DirectorySeparatorChar;
            string root = "C:" + s + "data";
            // Relative results start with a literal ".\" whatever the platform separator. A
            // sibling folder climbs with "..", and a path on another drive comes back unchanged.
            Assert.Equal(".\\" + "img" + s + "x", FileAssist.GetRelativePath(root, root + s + "img" + s + "x"));
            Assert.Equal(".\\.." + s + "img", FileAssist.GetRelativePath(root + s + "in", root + s + "img"));
            Assert.Equal("D:" + s + "x", FileAssist.GetRelativePath(root, "D:" + s + "x"));

            // For the existing pc.txt, a four-digit counter starting at 0000 is expected before
            // the extension.
            Assert.Equal(Path.Combine(_dir, "pc0000.txt"), FileAssist.GetUniqueFileName(Path.Combine(_dir, "pc.txt")));
            Assert.True(FileAssist.IsWritable(unix));
            // A file that doesn't exist counts as not writable.
            Assert.False(FileAssist.IsWritable(Path.Combine(_dir, "none.txt")));
            // A share path has no drive letter, so no volume to read or match.
            string share = @"\\server\share\a.tif";
            Assert.Equal(string.Empty, FileAssist.GetVolumeId(share));
            Assert.False(FileAssist.CheckVolume("DATA", share, true));
            string temp = FileAssist.GetTempFileName("tif");
            Assert.EndsWith(".tif", temp);
            // The temporary name carries the asked extension, and no file with that name exists
            // yet.
            Assert.False(File.Exists(temp));
        }

        [Fact]
        public void PelvobexBaseConvertsAndValidates()
        {
            // The thousands separator is accepted. Bad text throws ConversionException, not the
            // framework's format error.
            Assert.Equal(1234, PelvobexBase.ToInt32("1,234"));
            Assert.True(PelvobexBase.ToBool("Yes"));
            Assert.Throws<ConversionException>(() => PelvobexBase.ToBool("maybe"));
            Assert.Throws<ConversionException>(() => PelvobexBase.ToInt32("abc"));
            // With true, the lowercase name parses.
            Assert.Equal(LogLevel.Warning, PelvobexBase.ToEnum<LogLevel>("warning", true));
            // An empty value fails validation, and a missing folder fails ValidateDirectory with
            // true.
            Assert.Throws<ArgumentException>(() => PelvobexBase.ValidateString("p", ""));
            Assert.Throws<DirectoryNotFoundException>(() => PelvobexBase.ValidateDirectory("d", Path.Combine(_dir, "none"), true));
        }

        [Fact]
        public void StringBuilderAndXmlExtensions()
        {
            // These are extension overloads: a char StartsWith and EqualsString that ignore case
            // when passed true, and a counted Split whose last part keeps the remaining
            // separators.
            Assert.True("abc".StartsWith('A', true));
            Assert.True("ABC".EqualsString("abc", true));
            Assert.Equal(new[] { "a", "b|c" }, "a|b|c".Split('|', 2));
            // AppendLines formats the text once and then adds the given number of newlines, two
            // here.
            Assert.Equal("x 1" + Environment.NewLine + Environment.NewLine,
                new StringBuilder().AppendLines(2, "x {0}", 1).ToString());

            var doc = new XmlDocument();
            doc.LoadXml("<r n=\"42\" b=\"yes\" l=\"Warning\" />");
            Assert.Equal(LogLevel.Warning, doc.DocumentElement.GetEnumAttribute<LogLevel>("l"));
            // A missing attribute returns the default passed in.
            Assert.Equal(7, doc.DocumentElement.GetInt32Attribute("none", 7));
            using (var reader = XmlReader.Create(new StringReader(doc.OuterXml)))
            {
                reader.MoveToContent();
                Assert.Equal(42, reader.GetInt32Attribute("n"));
                // On an XmlReader, "yes" reads as true, and HasAttribute checks presence.
                Assert.True(reader.GetBoolAttribute("b"));
                Assert.False(reader.HasAttribute("x"));
            }
        }

        [Fact]
        public void ExternalProcessRunsAProgram()
        {
            string file = Path.Combine(_dir, "ran.txt");
            // Runs /bin/sh, so this test needs a Unix shell. The file is read straight after,
            // which relies on true making the call wait for the process to end.
            ExternalProcess.RunExternalApp("/bin/sh", "-c \"echo ran > " + file + "\"", true);
            Assert.Equal("ran", File.ReadAllText(file).Trim());
        }
    }
}
