namespace EvviZo.Class
{
    /// <summary>
    /// A file to upload to the pad and the pad folder it goes to.
    /// </summary>
    public class PINPadFile
    {
        public string FileName { get; set; }
        public TxnObject.FolderName FolderName { get; set; }
    }
}
