/*
 * Packs a directory tree into a zip file and extracts a zip into a directory using SharpZipLib.
 * During extraction, IsInsideDirectory skips any entry whose path resolves outside the target
 * directory. Both methods rethrow any exception unchanged, and UnpackFiles returns true once
 * extraction has finished.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public static class ZipUtils
{
    public static void PackFiles(string filename, string directory)
    {
        try
        {
            FastZip zip = new FastZip();
            zip.CreateEmptyDirectories = true;
            // The true argument recurses into subdirectories, and the empty filter string adds
            // every file.
            zip.CreateZip(filename, directory, true, string.Empty);
            zip = null;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static bool UnpackFiles(string file, string dir)
    {
        try
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            ZipInputStream zip = new ZipInputStream(File.OpenRead(file));
            ZipEntry ent;
            while ((ent = zip.GetNextEntry()) != null)
            {
                // Paths are built by plain concatenation, so dir must end with a separator. With
                // "out/" and the entry "a/b.txt", the file lands at "out/a/b.txt", while "../x"
                // resolves outside and is skipped.
                if (!IsInsideDirectory(dir, dir + ent.Name))
                {
                    continue;
                }
                string dirpath = Path.GetDirectoryName(ent.Name);
                string filename = Path.GetFileName(ent.Name);
                if (dirpath != string.Empty)
                {
                    Directory.CreateDirectory(dir + dirpath);
                }
                // Directory-only entries have an empty file name, so they create only the folder.
                if (filename != string.Empty)
                {
                    FileStream stream = File.Create(dir + ent.Name);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        // Copies the entry in 2048-byte chunks until Read returns 0 at the end of
                        // the entry.
                        size = zip.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            stream.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    stream.Close();
                }
            }
            zip.Close();
            return true;
        }
        catch(Exception)
        {
            throw;
        }
    }

    private static bool IsInsideDirectory(string baseDir, string path)
    {
        // A trailing separator is appended to the root so that a sibling such as "out2" does not
        // pass as inside "out". An empty base counts as the current directory.
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }
}
