/*
 * Converts field values between the project file's typed value objects and plain values suited for
 * sharing, and back again. GetSharedObject unwraps each MPP value type to its primitive, or to a
 * small object for work and duration. GetMPPObject rebuilds a typed value from such a plain value,
 * picking the target by the field's type on a task or a resource, and accepts work and duration as
 * JSON objects. SWork carries work data through that round trip.
 */
using System;
using ValdeTra.Mpp;
using Newtonsoft.Json.Linq;

namespace ValdeTra.support.SharedMPPFieldTypes
{
    public static class SharedMPPFieldUtils
    {
        public static object GetSharedObject(object valueField)
        {
            // Unlisted value types and null fall through to null. MPPUnits shares its Percent just
            // as MPPPercent does.
            switch (valueField)
            {
                case MPPCost mppCost:
                    return mppCost.Cost;
                case MPPWork mppWork:
                    return new SWork(mppWork);
                case MPPDuration mppDuration:
                    return new SDuration(mppDuration);
                case MPPNumber mppNumber:
                    return mppNumber.Number;
                case MPPPercent mppPercent:
                    return mppPercent.Percent;
                case MPPUnits mppUnits:
                    return mppUnits.Percent;
                case MPPDate mppDate:
                    return mppDate.Date;
                case MPPStatus mppStatus:
                    return mppStatus.StatusType;
                case MPPBool mppBool:
                    return mppBool.Bool;
                case MPPTaskMode mppTaskMode:
                    return mppTaskMode.TaskMode;
                case MPPTaskType mppTaskType:
                    return mppTaskType.TaskType;
            }
            return null;
        }

        public static object GetMPPObject(MPPFile file, object sharedValue, int fieldType, bool isTask = true)
        {
            if (sharedValue == null) return null;

            // The field id is mapped to its value type through the task table or the resource
            // table, depending on isTask.
            switch (isTask ? GetFieldType.Task(fieldType) : GetFieldType.Resource(fieldType))
            {
                case MPPFieldType.MPPCost:
                    // A cost may arrive as decimal or as double, as it can after JSON parsing; a
                    // double is cast to decimal.
                    switch (sharedValue)
                    {
                        case decimal decimalVal:
                            return new MPPCost(file, decimalVal);
                        case double doubleVal:
                            return new MPPCost(file, (decimal) doubleVal);
                    }
                    break;
                case MPPFieldType.MPPWork:
                    // Work and duration are expected as JObject, the shape a shared object takes
                    // after JSON parsing; any other form gives null.
                    if (sharedValue is JObject jWork) return jWork.ToObject<SWork>().GetMPPWork(file);
                    break;
                case MPPFieldType.MPPDuration:
                    if (sharedValue is JObject jDuration)
                        return jDuration.ToObject<SDuration>().GetMPPDuration(file);
                    break;
                case MPPFieldType.MPPDate:
                    if (sharedValue is DateTime dateTimeValue)
                        return dateTimeValue.ToString("o");
                    break;
            }
            // Unlisted field types, and values of the wrong shape for their field, give null.
            return null;
        }
    }

    public class SWork
    {
        public double MppWork { get; set; }
        public decimal Work { get; set; }
        public TimeUnitsEnum Type { get; set; }
        public string ResourceMaterialLabel { get; set; }

        public SWork()
        {
        }

        public SWork(MPPWork mppWork)
        {
            MppWork = mppWork.MppValue;
            Work = mppWork.Work;
            Type = mppWork.Type;
            // An empty label becomes null here, and GetMPPWork turns null back into an empty
            // string, so the round trip keeps an empty label.
            ResourceMaterialLabel = String.IsNullOrEmpty(mppWork.ResourceMaterialLabel)
                ? null
                : mppWork.ResourceMaterialLabel;
        }

        public MPPWork GetMPPWork(MPPFile file)
        {
            return new MPPWork(file, MppWork, Work, Type)
            {
                ResourceMaterialLabel = ResourceMaterialLabel ?? ""
            };
        }
    }
}
