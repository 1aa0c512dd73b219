/*
 * Controls which task and resource fields may be edited in a protected project, and saves or loads
 * that state as compressed JSON. The manager wraps a ProjectRestrictionModel. The project is
 * protected with credentials and unprotected by a matching email or password. Field groups grant
 * editing either by password, through the unlock methods, or by email, through the access-type
 * checks. A granted group adds its field ids to in-memory caches, so later checks on any field of
 * that group succeed at once; unprotecting clears those caches. Build restores a manager from the
 * bytes written by ToMemoryStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.support.Compressor;
using ValdeTra.support.RestrictProjectEditing.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValdeTra.support.RestrictProjectEditing
{
    public class ProjectRestrictionManager
    {
        private readonly MPPFile _mppFile;
        private ProjectRestrictionModel _model = new ProjectRestrictionModel();
        
        /// <summary>
        /// True when there is anything to save: any field group, the protected flag, or project
        /// credentials.
        /// </summary>
        public bool HasData => _model.AllowEditFieldGroups.Count > 0 || _model.IsProtected || !_model.ProjectAccessData.IsEmpty;

        /// <summary>
        /// Only the protected flag counts here; field groups alone do not make this true.
        /// </summary>
        public bool AreAnyRestriction => _model.IsProtected;

        public ProjectRestrictionManager(MPPFile mppFile)
        {
            _mppFile = mppFile;
        }

        public void ProtectProject(AccessDataModel accessDataModel)
        {
            // Replaces the project credentials with the caller's object itself, held by reference.
            _model.ProjectAccessData = accessDataModel;
            _model.IsProtected = true;
        }

        public List<FieldGroupModel> AllowEditFieldGroups
        {
            get => _model.AllowEditFieldGroups;
            set => _model.AllowEditFieldGroups = value;
        }

        public AccessDataModel ProjectAccessData => _model.ProjectAccessData;

        public void ClearCache()
        {
            _model.AllowedEditTaskFieldsCache.Clear();
            _model.AllowedEditResourceFieldsCache.Clear();
        }

        /// <summary>
        /// If password or email match, returns true and unlocks project. Returns false if neither matches and doesn't unlock.
        /// </summary>
        public bool UnprotectProject(string password, string email = null)
        {
            // An email in the list or a matching non-empty password unlocks the project; with no
            // password set, only the email can succeed.
            if (_model.ProjectAccessData.IsEmailInList(email) || _model.ProjectAccessData.MatchesPassword(password))
            {
                _model.IsProtected = false;
                // The password is cleared while the email list stays, and the cached field unlocks
                // are dropped as well.
                _model.ProjectAccessData.Password = null;
                ClearCache();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if the email is in the project's access list, without unlocking the project.
        /// </summary>
        public bool CanUnprotectProject(string email)
        {
            return _model.ProjectAccessData.IsEmailInList(email);
        }

        private void AddFieldsInTaskAllowedCache(List<int> fieldList)
        {
            foreach (var fieldId in fieldList) _model.AllowedEditTaskFieldsCache.Add(fieldId);
        }

        private void AddFieldsInResourceAllowedCache(List<int> fieldList)
        {
            foreach (var fieldId in fieldList) _model.AllowedEditResourceFieldsCache.Add(fieldId);
        }

        public bool UnlockTaskField(int fieldId, string password)
        {
            // The first task group that contains the field and whose non-empty password matches
            // unlocks every field in that group. For example, with group {5,6,7} and a matching
            // password, UnlockTaskField(6, pw) caches 5, 6 and 7.
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.TASK))
            {
                if (fieldGroup.FieldList.Contains(fieldId) && fieldGroup.AccessDataModel.MatchesPassword(password))
                {
                    AddFieldsInTaskAllowedCache(fieldGroup.FieldList);
                    return true;
                }
            }

            return false;
        }

        public List<int> GetAllowedTaskFields()
        {
            var fieldsAllowed = new List<int>();
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.TASK))
            {
                // Union keeps each field id once across all groups, in first-seen order.
                fieldsAllowed = fieldsAllowed.Union(fieldGroup.FieldList).ToList();
            }

            return fieldsAllowed;
        }

        public bool UnlockResourceField(int fieldId, string password)
        {
            // Follows the same rule as UnlockTaskField, applied to resource groups and the
            // resource cache.
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.RESOURCE))
            {
                if (fieldGroup.FieldList.Contains(fieldId) && fieldGroup.AccessDataModel.MatchesPassword(password))
                {
                    AddFieldsInResourceAllowedCache(fieldGroup.FieldList);
                    return true;
                }
            }

            return false;
        }

        public List<int> GetAllowedResourceFields()
        {
            var fieldsAllowed = new List<int>();
            foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(g => g.Type == ClassType.RESOURCE))
            {
                fieldsAllowed = fieldsAllowed.Union(fieldGroup.FieldList).ToList();
            }

            return fieldsAllowed;
        }

        private bool IsTeamMemberAssignedToTask(string email, int taskUniqueId)
        {
            // A task that cannot be found counts as not assigned.
            var task = _mppFile.getTaskByUniqueID(taskUniqueId);
            if (task == null)
            {
                return false;
            }

            var resourceAssignments = task.ResourceAssignments.Cast<ResourceAssignment>();

            // Compares the email with the assigned resources' email addresses, ignoring case, and
            // skips assignments without a resource or an email. This is only reached with a
            // non-null email, because IsEmailInList rejects null first.
            return resourceAssignments.Any(ra => ra.Resource?.EmailAddress?.ToLowerInvariant() == email.ToLowerInvariant());
        }

        public AccessType GetAccessTypeForTaskField(string email, int fieldId, int taskUniqueId)
        {
            var hasPasswordGroup = false;
            var allowed = false;
            // A cached field is allowed at once, whatever email or task is given.
            if (_model.AllowedEditTaskFieldsCache.Contains(fieldId))
            {
                allowed = true;
            }
            else
            {
                foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(fieldGroup =>
                             fieldGroup.FieldList.Contains(fieldId) && fieldGroup.Type == ClassType.TASK))
                {
                    // Any task group containing the field means it could still be unlocked, so the
                    // fallback result becomes Password rather than Restricted.
                    hasPasswordGroup = true;
                    if (fieldGroup.AccessDataModel.IsEmailInList(email))
                    {
                        // Assignment-limited groups are checked per task and never cached, because
                        // the answer depends on the task. Other groups cache all their fields on
                        // an email match.
                        if (fieldGroup.EditOnlyAssignedTask)
                        {
                            if (IsTeamMemberAssignedToTask(email, taskUniqueId))
                            {
                                allowed = true;
                            }
                        }
                        else
                        {
                            AddFieldsInTaskAllowedCache(fieldGroup.FieldList);
                            allowed = true;
                        }
                    }
                }
            }

            // For example, field 9 in one task group whose emails do not include the user gives
            // Password, while field 9 in no task group gives Restricted.
            if (allowed) return AccessType.Allowed;
            return hasPasswordGroup ? AccessType.Password : AccessType.Restricted;
        }

        public AccessType GetAccessTypeForResourceField(string email, int fieldId)
        {
            var hasPasswordGroup = false;
            var allowed = false;
            if (_model.AllowedEditResourceFieldsCache.Contains(fieldId))
            {
                allowed = true;
            }
            else
            {
                foreach (var fieldGroup in _model.AllowEditFieldGroups.Where(fieldGroup =>
                             fieldGroup.FieldList.Contains(fieldId) && fieldGroup.Type == ClassType.RESOURCE))
                {
                    hasPasswordGroup = true;
                    if (fieldGroup.AccessDataModel.IsEmailInList(email))
                    {
                        // Resource groups ignore EditOnlyAssignedTask, so an email match always
                        // caches the whole group.
                        AddFieldsInResourceAllowedCache(fieldGroup.FieldList);
                        allowed = true;
                    }
                }
            }

            if (allowed) return AccessType.Allowed;
            return hasPasswordGroup ? AccessType.Password : AccessType.Restricted;
        }
        
        public MemoryStream ToMemoryStream()
        {
            // With TypeNameHandling.Auto, type names are written only where the runtime type
            // differs from the declared type; the cache sets are left out by JsonIgnore.
            var json = JsonConvert.SerializeObject(_model, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            });
            // Build expects the same compression when reading these bytes back.
            var byteArr = StringCompressor.CompressString(json);
            return new MemoryStream(byteArr);
        }
        
        public static ProjectRestrictionManager Build(MPPFile mppfile, Stream stream)
        {
            // Type names are not honored on load, and each deserialization error is marked
            // handled, so reading carries on past it instead of throwing.
            var model = JsonConvert.DeserializeObject<ProjectRestrictionModel>(
                StringCompressor.DecompressString(ReadFully(stream)), new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None,
                    Error = (sender, args) => { args.ErrorContext.Handled = true; }
                });
            // The object initializer can set the private _model because it runs inside the class;
            // the caches come from the model's defaults, since they are not serialized.
            return new ProjectRestrictionManager(mppfile)
                { _model = model };
        }

        private static byte[] ReadFully(Stream input)
        {
            // Requires a stream that reports Length. The buffer is sized to the full length and
            // filled by one Read call starting at the current position.
            var buffer = new byte[input.Length];
            {
                input.Read(buffer, 0, (int)input.Length);

                return buffer;
            }
        }
    }
}
