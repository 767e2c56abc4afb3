/*
 * Static helpers for Windows-style file paths, file and folder dialogs, removable-media checks and
 * line-ending conversion. The path helpers treat a path as absolute when it starts with two
 * directory separators (a share) or has a colon as its second character (a drive), and several of
 * them detect drives and shares through GetDrive and GetShareName. A relative path is resolved by
 * dropping a leading current-directory marker and then moving up one directory level with
 * Path.GetDirectoryName for each leading parent marker. Each Browse method returns an empty string
 * unless the user confirms its dialog with OK. Line-ending conversion first classifies a file by
 * counting its CR and LF characters in GetFileFormat, then rewrites it through a private
 * converter.
 */
namespace Pelvobex
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    // ------------------------------------------------------------------
    //  Class: FileAssist
    // ------------------------------------------------------------------
    public static class FileAssist
    {
        // member variables

        private static string _sharePrefix;
        /// <summary>
        /// Current-directory marker, a dot followed by the platform separator (".\" on Windows).
        /// The static constructor builds it, and the resolvers use it to strip one leading marker
        /// from a relative path.
        /// </summary>
        private static string CurrentDirPath;
        /// <summary>
        /// Parent-directory marker ("..\" on Windows). Each leading occurrence stripped from a
        /// relative path moves the base path up one level.
        /// </summary>
        private static string ParentDirPath;

        /// <summary>
        /// Runs once, before any member is first used, so both marker fields are set before
        /// AppendPath or GetFullPathName read them.
        /// </summary>
        static FileAssist()
        {
            CurrentDirPath = PelvobexBase.Format(".{0}", Path.DirectorySeparatorChar);
            ParentDirPath = PelvobexBase.Format("..{0}", Path.DirectorySeparatorChar);
        }

        public static string SharePrefix
        {
            get
            {
                // Built on the first read and cached. It holds two separators ("\\" on Windows),
                // which is how share paths such as \\server\share begin.
                if(null == _sharePrefix)
                {
                    _sharePrefix = PelvobexBase.Format("{0}{0}", Path.DirectorySeparatorChar);
                }

                return _sharePrefix;
            }// get

        }// SharePrefix

        // ------------------------------------------------------------------
        // AppendPath
        // ------------------------------------------------------------------
        
        public static string AppendPath(string basePath, string extendedPath)
        {
            // Joins a relative extendedPath onto basePath. Input that names no subpath (empty,
            // ".", a lone separator, "..", ".\"), or that carries its own drive letter or share
            // prefix, is ignored and basePath comes back unchanged. For example,
            // AppendPath("C:\base", "D:\x") returns "C:\base".
            string result;

            if (null == basePath)
            {
                throw new ArgumentNullException("basePath");
            }

            if (null == extendedPath)
            {
                throw new ArgumentNullException("extendedPath");
            }

            if (extendedPath.Length == 0 || 
                (extendedPath.Length == 1 && 
                 (extendedPath[0] == '.' || extendedPath[0] == Path.DirectorySeparatorChar)) ||
                (extendedPath.Length == 2 && (extendedPath.StartsWith("..") || extendedPath.StartsWith(CurrentDirPath))) ||
                GetDrive(extendedPath).Length > 0 ||
                extendedPath.Length >= 2 && extendedPath.StartsWith(SharePrefix)
               )
            {
                result = basePath;
            }
            else
            {
                // Strips every leading dot and separator, so "..\sub" and ".\sub" both reduce to
                // "sub" and AppendPath("C:\base", "..\sub") gives "C:\base\sub". A leading parent
                // marker never moves up a level here, unlike in GetFullPathName.
                while (extendedPath.Length > 0 && (extendedPath[0] == '.' || extendedPath[0] == Path.DirectorySeparatorChar))
                {
                    // skip the front characters
                    extendedPath = extendedPath.Substring(1);
                }

                // The strip above matters here: Path.Combine returns its second argument alone
                // when that argument is rooted, so a leading separator left in place would drop
                // basePath.
                result = Path.Combine(basePath, extendedPath);
            }

            return result;
        }// AppendPath

        // ------------------------------------------------------------------
        // AppendExtension
        // ------------------------------------------------------------------
        
        public static string AppendExtension(string fileName, string extension)
        {
            // Adds a dot only when extension lacks one: ("report", "txt") and ("report", ".txt")
            // both give "report.txt", and an empty extension returns fileName unchanged. Any
            // extension already on fileName stays, so ("a.txt", "bak") gives "a.txt.bak".
            if (null == fileName)
            {
                throw new ArgumentNullException("fileName");
            }

            if (null == extension)
            {
                throw new ArgumentNullException("extension");
            }

            if (extension.Length == 0)
            {
                return fileName;
            }
            else if (extension.StartsWith("."))
            {
                return PelvobexBase.Format("{0}{1}", fileName, extension);
            }
            else
            {
                return PelvobexBase.Format("{0}.{1}", fileName, extension);
            }
        }// AppendExtension

        // ------------------------------------------------------------------
        // BrowseForDirectory
        // ------------------------------------------------------------------
        public static string BrowseForDirectory(string initialPath)
        {
            // Passes the resource prompt as the dialog description.
            return BrowseForDirectory(initialPath, Properties.Resources.FolderBrowserPrompt);
        }

        // ------------------------------------------------------------------
        // BrowseForDirectory
        // ------------------------------------------------------------------
        public static string BrowseForDirectory(string initialPath, string description)
        {
            // Shows a modal folder picker rooted at My Computer and returns the chosen path, or an
            // empty string when the user does not confirm with OK. A null or empty initialPath
            // leaves the dialog's default selection. A null or empty description falls back to the
            // same resource prompt that the one-argument overload passes.
            if (null == initialPath)
            {
                initialPath = string.Empty;
            }

            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.RootFolder = Environment.SpecialFolder.MyComputer;

                // set initial directory
                if (initialPath.Length > 0)
                {
                    dialog.SelectedPath = initialPath;
                }

                if (null == description || description.Length == 0)
                {
                    dialog.Description = Properties.Resources.FolderBrowserPrompt;
                }
                else
                {
                    dialog.Description = description;
                }

                dialog.ShowNewFolderButton = true;

                // open the browser
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    // SelectedPath is read before leaving the using block, which then disposes the
                    // dialog.
                    return dialog.SelectedPath;
                }
            }

            return string.Empty;
        }// BrowseForDirectory

        // ------------------------------------------------------------------
        // BrowseForFile
        // ------------------------------------------------------------------
        public static string BrowseForFile(string initialPath, string title, string filter)
        {
            // Defaults: the first filter entry is preselected (FileDialog.FilterIndex is 1-based)
            // and the chosen file is not required to exist.
            return BrowseForFile(initialPath, title, filter, 1, false);
        }// BrowseForFile

        // ------------------------------------------------------------------
        // BrowseForFile
        // ------------------------------------------------------------------
        public static string BrowseForFile(string initialPath, string title, string filter, bool mustExist)
        {
            // Same default filter index as the three-argument overload, but the caller chooses
            // whether the file must exist.
            return BrowseForFile(initialPath, title, filter, 1, mustExist);
        }// BrowseForFile

        // ------------------------------------------------------------------
        // BrowseForFile
        // ------------------------------------------------------------------
        public static string BrowseForFile(string initialPath, string title, string filter, int filterIndex, bool mustExist)
        {
            // Null arguments become empty strings so that each later setting can test Length
            // alone. An empty value means a fallback is used: the title "Select a file", the My
            // Computer special folder as the start directory, or no filter at all.
            if (initialPath == null)
            {
                initialPath = string.Empty;
            }

            if (title == null)
            {
                title = string.Empty;
            }

            if (filter == null)
            {
                filter = string.Empty;
            }
            
            // create browser control
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // set title
                if (title.Length > 0)
                {
                    dialog.Title = title;
                }
                else
                {
                    dialog.Title = "Select a file";
                }

                // set initial directory
                if (initialPath.Length > 0)
                {
                    dialog.InitialDirectory = initialPath;
                }
                else
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                }
                
                // set filer
                if (filter.Length > 0)
                {
                    dialog.Filter = filter;
                    // FilterIndex is applied only together with a filter, so filterIndex is
                    // ignored when filter is empty. With the filter "Text|*.txt|All|*.*", index 2
                    // preselects All.
                    dialog.FilterIndex = filterIndex;
                }

                // check file existance
                dialog.CheckFileExists = mustExist;

                // open the browser
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    // Returns the full path of the chosen file; cancelling or closing the dialog
                    // falls through to the empty-string return below.
                    return dialog.FileName;
                }
            }            

            return string.Empty;
        }// BrowseForFile

        // ------------------------------------------------------------------
        // BrowseSaveFile
        // ------------------------------------------------------------------
        public static string BrowseSaveFile(string initialPath, string title, string filter)
        {
            // A null fileName means no suggested name; see the five-argument overload.
            return BrowseSaveFile(initialPath, title, filter, null);
        }// BrowseSaveFile

        // ------------------------------------------------------------------
        // BrowseSaveFile
        // ------------------------------------------------------------------
        public static string BrowseSaveFile(string initialPath, string title, string filter, string fileName)
        {
            // Filter index 1 selects the first filter entry.
            return BrowseSaveFile(initialPath, title, filter, 1, fileName);
        }

        // ------------------------------------------------------------------
        // BrowseSaveFile
        // ------------------------------------------------------------------
        public static string BrowseSaveFile(string initialPath, string title, string filter, int filterIndex, string fileName)
        {
            // Works like BrowseForFile, but with a SaveFileDialog and an optional suggested file
            // name. Null arguments become empty strings, and empty ones fall back to My Computer
            // as the start directory, the title "Select a file" and no filter. The method only
            // returns a path; it never creates or writes the file.
            if(null == initialPath)
            {
                initialPath = string.Empty;
            }

            if(null == title)
            {
                title = string.Empty;
            }
            
            if(null == filter)
            {
                filter = string.Empty;
            }

            // create browser control
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                // set initial directory
                if (initialPath.Length > 0)
                {
                    dialog.InitialDirectory = initialPath;
                }
                else
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                }

                // set title                
                if (title.Length > 0)
                {
                    dialog.Title = title;
                }
                else
                {
                    dialog.Title = "Select a file";
                }

                // set filter
                if (filter.Length > 0)
                {
                    dialog.Filter = filter;
                    dialog.FilterIndex = filterIndex;
                }

                // set default file name
                if (null != fileName && fileName.Length > 0)
                {
                    // Set only when non-empty, so a null or empty fileName leaves the dialog's own
                    // default name.
                    dialog.FileName = fileName;
                }

                // open the browser
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    return dialog.FileName;
                }
            }

            return string.Empty;
        }// BrowseSaveFile

        // ------------------------------------------------------------------
        // BuildFileName
        // ------------------------------------------------------------------
        [Obsolete("Use AppendExtension.")]
        public static string BuildFileName(string fileName, string extension)
        {
            // Kept for callers of this name; it behaves exactly as AppendExtension.
            return AppendExtension(fileName, extension);
        }

        // ------------------------------------------------------------------
        // BuildFullPathName
        // ------------------------------------------------------------------
        public static string BuildFullPathName(string filePath, string fileName, string extension)
        {
            // All three arguments are required. The result is filePath joined with the name
            // produced by AppendExtension, so ("C:\out", "log", "txt") gives "C:\out\log.txt". No
            // relative-path resolution happens here; the four-argument overload does that.
            if (null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }

            if (null == fileName)
            {
                throw new ArgumentNullException("fileName");
            }

            if (null == extension)
            {
                throw new ArgumentNullException("extension");
            }

            return Path.Combine(filePath, AppendExtension(fileName, extension));
        }// BuildFullPathName

        // ------------------------------------------------------------------
        // BuildFullPathName
        // ------------------------------------------------------------------
        public static string BuildFullPathName(string sourcePath, string filePath, string fileName, string extension)
        {
            // Resolves filePath against sourcePath, then appends fileName and extension. An
            // absolute filePath ignores sourcePath; a relative one is walked up from sourcePath
            // one level per leading "..". Example: sourcePath "C:\a\b", filePath "..\c", fileName
            // "f" and extension "txt" give "C:\a\c\f.txt".
            string fullPathName;
            string relativeFrontLine;
            string parentFrontLine;
            System.Text.StringBuilder result;

            if (null == sourcePath)
            {
                throw new ArgumentNullException("sourcePath");
            }

            if (null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }

            if (null == fileName)
            {
                throw new ArgumentNullException("fileName");
            }

            if (null == extension)
            {
                throw new ArgumentNullException("extension");
            }

            fullPathName = string.Empty;
            // Local copies of the current- and parent-directory markers. The Remove calls below
            // use the fixed lengths 2 and 3, which assume a one-character separator.
            relativeFrontLine = PelvobexBase.Format(".{0}", Path.DirectorySeparatorChar);// current dir
            parentFrontLine = PelvobexBase.Format("..{0}", Path.DirectorySeparatorChar);// parent dir
            result = new System.Text.StringBuilder(200);

            // Same absolute-path test as GetFullPathName: IndexOf(":") == 1 matches "C:..." but
            // not a colon anywhere else.
            if (filePath.StartsWith(SharePrefix) || filePath.IndexOf(":") == 1)
            {
                // it is a full path: share (\\) - local drive (C:)
                if (filePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // Avoids doubling the separator when filePath already ends with one, so
                    // "C:\out\" and "C:\out" both give "C:\out\f" before the extension is added.
                    result.AppendFormat("{0}{1}", filePath, fileName);
                }
                else
                {
                    result.AppendFormat("{0}{1}{2}", filePath, Path.DirectorySeparatorChar, fileName);
                }
            }
            else
            {
                fullPathName = sourcePath;

                // Relative resolution needs both a base and a name. If either is empty the method
                // returns an empty string, with no extension appended.
                if(sourcePath.Length == 0 || fileName.Length == 0)
                {
                    return string.Empty;
                }

                // remove the relative front line from the file path
                if (filePath.StartsWith(relativeFrontLine))
                {
                    filePath = filePath.Remove(0, 2);
                }

                // search for the level count of the extended file path relative to the source path
                while (filePath.StartsWith(".."))
                {
                    // Each pass removes one "..\" (or a bare ".." at the end) and moves
                    // fullPathName up one level. For "..\..\x" with base "C:\a\b\c", the loop runs
                    // twice and leaves "x" and "C:\a".
                    if (filePath.StartsWith(parentFrontLine))
                    {
                        filePath = filePath.Remove(0, 3);
                    }
                    else
                    {
                        filePath = filePath.Remove(0, 2);
                    }

                    // build the file path
                    fullPathName = Path.GetDirectoryName(fullPathName);
                }

                result.Append(fullPathName);

                // A lone "." left in filePath means the file sits directly in the resolved
                // directory, so only a separator and the name are added.
                if (filePath == ".")
                {
                    result.AppendFormat("{0}{1}", Path.DirectorySeparatorChar, fileName);
                }
                else
                {
                    // When the resolved directory ends with a separator, as a drive root like
                    // "C:\" does, no separator goes before filePath: "C:\" with "x" and "f" gives
                    // "C:\x\f".
                    if (fullPathName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        result.AppendFormat("{0}{1}{2}", filePath, Path.DirectorySeparatorChar, fileName);
                    }
                    else
                    {
                        // Otherwise separators go on both sides of filePath: "C:\a" with "x" and
                        // "f" gives "C:\a\x\f".
                        result.AppendFormat("{0}{1}{0}{2}", Path.DirectorySeparatorChar, filePath, fileName);
                    }
                }

            }

            // The extension is added last, to the whole built path, following AppendExtension's
            // rule for the dot.
            return AppendExtension(result.ToString(), extension);

        }// BuildFullPathName

        // ------------------------------------------------------------------
        // CheckVolume
        // ------------------------------------------------------------------
        public static bool CheckVolume(string volume, string file)
        {
            // Not silent by default, so a mismatch or an empty drive shows message boxes.
            return CheckVolume(volume, file, false);
        }// CheckVolume

        // ------------------------------------------------------------------
        // CheckVolume
        // ------------------------------------------------------------------
        public static bool CheckVolume(string volume, string file, bool silent)
        {
            // Returns true only when the drive letter of file leads to a volume whose label equals
            // volume, ignoring case. Fixed and network drives are checked once, and a mismatch
            // shows a message unless silent. Removable and CD drives prompt for media, then for
            // the right volume, until the label matches or Cancel is pressed. Any other drive
            // type, and any path without a drive letter, leaves dialogResult at None and returns
            // false.
            if (null == volume)
            {
                throw new ArgumentNullException("volume");
            }

            if (null == file)
            {
                throw new ArgumentNullException("file");
            }

            DialogResult dialogResult = DialogResult.None;

            // A path without a drive letter, such as a share path, has no volume to check.
            if (GetDrive(file).Length > 0)
            {
                string drive = GetDrive(file);
                // DriveInfo accepts the "C:" form that GetDrive returns.
                System.IO.DriveInfo drv = new System.IO.DriveInfo(drive);

                // check the drive type
                switch (drv.DriveType)
                {
                    case System.IO.DriveType.Fixed:
                    case System.IO.DriveType.Network:
                        if (volume.Equals(drv.VolumeLabel, StringComparison.OrdinalIgnoreCase))
                        {
                            dialogResult = DialogResult.OK;
                        }
                        else
                        {
                            if (!silent)
                            {
                                MessageBox.Show("Volume does not match.", 
                                                System.Windows.Forms.Application.ProductName, 
                                                MessageBoxButtons.OK, 
                                                MessageBoxIcon.Exclamation);
                            }
                        }
                        break;


                    case System.IO.DriveType.Removable:
                    case System.IO.DriveType.CDRom:
                        // The same wrong-media text, built from the expected label and the drive,
                        // is shown for both the empty-drive and the wrong-volume prompts; only the
                        // caption differs.
                        string drvMsgStr = PelvobexBase.Format(Properties.Resources.FmtWrongMedia, volume, drive);
                        string drvMsgCap = null;

                        // check media availability
                        while (!drv.IsReady && dialogResult == DialogResult.None && !silent) 
                        {
                            // The empty-drive prompt appears at most once, because any answer
                            // moves dialogResult away from None and ends the loop. In silent mode
                            // the loop is skipped, so an empty drive goes straight to the label
                            // check below and fails it without a prompt.
                            drvMsgCap = PelvobexBase.Format("{0} - {1}", 
                                                        System.Windows.Forms.Application.ProductName, 
                                                        Properties.Resources.EmptyDrive);
                            dialogResult = MessageBox.Show(drvMsgStr, 
                                                           drvMsgCap, 
                                                           MessageBoxButtons.OKCancel, 
                                                           MessageBoxIcon.Exclamation, 
                                                           MessageBoxDefaultButton.Button1);
                        }

                        // check the volume label; a drive without media has none
                        if (drv.IsReady && volume.Equals(drv.VolumeLabel, StringComparison.OrdinalIgnoreCase))
                        {
                            dialogResult = DialogResult.OK;
                        }
                        else
                        {
                            // This branch is also reached after a Cancel from the empty-drive
                            // prompt. dialogResult is then Cancel, so the wrong-volume loop below
                            // never runs and the method returns false. In silent mode a wrong
                            // label returns false with no message.
                            if (!silent)
                            {
                                drvMsgCap = PelvobexBase.Format("{0} - {1}", 
                                                            System.Windows.Forms.Application.ProductName, 
                                                            Properties.Resources.WrongVolume);

                                // The user is asked again after each OK until the right volume is
                                // in the drive, or cancels.
                                while (dialogResult != DialogResult.Cancel &&
                                       !(drv.IsReady && volume.Equals(drv.VolumeLabel, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // The last button pressed is what the final return tests. The
                                    // loop exits either on Cancel, giving false, or on a matching
                                    // label after OK, giving true.
                                    dialogResult = MessageBox.Show(drvMsgStr,
                                                                   drvMsgCap, 
                                                                   MessageBoxButtons.OKCancel, 
                                                                   MessageBoxIcon.Exclamation, 
                                                                   MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        break;
                }
            }

            // None, Cancel and every other result map to false.
            return DialogResult.OK == dialogResult;
        }// CheckVolume

        // ------------------------------------------------------------------
        // CopyFile
        // ------------------------------------------------------------------
        public static void CopyFile(string file, string destinationPath)
        {
            // Copies file into destinationPath under its own file name. The destination directory
            // is created first (a no-op when it already exists), and an existing file of that name
            // is overwritten. Both arguments first go through the PelvobexBase validators, whose
            // checks decide which inputs throw.
            PelvobexBase.ValidateExistingFile("source", file);
            PelvobexBase.ValidateDirectory("destination", destinationPath);
            
            // create destination folder
            Directory.CreateDirectory(destinationPath);

            // target file
            string destinationFile = Path.Combine(destinationPath, Path.GetFileName(file));
            
            // copy the file
            File.Copy(file, destinationFile, true);
        }// CopyFile


        // ------------------------------------------------------------------
        // DeleteDirectory
        // ------------------------------------------------------------------
		public static void DeleteDirectory (string directory)
		{
			// Deletes the directory and everything under it. Null or empty input does nothing.
			// IOException (which includes a missing directory) and UnauthorizedAccessException are
			// swallowed, so callers cannot tell whether anything was removed; other exceptions
			// still propagate.
			if(!(null == directory || directory.Length <= 0))
			{
				try
				{
					Directory.Delete(directory, true);
				}
				catch (IOException) {}
                catch (UnauthorizedAccessException) {}
			}

		}// DeleteDirectory

        // ------------------------------------------------------------------
        // GetExtension
        // ------------------------------------------------------------------
		public static string GetExtension (string file)
		{
			// Path.GetExtension keeps the leading dot, for example ".TXT" for "a.TXT", and the
			// result then goes through PelvobexBase.ToLower. A name without an extension gives an
			// empty string.
			return PelvobexBase.ToLower(Path.GetExtension(file));
		}

        // ------------------------------------------------------------------
        // GetExtension
        // ------------------------------------------------------------------
		public static string GetExtension (string file, bool removeDot)
		{
			// With removeDot set, the dot is dropped, giving "txt" for "a.txt". Without it, or
			// when there is no extension, the value from the one-argument overload is returned
			// unchanged.
			string extension = GetExtension(file);
			if (removeDot  && null != extension && extension.Length > 0 && extension.StartsWith("."))
			{
				return extension.Substring(1);
			}
			else
			{
				return extension;
			}
		}

        // ------------------------------------------------------------------
        // GetDrive
        // ------------------------------------------------------------------

        public static string GetDrive(string filePath)
        {
            // Returns the first two characters, passed through PelvobexBase.ToUpper, only when the
            // first colon in the path is its second character. "C:\x" gives "C:", while "\\srv\x",
            // "x" and "ab:c" give an empty string. Several methods here test GetDrive(...).Length
            // > 0 to mean the path has a drive letter.
            int index;

            if(null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }

            index = filePath.IndexOf(":");

            if (index != 1)
            {
                return string.Empty;
            }
            else
            {
                return PelvobexBase.ToUpper(filePath.Substring(0, index+1));
            }
        }// GetDrive

        // ------------------------------------------------------------------
        // GetFileFormat
        // ------------------------------------------------------------------

        public static FileFormat GetFileFormat(string filePath)
        {
            // Classifies line endings by reading the whole file one character at a time, counting
            // CR and LF characters, and comparing the totals. Equal counts mean PC, including a
            // file with no line breaks at all. Twice as many CRs as LFs means Netscape, any other
            // excess of CRs means Mac, and fewer CRs than LFs means Unix. The Netscape test has to
            // come before the Mac test, since every 2:1 ratio also has more CRs.
            long crCount;
            long lfCount;
            int c;
            
            PelvobexBase.ValidateFileName("filePath", filePath);

            using(StreamReader reader = new StreamReader(File.OpenRead(filePath)))
            {
                crCount = 0;
                lfCount = 0;

                // Peek returns -1 at the end of the stream, so the loop stops after the last
                // character.
                while(reader.Peek() >= 0)
                {
                    // receive any character
                    c = reader.Read();

                    // detect LFs
                    if (c == '\n')
                    {
                        lfCount++;
                    }
                    else if (c == '\r')// detect CRs
                    {
                        crCount++;
                    }
                }

                // check against PC file format
                if (crCount == lfCount)
                {
                    // Ten lines ending in CR LF give counts of 10 and 10.
                    return FileFormat.PC;
                }

                // check against Netscape file format
                if (crCount == lfCount * 2)
                {
                    // Lines ending in CR CR LF: ten such lines give 20 CRs and 10 LFs.
                    return FileFormat.Netscape;
                }

                // check against MAC file format
                if (crCount > lfCount)
                {
                    // CR-only endings: ten lines give 10 and 0. A mixed file also lands here when
                    // CRs outnumber LFs without the exact 2:1 ratio.
                    return FileFormat.Mac;
                }

                // check aginst Unix file format
                if (crCount < lfCount)
                {
                    // LF-only endings, or any mix with more LFs than CRs: 3 CR LF lines plus 5 LF
                    // lines give 3 and 8.
                    return FileFormat.Unix;
                }

            }
            
            // unknown file format
            return FileFormat.Unknown;

        }// GetFileFormat

        // ------------------------------------------------------------------
        // GetFullPathName
        // ------------------------------------------------------------------
        
        public static string GetFullPathName(string basePath, string filePath)
        {
            // Resolves filePath against basePath. An absolute filePath (share prefix, or a drive
            // colon at index 1) is returned unchanged. Otherwise one leading ".\" is dropped, one
            // trailing separator is trimmed from basePath, and each leading "..\" moves basePath
            // up a level before Path.Combine joins the rest. Example: basePath "C:\a\b\" and
            // filePath "..\..\x.txt" give "C:\x.txt".
            string fullPathName;

            if (null == basePath)
            {
                throw new ArgumentNullException("basePath");
            }

            if (null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }

            // full or share path
            fullPathName = null;

            if (filePath.StartsWith(SharePrefix) || filePath.IndexOf(":") == 1)
            {
                fullPathName = filePath;
            }
            else
            {
                // if relative path start with ".\" symbols - remove it
                if (filePath.StartsWith(CurrentDirPath))
                {
                    filePath = filePath.Substring(CurrentDirPath.Length);
                }

                // parse base path
                if (basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // Only one trailing separator is trimmed. This lets GetDirectoryName in the
                    // loop see "C:\a\b" and return its parent "C:\a"; with the trailing separator
                    // left on, it would return "C:\a\b" itself.
                    basePath = basePath.Substring(0, basePath.Length - 1);
                }

                // A base made only of a separator trims to empty and is rejected here instead of
                // being combined.
                if (basePath.Length == 0)
                {
                    throw new ArgumentException(Properties.Resources.ErrorInvalidBasePath, "basePath");
                }

                // build the file path
                while (filePath.StartsWith(ParentDirPath))
                {
                    // Only the full "..\" form moves up a level. A bare ".." with no separator
                    // after it stays in filePath and is passed to Path.Combine literally.
                    filePath = filePath.Substring(ParentDirPath.Length);
                    basePath = Path.GetDirectoryName(basePath);
                }

                fullPathName = Path.Combine(basePath, filePath);
            }

            return fullPathName;
        }// GetFullPathName

        // ------------------------------------------------------------------
        // GetFullPathName
        // ------------------------------------------------------------------

        public static string GetFullPathName(string basePath, string filePath, string fileName, string extension)
        {
            // Resolves filePath against basePath and appends fileName with extension. It works
            // like the four-argument BuildFullPathName, but takes its lengths from the marker
            // fields, joins an absolute path through Path.Combine, and treats an empty filePath
            // like ".". Example: basePath "C:\proj", filePath "", fileName "out" and extension
            // "log" give "C:\proj\out.log".
            string fullPathName;
            System.Text.StringBuilder result;

            if(null == basePath)
            {
                throw new ArgumentNullException("basePath");
            }

            if (null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }

            if (null == fileName)
            {
                throw new ArgumentNullException("fileName");
            }

            if (null == extension)
            {
                throw new ArgumentNullException("extension");
            }

            fullPathName = string.Empty;
            result = new System.Text.StringBuilder(200);

            if (filePath.StartsWith(SharePrefix) || filePath.IndexOf(":") == 1)
            {
                // it is a full path: share (\\) - local drive (C:)
                result.Append(Path.Combine(filePath, fileName));
            }
            else
            {
                fullPathName = basePath;

                // Relative resolution needs a non-empty base and name; otherwise an empty string
                // comes back, without the extension.
                if(basePath.Length == 0 || fileName.Length == 0)
                {
                    return string.Empty;
                }

                // remove the relative front line from the file path
                if (filePath.StartsWith(CurrentDirPath))
                {
                    filePath = filePath.Remove(0, CurrentDirPath.Length);
                }

                // search for the level count of the extended file path relative to the source path
                while (filePath.StartsWith(".."))
                {
                    // Each "..\" or bare ".." moves up one level: basePath "C:\a\b" with "..\x"
                    // leaves filePath "x" and fullPathName "C:\a".
                    if (filePath.StartsWith(ParentDirPath))
                    {
                        filePath = filePath.Remove(0, ParentDirPath.Length);
                    }
                    else
                    {
                        filePath = filePath.Remove(0, 2);
                    }

                    // build the file path
                    fullPathName = Path.GetDirectoryName(fullPathName);
                }

                result.Append(fullPathName);

                // An empty filePath (for example after ".." was stripped entirely) or a lone "."
                // places the file directly in the resolved directory, so "C:\a" with "f" gives
                // "C:\a\f".
                if (filePath == "." || filePath.Length == 0)
                {
                    result.AppendFormat("{0}{1}", Path.DirectorySeparatorChar, fileName);
                }
                else
                {
                    if (fullPathName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        result.AppendFormat("{0}{1}{2}", filePath, Path.DirectorySeparatorChar, fileName);
                    }
                    else
                    {
                        result.AppendFormat("{0}{1}{0}{2}", Path.DirectorySeparatorChar, filePath, fileName);
                    }
                }

            }

            // The extension is added to the whole built path, following AppendExtension's rule for
            // the dot.
            return AppendExtension(result.ToString(), extension);

        }// GetFullPathName


        // ------------------------------------------------------------------
        // GetShareName
        // ------------------------------------------------------------------
        public static string GetShareName(string filePath)
        {
			// Returns the "\\server\share" prefix of a UNC path: the text before the second
			// separator, counting from the third character. A path that does not start with the
			// share prefix, or that has a third separator right after it (no server), gives an
			// empty string. Example: "\\srv\share\dir" has separators at indexes 5 and 11, so the
			// result is "\\srv\share". "\\srv\share" alone has one separator and is returned
			// whole, and "\\srv" has none and gives an empty string.
			string emptyServerPrefix;
			char[] chars;
			int index;
            int slashCount;

            PelvobexBase.ValidateDirectory("filePath", filePath);

            if(!filePath.StartsWith(SharePrefix))
            {
                return string.Empty;
            }

            // does except the bare share name
			emptyServerPrefix = PelvobexBase.Format("{0}{1}", SharePrefix, Path.DirectorySeparatorChar);
			
            if (filePath.StartsWith(emptyServerPrefix))
            {
                return string.Empty;
            }

            chars = filePath.ToCharArray();
            // Starting at index 2 skips the two prefix separators so that they are not counted.
            index = 2;// check from the third char of the path
            slashCount = 0;

            while (index < chars.Length)
            {
                // sum slashes
                if (chars[index] == Path.DirectorySeparatorChar)
                {
                    slashCount++;
                }

                // check for directory components
                if (slashCount == 2)
                {
                    return filePath.Substring(0, index);
                }

                index++;
            }

            return (slashCount == 0 ? string.Empty : filePath);

        }// GetShareName

        // ------------------------------------------------------------------
        // GetTempFileName
        // ------------------------------------------------------------------

        public static string GetTempFileName()
        {
            // Path.GetTempFileName creates a zero-byte file with a unique name in the temp folder,
            // which is why the file is deleted below before only its path is returned.
            string tempFile = Path.GetTempFileName();

            // delete the temporary file, just get the file name
            File.Delete(tempFile);
            
            return tempFile;
        }// GetTempFileName

        // ------------------------------------------------------------------
        // GetTempFileName
        // ------------------------------------------------------------------

        public static string GetTempFileName(string extension)
        {
            // An empty extension keeps the ".tmp" extension from Path.GetTempFileName. Otherwise
            // Path.ChangeExtension replaces it, with or without a leading dot in extension, so
            // "log" turns a name ending in ".tmp" into one ending in ".log".
            if (null == extension)
            {
                throw new ArgumentNullException("extension");
            }

            if (extension.Length == 0)
            {
                return GetTempFileName();
            }
            else
            {
                return Path.ChangeExtension(GetTempFileName(), extension);
            }

        }// GetTempFileName

        // ------------------------------------------------------------------
        // GetUniqueFileName
        // ------------------------------------------------------------------

        public static string GetUniqueFileName(string filePath)
        {
            // Returns filePath itself when it is free. If its directory is missing, the directory
            // is created and the path returned; if the file does not exist, the path is returned
            // unchanged. Otherwise a counter from 0 to 999, formatted with the pattern "0000", is
            // inserted between the base name and the extension until a free name is found. If all
            // 1000 names are taken, the result is an empty string.
            FileInfo fi;
            string fileBase;
            int i;
            string uniqueFileName;
            
            PelvobexBase.ValidateFileName("filePath", filePath);

            fi = new FileInfo(filePath);

            if (!Directory.Exists(fi.DirectoryName))
            {
                Directory.CreateDirectory(fi.DirectoryName);
                return filePath;
            }

            if (!fi.Exists)
            {
                return filePath;
            }

            // ignore file extension
            fileBase = Path.GetFileNameWithoutExtension(filePath);

            // add an incremented number to the file name
            for (i = 0; i < 1000; i++)
            {
                // Built from FileInfo's directory and extension, so the extension keeps its dot
                // and the original name without a counter is never returned from this loop.
                uniqueFileName = PelvobexBase.Format("{0}{1}{2}{3}{4}", fi.DirectoryName, Path.DirectorySeparatorChar, fileBase, PelvobexBase.ToString(i, "0000"), fi.Extension);

                if (File.Exists(uniqueFileName) == false)
                {
                    return uniqueFileName;
                }
            }

            return string.Empty;

        }// GetUniqueFileName


        // ------------------------------------------------------------------
        // GetVolumeId
        // ------------------------------------------------------------------
        public static string GetVolumeId(string filePath)
        {
            // IsSameVolume compares its volume argument against the value returned here.
            System.IO.DriveInfo drive;

            if (null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }

            // The label comes from the drive letter of filePath; a path without one has no label.
            drive = (GetDrive(filePath).Length > 0) ? new System.IO.DriveInfo(GetDrive(filePath)) : null;

            if (null == drive)
            {
                return string.Empty;
            }
            return drive.VolumeLabel;
        }// GetVolumeId

        // ------------------------------------------------------------------
        // IsAbsolutePath
        // ------------------------------------------------------------------

        public static bool IsAbsolutePath(string filePath)
        {
            // True for a drive path like "C:\x", or for a UNC path with a server and at least one
            // separator after it. "\\srv" has no share name and, like "\x" or "x", counts as not
            // absolute.
            PelvobexBase.ValidateDirectory("filePath", filePath);

            return (GetDrive(filePath).Length > 0 || GetShareName(filePath).Length > 0);

        }// IsAbsolutePath

        // ------------------------------------------------------------------
        // IsSameDrive
        // ------------------------------------------------------------------

        public static bool IsSameDrive(string path1, string path2)
        {
            // False unless both paths have a drive letter, so two share paths or two relative
            // paths never match. The two "X:" strings are then compared with EqualsString.
            string drive1;
            string drive2;

            PelvobexBase.ValidateDirectory("path1", path1);
            PelvobexBase.ValidateDirectory("path2", path2);
            
            drive1 = GetDrive(path1);
            drive2 = GetDrive(path2);
            
            return (drive1.Length > 0  && drive2.Length > 0) ? drive1.EqualsString(drive2, true) : false;
        }// IsSameDrive

        // ------------------------------------------------------------------
        // IsSameShare
        // ------------------------------------------------------------------

        public static bool IsSameShare(string path1, string path2)
        {
            // False unless both paths yield a share name from GetShareName. The "\\server\share"
            // prefixes are then compared, so "\\srv\s\a" and "\\srv\s\b" match.
            string share1;
            string share2;
            
            PelvobexBase.ValidateDirectory("path1", path1);
            PelvobexBase.ValidateDirectory("path2", path2);

            share1 = GetShareName(path1);
            share2 = GetShareName(path2);

            return (share1.Length > 0 && share2.Length > 0) ? share1.EqualsString(share2, true) : false;
        }// IsSameShare

        // ------------------------------------------------------------------
        // IsSameVolume
        // ------------------------------------------------------------------

        public static bool IsSameVolume(string volume, string filePath)
        {
            // Compares volume with the label of filePath's drive, taken from GetVolumeId. For a
            // path without a drive letter that label is an empty string.
            PelvobexBase.ValidateFileName("volume", volume);
            PelvobexBase.ValidateFileName("filePath", filePath);

            return volume.EqualsString(GetVolumeId(filePath), true);
        }// IsSameVolume

        // ------------------------------------------------------------------
        // IsWritable
        // ------------------------------------------------------------------
        public static bool IsWritable(string fullPath)
        {
            // False when nothing exists at fullPath; otherwise FileInfo's read-only flag decides.
            // A path that does not exist yet is therefore reported as not writable.
            PelvobexBase.ValidateDirectory("fullPath", fullPath);
            
            if (File.Exists(fullPath) || Directory.Exists(fullPath))
            {
                FileInfo fi = new FileInfo(fullPath);
                return !fi.IsReadOnly;
            }
            return false;
        }// IsWritable

        // ------------------------------------------------------------------
        // GetRelativePath
        // ------------------------------------------------------------------
		public static string GetRelativePath(string basePath, string filePath)
		{
			// Expresses filePath relative to basePath. Equal paths (ignoring case) give ".", and
			// paths on different drives and different shares cannot be related, so filePath comes
			// back unchanged. Otherwise both paths are split on the separator and their shared
			// leading components are counted. The result is ".\" followed by one ".." per
			// remaining base component, then the remaining file components.
			System.Text.StringBuilder result;
            string[] baseDirs;
            string[] fileDirs;
            int maxLen;
            int index;
			
			if( string.IsNullOrEmpty(basePath) ) 
			{
				throw new ArgumentNullException("basePath");
			}
			if( string.IsNullOrEmpty(filePath) ) 
			{
				throw new ArgumentNullException("filePath");
			}
			
			result = new System.Text.StringBuilder();
			if ( basePath.Equals(filePath, StringComparison.CurrentCultureIgnoreCase) ) 
			{
				result.Append(".");            
			}
            else if ( IsSameDrive(basePath, filePath) == false && IsSameShare(basePath, filePath) == false ) 
			{
				// drive difference - cannot convert
                result.Append(filePath);
			}
			else 
			{
				// split in dirsw
				baseDirs = basePath.Split(Path.DirectorySeparatorChar);
				fileDirs = filePath.Split(Path.DirectorySeparatorChar);
				
				// find index of first dir difference
				maxLen = baseDirs.Length > fileDirs.Length ? fileDirs.Length : baseDirs.Length;
				// index ends at the number of leading components both paths share. For example,
				// base "C:\a\b" and file "C:\a\c\d.txt" split into [C:, a, b] and [C:, a, c,
				// d.txt], so index is 2.
				index = 0;
				while ( index < maxLen && baseDirs[index].Equals(fileDirs[index], StringComparison.CurrentCultureIgnoreCase) )
				{
					index++;
				}

				// relative path if some similar directories
				if (maxLen > 0 && result.Length == 0)
				{
					result.Append(".\\");
				}

				// When the file path is an ancestor of the base, only parent steps are added: base
				// "C:\a\b\c" to file "C:\a" gives ".\..\..". In the next branch the base is an
				// ancestor: base "C:\a" to file "C:\a\b\f" gives ".\b\f".
				if ( fileDirs.Length == index )
				{
					// extended directory
					result.Append( BuildParentPath(baseDirs.Length - index) );
				}
				else if ( baseDirs.Length == index )
				{
					// subdirectory
					result.Append( BuildPath(fileDirs, index) );
				}
				else 
				{
					// path differences
					result.Append( BuildParentPath(baseDirs.Length - index ) );
					// When the paths diverge, the result moves up to the common ancestor and then
					// down again. The earlier example gives ".\" + ".." + separator + "c\d.txt",
					// which is ".\..\c\d.txt".
					result.AppendFormat("{0}{1}", Path.DirectorySeparatorChar, BuildPath(fileDirs, index) );
				}
			}

			return result.ToString();
		}// GetRelativePath

        // ------------------------------------------------------------------
        // RemoveDrive
        // ------------------------------------------------------------------
		public static string RemoveDrive (string path)
		{
			// Strips the drive or share prefix and keeps the rest: "C:\dir\f" gives "\dir\f" and
			// "\\srv\share\dir" gives "\dir". A path with neither prefix, or an empty one, comes
			// back unchanged. A colon at any position after the first character counts, and
			// everything up to and including the first colon is removed.
			string newPath;
			int index;
            string shareName;

			if (null == path)
			{
				throw new ArgumentNullException("path");
			}

			newPath = path;

			if (path.Length > 0)
			{
				index = path.IndexOf (":");

				if (index > 0)
				{
					newPath = path.Substring (++index);
				}
				else
				{
					shareName = GetShareName (path);

					if (shareName.Length > 0)
					{
						newPath = path.Substring (shareName.Length);
					}
				}
			}

			return newPath;
        }// RemoveDrive

        // ------------------------------------------------------------------
        // RenameDrive
        // ------------------------------------------------------------------
		public static string RenameDrive(string path, string drive)
		{
			// Moves the path under another drive letter. "C:\x" with drive "D" gives "D:\x", and a
			// rooted path like "\x" also gives "D:\x". A share path "\\srv\share\x" loses its
			// share prefix and gives "D:\x". A relative path matches none of the branches, and the
			// result is null.
			string newPath = null;
            string shareName;

            PelvobexBase.ValidateString("path", path);
            PelvobexBase.ValidateString("drive", drive);

			// normal drive path
			if (path.IndexOf(":")==1)
			{
				newPath = MakeDrivePath(drive, path.Substring(2));
			}
			// parse the path or share path
			else if (path.IndexOf("\\")==0 && !path.StartsWith("\\\\"))
			{
				newPath = MakeDrivePath(drive, path);
			}
			else if (path.StartsWith("\\\\"))
			{
				shareName = GetShareName(path);
				newPath = MakeDrivePath(drive, path.Substring(shareName.Length));										 
			}

			return newPath;
		}// RenameDrive

        // ------------------------------------------------------------------
        // ToPCFormat
        // ------------------------------------------------------------------
        public static void ToPCFormat(string source)
        {
			// Converts source in place. A file already in PC format is left alone. Otherwise the
			// converted text is written to a new temp file and copied back over source, so source
			// changes only after the whole conversion has succeeded. Netscape and unknown formats
			// throw from the two-argument overload before source is touched.
			string tempFile;
			
			// check file format
			if (GetFileFormat(source) == FileFormat.PC)
			{
				return;
			}

			tempFile = Path.GetTempFileName();
			ToPCFormat(source, tempFile);
			File.Copy(tempFile, source, true);

        }// ToPCFormat

        // ------------------------------------------------------------------
        // ToPCFormat
        // ------------------------------------------------------------------
        public static void ToPCFormat(string source, string destination)
        {
            // Writes a CR LF version of source to destination, choosing the converter from
            // GetFileFormat. PC files are copied unchanged, Unix and Mac files are rewritten, and
            // Netscape and Unknown files throw. In each successful case destination is
            // overwritten.
            PelvobexBase.ValidateFileName("Source", source);
            PelvobexBase.ValidateFileName("destination", destination);

			// check file format
			FileFormat format = GetFileFormat(source);

			if (format == FileFormat.PC)
			{
				File.Copy(source, destination, true);
			}
			else if (format == FileFormat.Unix)
			{
				UnixToPC(source, destination);
			}
			else if (format == FileFormat.Mac)
			{
				MacToPC(source, destination);
			}
			else if (format == FileFormat.Netscape)
			{
				throw new NotSupportedException(Properties.Resources.ErrorNetscapeFormatNotSupprted);
			}
			else if (format == FileFormat.Unknown)
			{
				throw new IOException(Properties.Resources.ErrorConververionNotSupported);
			}
        }// ToPCFormat

        #region private members

		/// <summary>
		/// Joins directoryNames from startIndex onward with the separator. ["C:", "a", "b", "c"]
		/// from index 2 gives "b\c", and a startIndex at or past the end gives an empty string.
		/// </summary>
		private static string BuildPath (string[] directoryNames, int startIndex)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder ();
			int i = startIndex;

			while (i < directoryNames.Length)
			{
				if (result.Length > 0)
				{
					result.Append (Path.DirectorySeparatorChar);
				}

				result.Append (directoryNames[i]);
				i++;
			}

			return result.ToString ();
		}

		/// <summary>
		/// Joins count ".." steps with separators: 2 gives "..\..", and 0 or less gives an empty
		/// string.
		/// </summary>
		private static string BuildParentPath (int count)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			int i = 0;
			while (i < count)
			{
				if (result.Length > 0)
				{
					result.Append (Path.DirectorySeparatorChar);
				}

				result.Append ("..");
				i++;
			}
			
			return result.ToString();
		}

		private static string EnsurePath (string filePath)
		{
			if (File.Exists (filePath))
			{
				return Path.GetDirectoryName (filePath);
			}
			else
			{
				return filePath;
			}
		}

		private static string[] GetDirsArray (string filePath, int start)
		{
			string dirPart = filePath.Substring (start+1, filePath.Length - start - 1);

			while (dirPart.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				dirPart = dirPart.Substring (0, dirPart.Length-1);
			}

			return dirPart.Split (Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Copies mac character by character and writes an LF after every CR, so "a CR b CR"
		/// becomes "a CR LF b CR LF". A null path on either side returns without doing anything.
		/// File.Create creates the destination or truncates an existing one.
		/// </summary>
		private static void MacToPC (string mac, string PC)
		{
			if (null == mac || null == PC)
			{
				return;
			}

			using(StreamReader sr = new StreamReader(File.OpenRead(mac)))
			using(StreamWriter sw = new StreamWriter(File.Create(PC)))
			{
				int c;
				while(sr.Peek() >= 0)
				{
					c=sr.Read();
					sw.Write((char)c);
					if(c=='\r') // carrige return
					{
						sw.Write('\n'); //line feed
					}
				}
			}
		}

		/// <summary>
		/// Adds the colon only when drive lacks it, so "D" and "D:" both give "D:" followed by
		/// filePath.
		/// </summary>
		private static string MakeDrivePath(string drive, string filePath)
		{
			if (drive.EndsWith(":"))
			{
				return PelvobexBase.Format("{0}{1}", drive, filePath);
			}
			else
			{
				return PelvobexBase.Format("{0}:{1}", drive, filePath);
			}
		}

		/// <summary>
		/// Copies unix character by character and writes a CR before every LF, so "a LF b" becomes
		/// "a CR LF b". ToPCFormat sends here the files that GetFileFormat classifies as Unix.
		/// File.Create creates the destination or truncates an existing one.
		/// </summary>
		private static void UnixToPC (string unix, string PC)
		{
			using(StreamReader sr = new StreamReader(File.OpenRead(unix)))
			using(StreamWriter sw = new StreamWriter(File.Create(PC)))
			{
				int c;
				while (sr.Peek () >= 0)
				{
					c = sr.Read();
					if (c==10) // line feed
					{ 
						sw.Write( (char) 13); //carrige return
					}

					sw.Write ( (char) c);
				}
			}
		}
      
        #endregion private members
    }//FileAssist
}
