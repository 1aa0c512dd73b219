namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task note, kept as RTF and as plain text.
    /// </summary>
    public class MPPNote
    {
        public string RTFText { get; private set; }
        public string PlainText { get; private set; }

        public MPPNote(string value)
        {
            throw new System.NotImplementedException();
        }
    }
}
