namespace ValdeTra.Mpp
{
    /// <summary>
    /// The base of the typed values a field holds. A value built from text that does not parse
    /// has correct == false; one outside its range has inrange == false.
    /// </summary>
    public abstract class MPPField
    {
        protected MPPFile m_file;
        public bool correct = true;
        public bool inrange = true;

        protected MPPField(MPPFile file)
        {
            m_file = file;
        }
    }
}
