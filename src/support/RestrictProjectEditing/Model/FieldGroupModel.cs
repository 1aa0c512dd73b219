/*
 * Describes a named group of field ids for one entity type, with its own credentials and an option
 * limiting email-based edits to assigned tasks.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValdeTra.support.RestrictProjectEditing.Model
{
    public class FieldGroupModel
    {
        public string GroupName { get; set; }

        /// <summary>
        /// Serialized as the enum's name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ClassType Type { get; set; }

        public List<int> FieldList { get; set; } = new List<int>();

        public AccessDataModel AccessDataModel { get; set; } = new AccessDataModel();

        public bool EditOnlyAssignedTask { get; set; }
    }
}
