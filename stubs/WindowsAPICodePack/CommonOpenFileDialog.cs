// Stand-in for the Windows API Code Pack: the common open dialog, shown as the WinForms folder
// dialog when it picks a folder, else as the WinForms open-file dialog.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public string Title { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool AddToMostRecentlyUsedList { get; set; }
        /// <summary>
        /// AddToMostRecentlyUsedList, AllowNonFileSystemItems, EnsureReadOnly and ShowPlacesList
        /// are stored but never passed to any dialog in this stub, unlike the Code Pack, which
        /// applies them to the shell dialog.
        /// </summary>
        public bool AllowNonFileSystemItems { get; set; }
        public bool EnsureFileExists { get; set; }
        public bool EnsurePathExists { get; set; }
        public bool EnsureReadOnly { get; set; }
        public bool EnsureValidNames { get; set; }
        public bool Multiselect { get; set; }
        public bool ShowPlacesList { get; set; }

        /// <summary>
        /// The folder or file chosen.
        /// </summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { Description = Title, ShowNewFolderButton = !EnsurePathExists })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    FileName = dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }
            using (var dialog = new OpenFileDialog { Title = Title, Multiselect = Multiselect, CheckFileExists = EnsureFileExists, CheckPathExists = EnsurePathExists, ValidateNames = EnsureValidNames })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;
                FileName = dialog.FileName;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
