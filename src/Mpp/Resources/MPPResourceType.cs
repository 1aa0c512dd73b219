namespace ValdeTra.Mpp
{
    /// <summary>
    /// The type field of a resource.
    /// </summary>
    public class MPPResourceType
    {
        public MPPResourceTypeEnum ResourceType { get; set; }

        public MPPResourceType(MPPResourceTypeEnum resourceType)
        {
            ResourceType = resourceType;
        }
    }
}
