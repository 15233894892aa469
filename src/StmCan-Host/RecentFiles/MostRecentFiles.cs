namespace TALRENOR
{
    /// <summary>
    /// A single class to track the most recently used files
    /// </summary>
    public class MostRecentFile
    {
        /// <summary>
        /// Set once by the constructor and never changed. Nothing checks that the path exists or is
        /// fully qualified.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Get the Fully qualified filename
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">Takes full path name as param</param>
        public MostRecentFile(string fileName)
        {
            this.fileName = fileName;
        }
    }

    /// The most recently used files
    public class MostRecentFiles
    {
    }
}
