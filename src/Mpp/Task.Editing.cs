using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The helpers that SetField hands an edit to.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        internal int SwitchManual(int field) { throw new NotImplementedException(); }
        internal void SetNull(bool isNull) { throw new NotImplementedException(); }
        internal void SetSummary() { throw new NotImplementedException(); }
        internal void SetSummaryPercent() { throw new NotImplementedException(); }
        internal void SetPercent(MPPPercent percent) { throw new NotImplementedException(); }
        internal void SetStatus() { throw new NotImplementedException(); }
        internal void SetWBSCode(string value, bool isCustom) { throw new NotImplementedException(); }
        internal void SetChildrenOutline(int levelChange) { throw new NotImplementedException(); }
        internal void SetBlankGroup() { throw new NotImplementedException(); }
        internal void SetRelMode() { throw new NotImplementedException(); }
        internal void SetActualAndRemainingDuration() { throw new NotImplementedException(); }
        private bool SetFieldActualDuration(string value) { throw new NotImplementedException(); }
        private bool SetFieldActualFinish(string value) { throw new NotImplementedException(); }
        internal void UpdateSplits() { throw new NotImplementedException(); }
        internal TimeSpan AddSplit(DateTime start, DateTime finish) { throw new NotImplementedException(); }
        internal void UpdatePercentCompleteAfterEditingFinishDate(MPPDuration oldDuration, bool isAutomatic) { throw new NotImplementedException(); }
        internal bool AllBlank() { throw new NotImplementedException(); }
        internal void CheckPredecessors() { throw new NotImplementedException(); }
        internal void RemoveRelation(MPPRelation relation) { throw new NotImplementedException(); }
        internal Task AboveSameLevel() { throw new NotImplementedException(); }
        internal Task AboveTask() { throw new NotImplementedException(); }
        internal void BelowSameLevel(Task oldParent) { throw new NotImplementedException(); }
        internal void AddToManuallySetBaselineFields(int field) { throw new NotImplementedException(); }
        public List<Task> GetAllChildren() { throw new NotImplementedException(); }
        public List<Task> GetAllChildrenSummariesIncluded() { throw new NotImplementedException(); }
    }
}
