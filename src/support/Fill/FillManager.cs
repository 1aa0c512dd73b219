/*
 * Copies field values from source entities to target entities by position, cycling through the
 * sources when there are fewer of them than targets. FillExtensions supplies the endlessly
 * repeating sequence, and FillManager pairs each target with the next source. It copies each
 * selected field as display text, from task to task or from resource to resource, and renames a
 * copied resource name that already exists. All writes in one call share a bulk operation id, and
 * the project is recalculated at the end unless the caller passes false.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace ValdeTra.support.Fill
{
    public static class FillExtensions
    {
        /// <summary>
        /// Yields the items of the sequence over and over without end, so the caller decides when
        /// to stop pulling; FillForSelection rejects an empty source before using it.
        /// </summary>
        public static IEnumerable<T> Circular<T>(this IEnumerable<T> @this)
        {
            while (true)
            {
                foreach (T item in @this)
                    yield return item;
            }
        }
    }
    public static class FillManager
    {
        /// <summary>
        /// Fill every entity within entitiesToFill with content from the entitiesToFillFrom list based <br/>
        /// on the position on the list, repeating the source list when it is shorter.
        /// </summary>
        public static void FillForSelection(ViewData viewData, List<object> entitiesToFillFrom, List<object> entitiesToFill, List<int> selectedFields, FillType type, Guid? bulkFillGuid = null, bool canCalculateProject = true)
        {
            if (viewData == null || entitiesToFillFrom == null || entitiesToFillFrom.Count == 0 || entitiesToFill == null || selectedFields == null)
            {
                return;
            }

            var file = viewData.mFile;
            
            if (type == FillType.Up)
            {
                // For an upward fill both lists are reversed in place, so pairing starts from the
                // bottom and the caller's lists stay reversed afterwards. For example, sources
                // [A,B] and targets [1,2,3] pair as 3←B, 2←A, 1←B.
                entitiesToFill.Reverse();
                entitiesToFillFrom.Reverse();
            }

            // Each MoveNext succeeds, because the circular sequence over a non-empty source never
            // ends.
            var queueFromValues = entitiesToFillFrom.Circular().GetEnumerator();
            // A caller-supplied id lets several fills share one bulk operation; otherwise a fresh
            // id groups only this call's writes.
            if (bulkFillGuid is null)
                bulkFillGuid = Guid.NewGuid();
            viewData.mFile.UseAlertPreviousResult = true;
            foreach (var fillTo in entitiesToFill)
            {
                queueFromValues.MoveNext();
                var fillFrom = queueFromValues.Current;
                foreach (var fieldId in selectedFields)
                {
                    // A pair of mismatched kinds, such as a task with a resource, or any other
                    // object type is skipped for every field.
                    if (fillFrom is Task taskFrom && fillTo is Task taskTo)
                    {
                        // The value is read as text in the file's language and written back under
                        // the same field id.
                        var value = taskFrom.GetTaskFieldText(fieldId, 0, file.Lang);
                        taskTo.SetField(fieldId, value, bulkOperationGuid: bulkFillGuid);
                    }
                    else if (fillFrom is Resource resourceFrom && fillTo is Resource resourceTo)
                    {
                        var mppFile = resourceFrom.ParentFile;
                        var resourceName = resourceFrom.GetResourceFieldText(fieldId, 0, file.Lang);
                        
                        // When the name field is copied, a name already present in the source
                        // file's merged resource list gets a numeric suffix. For example, if
                        // "Crew" and "Crew (1)" exist, the target becomes "Crew (2)".
                        if (fieldId == Resource.FIELD_NAME) // Rename
                        {
                            var tempResourceName = resourceName;
                            if (mppFile.AllResourcesMerged.ContainsKey(resourceName))
                            {
                                int number = 1;
                                resourceName = $"{tempResourceName} ({number})";
                                while (mppFile.AllResourcesMerged.ContainsKey(resourceName))
                                {
                                    number++;
                                    resourceName = $"{tempResourceName} ({number})";
                                }
                            }
                        }
                        
                        resourceTo.SetField(fieldId, resourceName, bulkFillGuid: bulkFillGuid);
                    }
                }
            }
            // Passing false leaves recalculation to the caller.
            if (canCalculateProject)
            {
                viewData.mFile.CalculateProject();
            }
        }
    }
}
