/*
 * Carriers for picked files: FilePickerResult keeps the content as a string, while FileData and
 * FilePickerEventArgs carry raw bytes together with a name.
 */
namespace RenvaLix.Entities
{
    public class FilePickerResult
    {
        public string jenisDokumen { get; set; }
        public string jenisDokumenId { get; set; }
        public string fileName { get; set; }
        public string fileContent { get; set; }
    }

    public class FileData
    {
        public byte[] DataArray { get; set; }
        public string FileName { get; set; }
    }

    public class FilePickerEventArgs : System.EventArgs
    {
        public byte[] FileByte { get; set; }
        public string FileName { get; set; }
        public FilePickerEventArgs() { }
        /// <summary>
        /// Leaves FileName null; the two-argument constructor sets both values.
        /// </summary>
        public FilePickerEventArgs(byte[] fileByte)
        {
            FileByte = fileByte;
        }
        public FilePickerEventArgs(byte[] fileByte, string fileName)
        {
            FileByte = fileByte;
            FileName = fileName;
        }
    }
}
