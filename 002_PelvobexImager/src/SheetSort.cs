/*
 * Reorders image file paths so that pages of the same sheet come out in ascending page order.
 * SortString copies the non-empty paths into an ArrayList through AddFiles, has GetSorted
 * bubble-sort that list in place, and copies the result back into a string array. Only the
 * underscore-separated fields of each file-name part are compared. Names that don't fit that
 * pattern keep their positions, and no page can move past them.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace Pelvobex.Imager
{
    public static class SheetSort
    {
        /// <summary>
        ///对图像按文件名进行适当排序
        /// </summary>
        /// <param name="files">待排序图像文件名</param>
        /// <returns>排序后的图像文件名</returns>
        public static string[] SortString(string[] files)
        {
            ArrayList inputfiles = new ArrayList();
            // A null array yields null. An array whose entries are all null or empty yields an
            // empty array.
            if (files == null) return null;
            AddFiles(files, ref inputfiles);
            var Sorted = GetSorted(inputfiles);
            if ( Sorted == null )
                return files;
            // The result can be shorter than files because AddFiles skips null and empty entries;
            // for example, {"a", "", "b"} gives two paths.
            string[] outFiles = new string[Sorted.Count];
            for (int i = 0; i < Sorted.Count; i++)
                outFiles[i] = Sorted[i].ToString();
            return outFiles;
        }
        /// <summary>
        ///对图像按文件名进行适当排序
        /// </summary>
        /// <param name="inputfiles">待排序图像文件名</param>
        /// <returns>排序后的图像文件名</returns>
        internal static ArrayList GetSorted(ArrayList inputfiles)
        {
            // Bubble sort over adjacent pairs, repeated until a pass makes no swap. Each file name
            // is split at underscores into format, bill number and sheet, then a skipped field,
            // and then a page order between the fourth and fifth underscores that must parse as an
            // int. For "A_B_C_D_7_x.tif" that gives A, B, C and order 7.
            try
            {
                bool swapped;
                do
                {
                    swapped = false;
                    for (int i = 0; i < inputfiles.Count - 1; i++)
                    {
                        string filename = Path.GetFileName(inputfiles[i].ToString());
                        string preFormatting;
                        string preBill_NO;
                        string preSheet;
                        string postFormatting;
                        string postBill_NO;
                        string postSheet;
                        int pos = filename.IndexOf( '_' );
                        // A position above zero excludes names with no underscore and names that
                        // start with one.
                        if ( pos > 0 )
                        {
                            preFormatting = filename.Substring( 0, pos );
                            int pos1 = filename.IndexOf( '_', pos + 1 );
                            if ( pos1 < 0 )
                                continue;
                            preBill_NO = filename.Substring( pos + 1, pos1 - pos - 1 );
                            int pos2 = filename.IndexOf( '_', pos1 + 1 );
                            if ( pos2 < 0 )
                                continue;
                            preSheet = filename.Substring( pos1 + 1, pos2 - pos1 - 1 );
                            pos = filename.IndexOf( '_', pos2 + 1 );
                            int pos3 = filename.IndexOf( '_', pos + 1 );
                            // With no fourth underscore, pos becomes -1 and pos3 finds the first
                            // underscore. The pos > 4 test therefore rejects such names, and also
                            // names whose fourth underscore is at index 4 or earlier.
                            if ( pos > 4 && pos3 > pos )
                            {
                                filename = filename.Substring( pos + 1, pos3 - pos - 1 );
                                int order;
                                bool fOk = int.TryParse( filename, out order );
                                if ( fOk )
                                {
                                    // 当前文件名规范, 继续对比
                                    string nextname = Path.GetFileName( inputfiles[i + 1].ToString() );
                                    pos = nextname.IndexOf( '_' );
                                    if ( pos < 0 )
                                        continue;

                                    postFormatting = nextname.Substring( 0, pos );
                                    pos1 = nextname.IndexOf( '_', pos + 1 );
                                    if ( pos1 < 0 )
                                        continue;
                                    postBill_NO = nextname.Substring( pos + 1, pos1 - pos - 1 );
                                    pos2 = nextname.IndexOf( '_', pos1 + 1 );
                                    if ( pos2 < 0 )
                                        continue;
                                    postSheet = nextname.Substring( pos1 + 1, pos2 - pos1 - 1 );
                                    pos = nextname.IndexOf( '_', pos2 + 1 );
                                    pos3 = nextname.IndexOf( '_', pos + 1 );
                                    if ( pos > 4 && pos3 > pos )
                                    {
                                        nextname = nextname.Substring( pos + 1, pos3 - pos - 1 );
                                        int nextOrder;
                                        fOk = int.TryParse( nextname, out nextOrder );
                                        // A pair is swapped only when format, bill number and
                                        // sheet all match and the order is strictly greater. Equal
                                        // orders keep their input order, and pages of different
                                        // sheets never trade places.
                                        if ( fOk && preFormatting.Equals( postFormatting ) && preBill_NO.Equals( postBill_NO ) && preSheet.Equals( postSheet ) && order > nextOrder )
                                        {
                                            // Reverse over two entries swaps this adjacent pair,
                                            // moving the lower page number forward; setting swapped
                                            // forces another full pass.
                                            inputfiles.Reverse( i, 2 );
                                            swapped = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } while (swapped);
            }
            catch { }
            // This is the list that was passed in, reordered in place. Any exception ends the sort
            // early and leaves the list partly sorted.
            return inputfiles;
        }
        /// <summary>
        ///将string[] 转换成 ArrayList类型
        /// </summary>
        /// <param name="fileList">string[]类型</param>
        /// <param name="inputfiles">ArrayList类型</param>
        internal static void AddFiles(string[] fileList, ref ArrayList inputfiles)
        {
            // ref lets a null list be replaced by a new one that the caller sees. fileList must
            // not be null, which SortString checks first.
            if (inputfiles == null)
                inputfiles = new ArrayList();
            for (int i = 0; i < fileList.Length; i++)
            {
                // Dropping null entries here keeps GetSorted from calling ToString on a null
                // element.
                if (!string.IsNullOrEmpty(fileList[i]))
                {
                    inputfiles.Add(fileList[i]);
                }
            }
        }
    }
}
