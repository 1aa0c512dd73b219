/*
 * Serializable protection state: the protected flag, project-wide credentials and the editable
 * field groups.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValdeTra.support.RestrictProjectEditing.Model
{
    public class ProjectRestrictionModel
    {
        public bool IsProtected { get; set; }

        public AccessDataModel ProjectAccessData { get; set; } = new AccessDataModel();
        
        public List<FieldGroupModel> AllowEditFieldGroups { get; set; } = new List<FieldGroupModel>();

        /// <summary>
        /// The caches of unlocked field ids are kept out of the JSON, so they start empty after
        /// loading.
        /// </summary>
        [JsonIgnore]
        public HashSet<int> AllowedEditTaskFieldsCache { get; set; } = new HashSet<int>();
        
        [JsonIgnore]
        public HashSet<int> AllowedEditResourceFieldsCache { get; set; } = new HashSet<int>();
    }
}
