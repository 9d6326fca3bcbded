// Stand-in for the SimpleFileBrowser library: FileBrowserHelpers does the real file work, and the
// load and save dialogs wait until the host answers them (Pick or Cancel), then set Success and
// Result. IsOpen, Title, FilterText, Pick and Cancel are what the host uses to show and answer a
// dialog.
using System.Collections;
using System.IO;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public enum PickMode { Files = 0 }

        public class Filter
        {
            public readonly string name;
            public readonly string[] extensions;

            public Filter(string name, params string[] extensions)
            {
                this.name = name;
                this.extensions = extensions;
            }

            public override string ToString() { return name + " (" + string.Join(", ", extensions) + ")"; }
        }

        static Filter[] filters = new Filter[0];
        static bool showAllFiles = true;

        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }
        public static bool IsOpen { get; private set; }
        public static string Title { get; private set; }
        public static bool IsSaveDialog { get; private set; }

        public static string FilterText
        {
            get
            {
                string text = string.Join("; ", (object[])filters);
                return showAllFiles ? (text.Length > 0 ? text + "; " : "") + "All Files (.*)" : text;
            }
        }

        public static bool SetFilters(bool displayAll, params Filter[] filters)
        {
            showAllFiles = displayAll;
            FileBrowser.filters = filters ?? new Filter[0];
            return true;
        }

        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
            return Wait(title, false);
        }

        public static IEnumerator WaitForSaveDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Save", string saveButtonText = "Save")
        {
            return Wait(title, true);
        }

        static IEnumerator Wait(string title, bool save)
        {
            Success = false;
            Result = null;
            Title = title;
            IsSaveDialog = save;
            IsOpen = true;
            while (IsOpen) yield return null;
        }

        // The host's answer: a load dialog takes an existing file, a save dialog any path in an
        // existing folder. Anything else leaves the dialog open and returns false.
        public static bool Pick(string path)
        {
            if (!IsOpen) return false;
            string full = Path.GetFullPath(path);
            bool valid = IsSaveDialog ? Directory.Exists(Path.GetDirectoryName(full)) && !Directory.Exists(full) : File.Exists(full);
            if (!valid) return false;
            Result = new[] { full };
            Success = true;
            IsOpen = false;
            return true;
        }

        public static void Cancel()
        {
            if (!IsOpen) return;
            Success = false;
            Result = null;
            IsOpen = false;
        }
    }

    public static class FileBrowserHelpers
    {
        public static bool FileExists(string path) { return File.Exists(path); }

        public static bool DirectoryExists(string path) { return Directory.Exists(path); }

        public static string CreateFolderInDirectory(string parentFolder, string folderName)
        {
            string path = Path.Combine(parentFolder, folderName);
            Directory.CreateDirectory(path);
            return path;
        }

        // Renames a file in its folder and returns the new path.
        public static string RenameFile(string path, string newName)
        {
            string target = Path.Combine(Path.GetDirectoryName(path), newName);
            if (Path.GetFullPath(target) != Path.GetFullPath(path)) File.Move(path, target);
            return target;
        }

        public static void DeleteFile(string path) { File.Delete(path); }

        public static void CopyFile(string sourcePath, string destinationPath) { File.Copy(sourcePath, destinationPath, true); }

        public static byte[] ReadBytesFromFile(string path) { return File.ReadAllBytes(path); }

        public static void WriteBytesToFile(string targetPath, byte[] bytes) { File.WriteAllBytes(targetPath, bytes); }
    }
}
