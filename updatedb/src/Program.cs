/*
 * Command-line front end. It reads switches and folder arguments, and it rejects a missing folder
 * list or a conflicting set of switches by printing a message followed by the usage text. It then
 * opens one DbWriter and removes, refreshes or skips each folder in turn. A status is written
 * before each operation, and the line is closed afterward. An exception from one folder is
 * printed, and the loop moves on to the next folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace updatedb
{
    class Program
    {
        static void Usage()
        {
            Console.WriteLine("usage: updatedb [/c] [/r] [/f] [/d] [/t] ディレクトリ [ディレクトリ...]");
            Console.WriteLine("  /c\tdbファイルが既に存在する場合でも作成し直します。");
            Console.WriteLine("  /r\t引数に指定したディレクトリを削除します。");
            Console.WriteLine("  /f\t追加/更新時、ディレクトリをリストアップせずファイルのみ処理します。/r, /dと同時には使用出来ません。");
            Console.WriteLine("  /d\t追加/更新時、ファイルをリストアップせずディレクトリのみ処理します。/r, /fと同時には使用出来ません。");
            Console.WriteLine("  /t\t追加/更新時、再帰せず指定したディレクトリのみ処理します。/r と同時には使用出来ません。");
        }

        static void OnError(string errorMsg)
        {
            Console.WriteLine(errorMsg);
            Usage();
        }

        static void Main(string[] args)
        {
            var dirList = new List<string>();

            bool createForce = false;
            bool removeDir = false;
            bool ignoreDir = false;
            bool ignoreFile = false;
            bool topOnly = false;
            // All arguments are scanned before anything runs, so switches may appear before or
            // after folders.
            foreach (var arg in args)
            {
                if (arg == "/?" || arg == "/help")
                {
                    Usage();
                    return;
                }
                else if (arg == "/c")
                {
                    createForce = true;
                }
                else if (arg == "/r")
                {
                    removeDir = true;
                }
                else if (arg == "/f")
                {
                    ignoreDir = true;
                }
                else if (arg == "/d")
                {
                    ignoreFile = true;
                }
                else if (arg == "/t")
                {
                    topOnly = true;
                }
                else
                {
                    // Any other argument counts as a folder, including an unknown slash switch. It
                    // is made absolute against the current directory at this point.
                    dirList.Add(Path.GetFullPath(arg));
                }
            }

            if (dirList.Count <= 0)
            {
                OnError("検索対象ディレクトリが指定されていません");
                return;
            }

            if (ignoreDir && ignoreFile)
            {
                OnError("/f と /d は同時に使用出来ません");
                return;
            }

            // Removal takes no listing options, so any of them alongside /r is rejected.
            if (removeDir && (ignoreDir || ignoreFile || topOnly))
            {
                OnError("/r と /f, /d, /t は同時に使用出来ません");
                return;
            }

            // The folder arguments are already full paths, resolved against the shell's current
            // directory, so changing it here does not move them.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

            // A single writer is used for all folders and is disposed after the last one.
            using (var db = new DbWriter(createForce))
            {
                foreach (var dir in dirList)
                {
                    // The try sits inside the loop, so a failure is reported for that folder only
                    // and the remaining folders are still processed.
                    try
                    {
                        // Removal does not check the disk, so a folder that no longer exists can
                        // still be removed from the catalog.
                        if (removeDir)
                        {
                            Console.Write(string.Concat("削除: ", dir, "..."));
                            db.RemoveDir(dir);
                        }
                        else if (Directory.Exists(dir))
                        {
                            Console.Write(string.Concat("追加/更新: ", dir, "..."));
                            db.UpdateDir(dir, ignoreDir, ignoreFile, topOnly);
                        }
                        else
                        {
                            // Without /r, a folder that does not exist is reported and left
                            // untouched in the catalog.
                            Console.Write(string.Concat("無視: ", dir, "..."));
                        }

                        Console.WriteLine();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
            }
        }
    }
}
