namespace ValdeTra.Mpp
{
    /// <summary>
    /// One entry of a resource-names text such as "Bob[50%]": the name, its units (100 = full
    /// time; a material or cost amount times 100, so 100 = one unit), the material label and the
    /// resource it names.
    /// </summary>
    public class MPPTextItem
    {
        public string name;
        public decimal units;
        public string unitName;
        public bool isWork = true;
        public Resource res;
    }
}
