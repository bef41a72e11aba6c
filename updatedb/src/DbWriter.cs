/*
 * Keeps a SQLite catalog of folder contents in file.db beside the executable. The constructor
 * either builds a fresh schema or opens the existing file, and that one connection serves every
 * later call until Dispose. UpdateDir and RemoveDir each run in a single transaction: they resolve
 * the folder's ID through GetDirId and clear its Files rows, then either re-list its entries or
 * drop its ParentDirectories row. Everything found under a folder, including nested entries when
 * recursion is on, is stored under that one folder's ID, so refreshing an argument replaces the
 * rows stored under it.
 */
using System;
using System.IO;
using System.Linq;
using Toolkit.Data;

namespace updatedb
{
    class DbWriter : IDisposable
    {
        /// <summary>
        /// Set once by CreateDB or OpenDB from the constructor and shared by every other method;
        /// Dispose releases it.
        /// </summary>
        DBConnect db;

        public DbWriter(bool createForce)
        {
            var fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "file.db");
            // With createForce set, an existing catalog is discarded and rebuilt; otherwise a
            // missing file is created and a present one is reopened as is.
            if (createForce || !File.Exists(fileName))
            {
                this.CreateDB(fileName);
            }
            else
            {
                this.OpenDB(fileName);
            }
        }

        void OpenDB(string fileName)
        {
            var cb = new System.Data.SQLite.SQLiteConnectionStringBuilder();
            cb.DataSource = fileName;
            this.db = new DBConnect(new System.Data.SQLite.SQLiteConnection(cb.ConnectionString));

            using (var cmd = this.db.Query("pragma auto_vacuum = 1"))
            {
                cmd.Execute();
            }
        }

        void CreateDB(string fileName)
        {
            // Any old file is deleted first, so the schema below is built fresh; this path runs
            // when /c is given or no database exists yet.
            File.Delete(fileName);
            this.db = new DBConnect(new System.Data.SQLite.SQLiteConnection("Data Source=" + fileName + "; New=True"));

            var queries = new[]
            {
                "pragma auto_vacuum = 1",
@"create table ParentDirectories (
    ParentID    integer primary key
  , Path        text unique not null
)",
@"create table Files (
    FullPathLc  text primary key
  , Name        text not null
  ,	Dir         text not null
  , Size        integer not null
  , LastUpdate  timedate
  , ParentID    integer not null
  , foreign key (ParentID) references ParentDirectories (ParentID)
)",
"create index idx_Files_Size on Files (Size);",
            };

            // The statements run one at a time, in array order.
            foreach (var query in queries)
            {
                using (var cmd = this.db.Query(query))
                {
                    cmd.Execute();
                }
            }
        }

        public void Dispose()
        {
            this.db.Dispose();
        }

        public void RemoveDir(string dir)
        {
            // Files rows are deleted before the ParentDirectories row they reference. A path that
            // was never registered is inserted by GetDirId and then deleted again within the same
            // transaction.
            using (var t = this.db.Begin())
            {
                var dirId = this.GetDirId(dir);
                this.DeleteFileData(dirId);
                this.DeleteDirEntry(dirId);
                // Reached only when every step has run; an exception skips it.
                t.Commit = true;
            }
        }

        public void UpdateDir(string dir, bool ignoreDir, bool ignoreFile, bool topOnly)
        {
            // topOnly keeps the listing to direct children; otherwise nested entries at any depth
            // are listed and all tied to dirId.
            var opt = topOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;
            using (var t = this.db.Begin())
            {
                var dirId = this.GetDirId(dir);
                // The old rows are cleared first, so entries that have since vanished from disk
                // drop out of the catalog.
                this.DeleteFileData(dirId);

                if (!ignoreDir)
                {
                    // For example, scanning C:\a recursively stores C:\a\b and C:\a\b\x.txt, both
                    // with the ID of C:\a and not of C:\a\b.
                    foreach (var subDir in Directory.GetDirectories(dir, "*", opt))
                    {
                        AddDirToDb(dirId, subDir);
                    }
                }

                if (!ignoreFile)
                {
                    foreach (var f in Directory.GetFiles(dir, "*", opt))
                    {
                        AddFileToDb(dirId, f);
                    }
                }

                t.Commit = true;
            }
        }

        void DeleteFileData(long dirId)
        {
            using (var cmd = this.db.Query("delete from Files where ParentID = ?"))
            {
                cmd.AddParameter(null, dirId);
                cmd.Execute();
            }
        }

        void DeleteDirEntry(long dirId)
        {
            using (var cmd = this.db.Query("delete from ParentDirectories where ParentID = ?"))
            {
                cmd.AddParameter(null, dirId);
                cmd.Execute();
            }
        }

        long GetDirId(string dir)
        {
            // Because Path is unique, a repeated call leaves the existing row alone. The select
            // then returns that row's ID, or the new row's ID for a new path.
            using (var cmd = this.db.Query("insert or ignore into ParentDirectories (Path) values (?)"))
            {
                cmd.AddParameter(null, dir);
                cmd.Execute();
            }

            using (var cmd = this.db.Query("select ParentID from ParentDirectories where Path = ?"))
            {
                cmd.AddParameter(null, dir);
                // SQLite hands back integer columns as Int64, which makes the cast to long hold.
                return (long)cmd.GetOne();
            }
        }

        void AddDirToDb(long dirId, string fullName)
        {
            var info = new DirectoryInfo(fullName);

            using (var cmd = this.db.Query("insert or ignore into Files values (?, ?, ?, ?, ?, ?)"))
            {
                // Values are positional, in the Files column order. The key is the lowercased full
                // path, so a second path differing only in case is ignored.
                cmd.AddParameter(null, info.FullName.ToLower());
                cmd.AddParameter(null, info.Name);
                cmd.AddParameter(null, Path.GetDirectoryName(info.FullName));
                // Size -1 marks a directory row, as opposed to a file's byte length.
                cmd.AddParameter(null, -1);
                // Zero-padded and year first, so text order follows time order.
                cmd.AddParameter(null, info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.AddParameter(null, dirId);

                cmd.Execute();
            }
        }

        void AddFileToDb(long dirId, string fullName)
        {
            var info = new FileInfo(fullName);

            using (var cmd = this.db.Query("insert or ignore into Files values (?, ?, ?, ?, ?, ?)"))
            {
                cmd.AddParameter(null, info.FullName.ToLower());
                cmd.AddParameter(null, info.Name);
                cmd.AddParameter(null, Path.GetDirectoryName(info.FullName));
                // Real files store their byte length here, unlike the -1 written for directories.
                cmd.AddParameter(null, info.Length);
                cmd.AddParameter(null, info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.AddParameter(null, dirId);

                cmd.Execute();
            }
        }
    }
}
