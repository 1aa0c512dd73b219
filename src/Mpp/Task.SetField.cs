/*
 * Applies one edited task field, given by its numeric id and typed text, to a task and decides
 * whether the whole project must be rescheduled afterwards. SetField first runs its gates in
 * order: subproject editability, edit restrictions for the current user, the field's format check,
 * and an optional hook on the file that takes the edit over. It then registers undo and snapshots
 * the field's display text before the switch updates the task's state. After the switch it
 * recalculates, renumbers the WBS, logs history and tracking, and notifies the host. Any exception
 * rolls back the registered undo and turns into false, except predecessor errors, which are
 * rethrown.
 */
namespace ValdeTra.Mpp {
    using ValdeTra.src.mpp.Agile;
    using ValdeTra.src.ole;
    using ValdeTra.src.schedule.PDM;
    using ValdeTra.src.support;
    using ValdeTra.src.support.Tracking;
    using ValdeTra.Support.Collections;
    using ValdeTra.Support.Extensions;
    using ValdeTra.support.RestrictProjectEditing.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public partial class Task : IDisposable, ValdeTra.Support.Collections.ICloneable {
        /// <summary>
        /// Returns true once the switch has run, even when a case ignored text it could not parse;
        /// false means an early refusal or a caught exception. calculateProject false lets a caller
        /// apply several edits and recalculate once; a case may still force it on.
        /// bulkOperationGuid tags the undo action, and when set, a failure does not undo this edit
        /// on its own.
        /// </summary>
        public bool SetField(int field, string value, bool calculateProject = true, bool isUndoEditAction = false, Guid? bulkOperationGuid = null, bool overrideChecks = false, bool forceRegisterUndoForNullTasks = false) {
            // A task inside a subproject refuses any field that the file marks as not editable,
            // except field 0x55, the outline level. overrideChecks skips this gate but not the
            // restriction check below.
            if (!overrideChecks && this.IsSubproject && (field != 0x55) && !MPPFile.IsFieldEditable(ClassType.TASK, field, this, ScreenTypes.NONE, false)) {
                return false;
            }
            // Restrictions are looked up per user email, field and task UniqueID; any answer but
            // Allowed refuses the edit before undo is touched.
            string email = CrossPlatformMethods.GetEmail();
            if (this.m_parentfile.RestrictionManager.AreAnyRestriction && (this.m_parentfile.RestrictionManager.GetAccessTypeForTaskField(email, field, this.UniqueID) != AccessType.Allowed)) {
                return false;
            }
            // Set only when an undo action was really recorded by this call; the catch block
            // relies on it to decide whether to roll back.
            bool undoRegistered = false;
            // The value is validated against the id that SwitchManual returns for this field,
            // which may differ from field itself.
            if (!this.m_parentfile.IsFieldCorrect(ClassType.TASK, this.SwitchManual(field), value)) {
                return false;
            }
            // When the file has a TaskSetFieldAction hook, the edit is handed to it and nothing
            // below runs here, so the task is left as it is and the call reports false.
            if (this.m_parentfile.TaskSetFieldAction != null) {
                this.m_parentfile.TaskSetFieldAction(this, field, value);
                return false;
            }
            // Undo is recorded only for tasks that already have a name, unless forced; a task
            // whose name is null gets an empty name instead and no undo entry. Outline level
            // changes get their own action type, and field 0x7001 (the collapsed state) is
            // recorded only when the active view is not grouped.
            if ((this.m_Name != null) || forceRegisterUndoForNullTasks) {
                if (field == 0x55) {
                    this.m_parentfile.undoManager.RegisterAction(UndoRedo.ActionType.TaskOutlineLevel, this, ClassType.TASK, field, bulkOperationGuid);
                }
                else if ((field != 0x7001) || this.VisibleParentFile.ActiveViewData.HasNoGroup) {
                    this.m_parentfile.undoManager.RegisterAction(UndoRedo.ActionType.Cell, this, ClassType.TASK, field, bulkOperationGuid);
                }
                // With undo registration paused, RegisterAction records nothing, so a later
                // failure must not call Undo.
                undoRegistered = !this.m_parentfile.undoManager.IsRegisteringPaused;
            }
            else {
                this.m_Name = "";
            }
            // recalculate is set by the cases that touch scheduling; updateWbs only by the outline
            // level case; resetBaselineTooltip only by baseline durations.
            bool recalculate = false;
            bool updateWbs = false;
            bool resetBaselineTooltip = false;
            string fieldText = string.Empty;
            // The field's text before the edit, kept for the history comparison after the switch;
            // it stays empty when history is off, and the host is still notified with that empty
            // text.
            if (this.m_parentfile.UserActivityHistory.Enable) {
                fieldText = this.GetTaskFieldText(field, this.ParentFile.OptionsViewDate.Default, this.ParentFile.Lang);
            }
            try {
                // Start time of the edit, used to report how long it took to the tracking call
                // after the switch.
                DateTime now = DateTime.Now;
                this.GetCalendar(false, false);
                this.SetNull(false);
                switch (field) {
                    case 14:
                        // Trailing CR and LF characters are stripped and the rest is passed to
                        // Truncate with 255; for example "Design\r\n" becomes "Design".
                        this.m_Name = (value == null) ? null : value.TrimEnd(new char[] { '\r', '\n' }).Truncate(0xff);
                        // UniqueID 0 is the project's own task, so its name is mirrored into the
                        // project header's tab and the file is flagged.
                        if (this.m_UniqueID == 0) {
                            this.m_parentfile.ProjectHeader.ProjectTab = this.m_Name;
                            this.m_parentfile.projectTaskNameChanged = true;
                        }
                        recalculate = true;
                        break;

                    case 1279:
                        // Only a task with no progress (PercentComplete null or 0) and not the
                        // project task can switch its active flag; otherwise the call returns
                        // false without any change.
                        if (((this.PercentComplete == null) || (this.PercentComplete.Percent == 0M)) && (this.UniqueID != 0)) {
                            MPPBool active = new MPPBool(this.m_parentfile, value);
                            if (this.Active.Bool != active.Bool) {
                                this.Active.Bool = active.Bool;
                                // Activating a task activates every ancestor up the ParentTask
                                // chain, so an active task never sits under an inactive summary.
                                if (this.Active.Bool) {
                                    for (Task ancestor = this; ancestor != null; ancestor = ancestor.ParentTask) {
                                        ancestor.Active.Bool = true;
                                    }
                                }
                                // Every descendant, summaries included, takes the task's new flag,
                                // so deactivating a summary deactivates its whole subtree.
                                foreach (Task child in this.GetAllChildrenSummariesIncluded()) {
                                    child.Active.Bool = this.Active.Bool;
                                }
                                recalculate = true;
                                // An active flag change always recalculates the project, even when
                                // the caller passed calculateProject false.
                                calculateProject = true;
                            }
                            break;
                        }
                        return false;

                    case 29:
                        recalculate = this.SetFieldDuration(value);
                        break;

                    case 0:
                        recalculate = this.SetFieldWork(value);
                        break;

                    case 49:
                    {
                        ResourceNamesChange change = new ResourceNamesChange();
                        // The project task (UniqueID 0) ignores resource names; the case then ends
                        // with no change and no recalculation.
                        if (this.UniqueID != 0) {
                            change.oldItems = this.m_ResourceNames.getItems(this.m_parentfile);
                            // The old and new name lists are both taken via getItems, so the
                            // differences below are computed by change.IsAdded, IsRemoved and
                            // IsChanged over these keyed items.
                            this.m_ResourceNames = new MPPTextList(this.m_parentfile, value);
                            change.newItems = this.m_ResourceNames.getItems(this.m_parentfile);
                            // Initials and groups are rebuilt from scratch from the new resources,
                            // skipping items without a resource and empty values.
                            this.m_ResourceInitials.Clear();
                            this.m_ResourceGroup.Clear();
                            foreach (KeyValuePair<string, MPPTextItem> pair in change.newItems) {
                                if (pair.Value?.res != null) {
                                    if (!string.IsNullOrEmpty(pair.Value.res.Initials)) {
                                        this.m_ResourceInitials.AddNew(pair.Value.res.Initials);
                                    }
                                    if (!string.IsNullOrEmpty(pair.Value.res.Group)) {
                                        this.m_ResourceGroup.AddNew(pair.Value.res.Group);
                                    }
                                }
                            }
                            List<MPPTextItem> addedItems = change.newItems.Values.Where(new Func<MPPTextItem, bool>(change.IsAdded)).ToList();
                            List<MPPTextItem> removedItems = change.oldItems.Values.Where(new Func<MPPTextItem, bool>(change.IsRemoved)).ToList();
                            List<MPPTextItem> changedItems = change.newItems.Values.Where(new Func<MPPTextItem, bool>(change.IsChanged)).ToList();
                            // A separate list of the current assignments, which the removal loops
                            // below search and remove from.
                            List<ResourceAssignment> assignments = this.m_assignments.Cast<ResourceAssignment>().ToList();
                            // Clearing all names from a non-summary task creates an assignment
                            // with a null resource and units of -1.
                            if ((change.oldItems.Count > 0) && (change.newItems.Count == 0) && !this.IsSummary) {
                                this.CreateAssignment(null, -1M);
                            }
                            if ((change.oldItems.Count == 0) && (change.newItems.Count > 0)) {
                                // Any is used for its side effect: it walks the assignments and
                                // stops at the first unassigned one for which Remove returns true,
                                // so at most one such entry is removed.
                                assignments.Any(ra => !ra.isAssigned && ra.Remove());
                            }
                            foreach (MPPTextItem item in removedItems) {
                                // Each removed name drops only the first assignment carrying that
                                // resource name; a name with no assignment is skipped.
                                assignments.FirstOrDefault(ra => ra.ResourceName == item.name)?.Remove();
                            }
                            foreach (MPPTextItem item in addedItems) {
                                // A name that matches no resource creates one with the item's work
                                // flag and unit name before it is assigned.
                                if (item.res == null) {
                                    item.res = this.CreateResource(item.name, item.isWork, item.unitName);
                                }
                                this.CreateAssignment(item.res, item.units);
                            }
                            foreach (MPPTextItem item in changedItems) {
                                // Items whose units changed update the units of the first
                                // assignment with that resource name.
                                assignments.FirstOrDefault(ra => ra.ResourceName == item.name)?.SetUnits(item.units);
                            }
                            // Work is held constant for fixed-work tasks, and for fixed-units
                            // tasks only when some units changed; then the finish is moved to
                            // where the existing work ends from the start, and SetDuration
                            // re-derives the duration from that finish.
                            bool keepsWork = this.IsFixedWork || (this.IsFixedUnits && (changedItems.Count > 0));
                            if (!this.IsSummary && keepsWork && (this.m_Work.Work > 0M)) {
                                this.m_Finish.Date = this.getFinishWork(this.m_Start.Date, this.m_Work.Span());
                                this.SetDuration();
                            }
                            this.SetAssignments();
                            this.SetWorkCost();
                            recalculate = true;
                        }
                        break;
                    }
                    case 35:
                        recalculate = this.SetFieldStart(value);
                        break;

                    case 36:
                        recalculate = this.SetFieldFinish(value);
                        break;

                    case 1283:
                    {
                        // This case moves the start by setting a constraint rather than the start
                        // itself; the old start's time of day is kept, so a start at 08:00 stays
                        // at 08:00 on the typed day.
                        DateTime oldStart = this.m_Start.Date;
                        DateTime newStart;
                        if (DateTime.TryParse(value, out newStart)) {
                            newStart = newStart.Date.Add(oldStart.TimeOfDay);
                            // CheckDate keeps the date a week inside DateTime's range, so the
                            // calendar can shift it forward to a working day without overflowing.
                            if (this.CheckDate(newStart, true)) {
                                newStart = this.GetCalendar(false, false).getNextWorkingDay(newStart);
                                if (newStart != oldStart) {
                                    // An undo replay only restores the constraint date and keeps
                                    // whatever constraint type the task has; a normal edit sets
                                    // Start No Earlier Than.
                                    if (!isUndoEditAction) {
                                        this.m_ConstraintType.Type = ConstraintTypeEnum.START_NO_EARLIER_THAN;
                                    }
                                    this.m_ConstraintDate.Date = newStart;
                                    recalculate = true;
                                }
                            }
                        }
                        break;
                    }
                    case 1284:
                        recalculate = this.SetFieldScheduledFinish(value, false);
                        break;

                    case 399:
                    {
                        bool ignoreCalendar;
                        // bool.TryParse accepts only "true" or "false" in any letter case; other
                        // text leaves the flag unchanged and the call still returns true.
                        if (bool.TryParse(value, out ignoreCalendar)) {
                            this.IgnoreResourceCalendar.Bool = ignoreCalendar;
                            recalculate = true;
                        }
                        break;
                    }
                    case 24:
                    {
                        bool milestone;
                        if (bool.TryParse(value, out milestone)) {
                            this.m_Milestone.Bool = milestone;
                        }
                        break;
                    }
                    case 109:
                    {
                        bool hideBar;
                        if (bool.TryParse(value, out hideBar)) {
                            this.m_HideBar.Bool = hideBar;
                        }
                        break;
                    }
                    case 82:
                    {
                        bool rollup;
                        if (bool.TryParse(value, out rollup)) {
                            this.m_Rollup.Bool = rollup;
                            // Summary tasks are not listed; for other tasks every ancestor adds or
                            // removes this task in its RollupTasks. The loop stops at null or at a
                            // task that is its own ParentTask, so a self-parented root cannot loop
                            // forever.
                            if (!this.m_Summary.Bool) {
                                for (Task ancestor = this.m_parent; (ancestor != null) && !ReferenceEquals(ancestor, ancestor.ParentTask); ancestor = ancestor.ParentTask) {
                                    if (rollup) {
                                        ancestor.RollupTasks.Add(this);
                                    }
                                    else {
                                        ancestor.RollupTasks.Remove(this);
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case 0x55:
                    {
                        // The project task's level is fixed; a non-numeric, unchanged or
                        // non-positive level also leaves the outline alone.
                        if (this.UniqueID != 0) {
                            int oldLevel = this.m_OutlineLevel;
                            int newLevel;
                            if (int.TryParse(value, out newLevel) && (newLevel != oldLevel) && (newLevel > 0)) {
                                List<MPPRelation> predecessors = new List<MPPRelation>();
                                List<MPPRelation> successors = new List<MPPRelation>();
                                // Indenting: the task moves under the nearest earlier task at its
                                // own level, whatever the size of the requested step, and then
                                // takes the requested level.
                                if (newLevel > this.m_OutlineLevel) {
                                    Task newParent = this.AboveSameLevel();
                                    Task aboveTask = this.AboveTask();
                                    Task oldParent = this.m_parent;
                                    // The new parent's links are captured before the move;
                                    // newParent may be null here, but the check below then ends
                                    // the case before these lists are used.
                                    predecessors = newParent?.Predecessors.GetListAsRelation().ToList();
                                    successors = newParent?.Successors.GetListAsRelation().ToList();
                                    // Indenting is abandoned when the parent would not change,
                                    // when there is no earlier sibling or task above, when the
                                    // task above is the current parent, or when the new parent is
                                    // a subproject; then nothing is recalculated.
                                    if (ReferenceEquals(newParent, oldParent) || (newParent == null) || ReferenceEquals(aboveTask, oldParent) || (aboveTask == null) || newParent.IsSubproject) {
                                        break;
                                    }
                                    // Both parents' child lists and summary flags are updated, so
                                    // the old parent may stop being a summary and the new one
                                    // becomes one.
                                    this.m_parent = newParent;
                                    newParent.ChildTasks.Add(this);
                                    oldParent.ChildTasks.Remove(this);
                                    newParent.SetSummary();
                                    oldParent.SetSummary();
                                    this.m_OutlineLevel = this.m_OutlineLevelOriginal = newLevel;
                                    this.CheckPredecessors();
                                    // Children shift by the level difference; for example going
                                    // from level 2 to 3 moves a level 3 child to 4.
                                    this.SetChildrenOutline(newLevel - oldLevel);
                                }
                                else {
                                    // Outdenting: the task moves up to its grandparent, which
                                    // becomes the parent.
                                    Task newParent = this.m_parent.m_parent;
                                    Task oldParent = this.m_parent;
                                    predecessors = newParent.Predecessors.GetListAsRelation().ToList();
                                    successors = newParent.Successors.GetListAsRelation().ToList();
                                    if (ReferenceEquals(newParent, oldParent)) {
                                        break;
                                    }
                                    this.m_parent = newParent;
                                    newParent.ChildTasks.Add(this);
                                    oldParent.ChildTasks.Remove(this);
                                    newParent.SetSummary();
                                    this.m_OutlineLevel = this.m_OutlineLevelOriginal = newLevel;
                                    this.m_OutlineLevelOriginal = this.m_OutlineLevel;
                                    this.CheckPredecessors();
                                    this.SetChildrenOutline(newLevel - oldLevel);
                                    // BelowSameLevel is given the old parent after the move, and
                                    // summary flags are refreshed for the old parent and the task
                                    // itself.
                                    this.BelowSameLevel(oldParent);
                                    oldParent.SetSummary();
                                    this.SetSummary();
                                }
                                // Rollup lists in the active view are rebuilt, since the ancestor
                                // chain of the task and its subtree changed.
                                this.ParentFile.ActiveViewData.SetRollupTasks(true);
                                // When the parent now has no predecessors, the captured
                                // Finish-Start and Start-Start predecessor links are added to it,
                                // with the matching successor entry on the linked task; links that
                                // CheckForCicles reports for the parent are skipped.
                                if (predecessors.Count > 0) {
                                    if (this.m_parent?.Predecessors.Count == 0) {
                                        foreach (MPPRelation relation in predecessors.Where(p => (p.Type == RelationEnum.FINISH_START) || (p.Type == RelationEnum.START_START)).Where(p => !this.m_parentfile.CheckForCicles(this.m_parent, p.RelTask))) {
                                            this.m_parent.Predecessors.add(relation);
                                            relation.RelTask.Successors.add(relation.GetAsSuccessor());
                                        }
                                    }
                                }
                                if (successors.Count > 0) {
                                    // Successors are handled the same way, the linked task getting
                                    // the matching predecessor entry.
                                    if (this.m_parent?.Successors.Count == 0) {
                                        foreach (MPPRelation relation in successors.Where(p => (p.Type == RelationEnum.FINISH_START) || (p.Type == RelationEnum.START_START)).Where(p => !this.m_parentfile.CheckForCicles(p.ParentTask, p.RelTask))) {
                                            this.m_parent.Successors.add(relation);
                                            relation.RelTask.Predecessors.add(relation.GetAsSuccessor());
                                        }
                                    }
                                }
                                recalculate = true;
                                // The outline changed, so WBS codes are renumbered after the
                                // switch, and after any recalculation.
                                updateWbs = true;
                            }
                        }
                        break;
                    }
                    case 47:
                        recalculate = this.SetFieldTaskPredecessors(value);
                        break;

                    case 48:
                        recalculate = this.SetFieldTaskSuccessors(value);
                        break;

                    case 402:
                    {
                        // The calendar is matched by name ignoring letter case; an unknown name
                        // leaves the task with no calendar of its own, so it is scheduled on the
                        // project calendar.
                        MPXCalendar oldCalendar = this.m_TaskCalendar;
                        this.m_TaskCalendar = null;
                        foreach (MPXCalendar baseCalendar in this.m_parentfile.BaseCalendars) {
                            if (baseCalendar.Name.ToLower() == value.ToLower()) {
                                this.m_TaskCalendar = baseCalendar;
                                break;
                            }
                        }
                        // A recalculation is needed only when the task ends up with a different
                        // calendar object.
                        if (!ReferenceEquals(this.m_TaskCalendar, oldCalendar)) {
                            recalculate = true;
                        }
                        break;
                    }
                    case 18:
                    {
                        DateTime constraintDate;
                        // Summary tasks keep their constraint date; an unparseable date is
                        // ignored.
                        if (!this.m_Summary.Bool && this.ParseDate(value, out constraintDate, false)) {
                            this.m_ConstraintDate.Date = constraintDate;
                            recalculate = true;
                        }
                        break;
                    }
                    case 17:
                    {
                        MPPConstraintType constraintType = new MPPConstraintType(this.ParentFile, value);
                        this.m_ConstraintType.Type = constraintType.Type;
                        // As Soon As Possible and As Late As Possible take no date, so the
                        // constraint date is cleared to DateTime.MinValue.
                        if ((this.m_ConstraintType.Type == ConstraintTypeEnum.AS_SOON_AS_POSSIBLE) || (this.m_ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE)) {
                            this.m_ConstraintDate.Date = DateTime.MinValue;
                        }
                        recalculate = true;
                        break;
                    }
                    case 128:
                        // Summary tasks keep their task type.
                        if (!this.m_Summary.Bool) {
                            MPPTaskType taskType = new MPPTaskType(this.ParentFile, value);
                            this.m_Type.TaskType = taskType.TaskType;
                            recalculate = true;
                        }
                        break;

                    case 1280:
                    {
                        // The project task cannot change its scheduling mode.
                        if (this.UniqueID == 0) {
                            return false;
                        }
                        MPPTaskMode taskMode = new MPPTaskMode(this.m_parentfile, value);
                        if (this.m_TaskMode.TaskMode != taskMode.TaskMode) {
                            bool isManual = taskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED;
                            this.m_TaskMode.TaskMode = taskMode.TaskMode;
                            // Switching mode clears the manual duration, start and finish texts; a
                            // change to manual mode also resets the constraint to As Soon As
                            // Possible with no date.
                            this.m_ManualDurationText = null;
                            this.m_ManualStartText = null;
                            this.m_ManualFinishText = null;
                            if (isManual) {
                                this.m_ConstraintType.Type = ConstraintTypeEnum.AS_SOON_AS_POSSIBLE;
                                this.m_ConstraintDate.Date = DateTime.MinValue;
                            }
                            recalculate = true;
                        }
                        break;
                    }
                    case 51:
                    case 54:
                    case 57:
                    case 60:
                    case 63:
                    case 66:
                    case 67:
                    case 68:
                    case 69:
                    case 70:
                    case 317:
                    case 318:
                    case 319:
                    case 320:
                    case 321:
                    case 322:
                    case 323:
                    case 324:
                    case 325:
                    case 326:
                    case 327:
                    case 328:
                    case 329:
                    case 330:
                    case 331:
                    case 332:
                    case 333:
                    case 334:
                    case 335:
                    case 336:
                    {
                        // These ids are stored as the given text through MPPFields without any
                        // parsing.
                        MPPFields.SetTaskPropertyValue(field, this, value);
                        break;
                    }
                    case 416:
                    case 418:
                    case 420:
                    case 422:
                    case 424:
                    case 426:
                    case 428:
                    case 430:
                    case 432:
                    case 434:
                    {
                        // When risk management is enabled and this id is its risk field, a
                        // non-empty value must match an outline code definition whose id combines
                        // the constant 0xB400000 with the field's low 16 bits; an unknown value
                        // refuses the edit.
                        if (!string.IsNullOrEmpty(value) && (field == this.VisibleParentFile.RiskManagement.RiskFieldId) && (this.VisibleParentFile.RiskManagement.Enabled && (this.VisibleParentFile.Outline_Code.GetDefByValue(0xB400000 | (field & 0xffff), value) == null))) {
                            return false;
                        }
                        MPPFields.SetTaskPropertyValue(field, this, value);
                        break;
                    }
                    case 52:
                    case 53:
                    case 55:
                    case 56:
                    case 58:
                    case 59:
                    case 61:
                    case 62:
                    case 64:
                    case 65:
                    case 265:
                    case 266:
                    case 267:
                    case 268:
                    case 269:
                    case 270:
                    case 271:
                    case 272:
                    case 273:
                    case 274:
                    case 282:
                    case 283:
                    case 284:
                    case 285:
                    case 286:
                    case 287:
                    case 288:
                    case 289:
                    case 290:
                    case 291:
                    {
                        DateTime date;
                        // An empty value or "NA" in any letter case clears the date to
                        // DateTime.MinValue; text that ParseDate rejects leaves the field as it
                        // was.
                        if ((value == string.Empty) || (value.ToUpperInvariant() == "NA")) {
                            date = DateTime.MinValue;
                        }
                        else if (!this.ParseDate(value, out date, Column.IsTaskFinishDate(field))) {
                            break;
                        }
                        MPPFields.SetTaskPropertyValue(field, this, new MPPDate(this.m_parentfile, date));
                        break;
                    }
                    case 103:
                    case 104:
                    case 105:
                    case 275:
                    case 276:
                    case 277:
                    case 278:
                    case 279:
                    case 280:
                    case 281:
                    {
                        MPPDuration duration = new MPPDuration(this.m_parentfile, value, null);
                        // A duration that does not parse or is negative refuses the edit with
                        // false, unlike the date fields, which ignore bad text.
                        if (!duration.correct || (duration.Duration < 0M)) {
                            return false;
                        }
                        MPPFields.SetTaskPropertyValue(field, this, duration);
                        break;
                    }
                    case 106:
                    case 107:
                    case 108:
                    case 258:
                    case 259:
                    case 260:
                    case 261:
                    case 262:
                    case 263:
                    case 264:
                    {
                        MPPFields.SetTaskPropertyValue(field, this, new MPPCost(this.m_parentfile, value));
                        // When the project's status method uses deadlines and maximum cost, a cost
                        // change refreshes the task's status at once.
                        if (this.m_parentfile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod) {
                            this.SetStatus();
                        }
                        break;
                    }
                    case 87:
                    case 88:
                    case 89:
                    case 90:
                    case 91:
                    case 302:
                    case 303:
                    case 304:
                    case 305:
                    case 306:
                    case 307:
                    case 308:
                    case 309:
                    case 310:
                    case 311:
                    case 312:
                    case 313:
                    case 314:
                    case 315:
                    case 316:
                    {
                        MPPFields.SetTaskPropertyValue(field, this, new MPPNumber(this.m_parentfile, value));
                        break;
                    }
                    case 72:
                    case 73:
                    case 74:
                    case 75:
                    case 76:
                    case 77:
                    case 78:
                    case 79:
                    case 80:
                    case 81:
                    case 292:
                    case 293:
                    case 294:
                    case 295:
                    case 296:
                    case 297:
                    case 298:
                    case 299:
                    case 300:
                    case 301:
                    {
                        MPPFields.SetTaskPropertyValue(field, this, new MPPBool(this.m_parentfile, value));
                        break;
                    }
                    case TASK_HYPERLINK:
                        // The display text, address, sub-address and href are kept in step:
                        // clearing the text clears all of them and resets the danger flag, while
                        // new text fills the address and href only where they are empty; href gets
                        // "#" and the sub-address appended, so text "x" with sub-address "s" gives
                        // href "x#s".
                        if (value != this.Hyperlink) {
                            this.Hyperlink = value;
                            if (string.IsNullOrEmpty(this.Hyperlink)) {
                                this.HyperlinkAddress = this.HyperlinkHref = this.HyperlinkSubAddress = string.Empty;
                                this.isHyperlinkHrefDangerous = false;
                            }
                            else {
                                if (string.IsNullOrEmpty(this.HyperlinkAddress)) {
                                    this.HyperlinkAddress = value;
                                }
                                if (string.IsNullOrEmpty(this.HyperlinkHref)) {
                                    this.HyperlinkHref = value;
                                    if (!string.IsNullOrEmpty(this.HyperlinkSubAddress)) {
                                        this.HyperlinkHref = this.HyperlinkHref + "#" + this.HyperlinkSubAddress;
                                    }
                                }
                            }
                        }
                        break;

                    case 218:
                        // A new address rebuilds the href as the address plus "#" and the
                        // sub-address when there is one, so address "a" with sub-address "b" gives
                        // "a#b"; clearing the address clears the text, href and sub-address too.
                        if (value != this.HyperlinkAddress) {
                            this.HyperlinkAddress = value;
                            if (string.IsNullOrEmpty(this.HyperlinkAddress)) {
                                this.Hyperlink = this.HyperlinkHref = this.HyperlinkSubAddress = string.Empty;
                                this.isHyperlinkHrefDangerous = false;
                            }
                            else {
                                if (string.IsNullOrEmpty(this.Hyperlink)) {
                                    this.Hyperlink = value;
                                }
                                if (string.IsNullOrEmpty(this.HyperlinkAddress)) {
                                    this.HyperlinkHref = string.Empty;
                                    if (this.HyperlinkSubAddress != string.Empty) {
                                        this.HyperlinkHref = "#" + this.HyperlinkSubAddress;
                                    }
                                }
                                else {
                                    this.HyperlinkHref = this.HyperlinkAddress;
                                    if (this.HyperlinkSubAddress != string.Empty) {
                                        this.HyperlinkHref = this.HyperlinkHref + "#" + this.HyperlinkSubAddress;
                                    }
                                }
                            }
                        }
                        break;

                    case 219:
                        // A new sub-address fills empty display text; an empty href becomes "#"
                        // plus the sub-address, otherwise the href is rebuilt from the address
                        // with "#" and the sub-address appended when it is not empty.
                        if (value != this.HyperlinkSubAddress) {
                            this.HyperlinkSubAddress = value;
                            if (string.IsNullOrEmpty(this.Hyperlink)) {
                                this.Hyperlink = value;
                            }
                            if (string.IsNullOrEmpty(this.HyperlinkHref)) {
                                if (this.HyperlinkSubAddress != string.Empty) {
                                    this.HyperlinkHref = "#" + this.HyperlinkSubAddress;
                                }
                            }
                            else {
                                if (!string.IsNullOrEmpty(this.HyperlinkSubAddress)) {
                                    this.HyperlinkHref = this.HyperlinkAddress;
                                }
                                else {
                                    this.HyperlinkHref = this.HyperlinkAddress;
                                }
                                if (this.HyperlinkSubAddress != string.Empty) {
                                    this.HyperlinkHref = this.HyperlinkHref + "#" + this.HyperlinkSubAddress;
                                }
                            }
                        }
                        break;

                    case TASK_RTF_NOTES:
                    {
                        // The note text is kept twice, as RTF and as plain text, both taken from
                        // one MPPNote built from the value.
                        MPPNote note = new MPPNote(value);
                        this.m_Notes = note.RTFText;
                        this.m_notestext = note.PlainText;
                        break;
                    }
                    case 8:
                    {
                        this.m_FixedCost = new MPPCost(this.m_parentfile, value);
                        recalculate = true;
                        break;
                    }
                    case 5:
                    {
                        // Typing a total cost changes only the fixed cost: the part of the cost
                        // that is not fixed is kept, so with cost 500 and fixed cost 100, typing
                        // 700 sets the fixed cost to 300.
                        MPPCost otherCost = this.m_Cost - this.m_FixedCost;
                        MPPCost totalCost = new MPPCost(this.m_parentfile, value);
                        totalCost -= otherCost;
                        this.m_FixedCost = totalCost;
                        recalculate = true;
                        break;
                    }
                    case 32:
                        // An inactive task refuses percent complete; a task whose Active is null
                        // is allowed.
                        if ((this.Active != null) && !this.Active.Bool) {
                            return false;
                        }
                        recalculate = this.SetFieldPercentComplete(value);
                        break;

                    case 1119:
                    {
                        if ((this.Active != null) && !this.Active.Bool) {
                            return false;
                        }
                        // Physical percent is refused on summaries and inactive tasks; text that
                        // does not parse or is out of range is ignored.
                        if (this.IsSummary) {
                            return false;
                        }
                        MPPPercent physicalPercent = new MPPPercent(this.m_parentfile, value);
                        if (physicalPercent.correct && physicalPercent.inrange) {
                            this.m_PhysicalPercentComplete = physicalPercent;
                            recalculate = true;
                        }
                        break;
                    }
                    case 1122:
                    {
                        if (this.IsSummary) {
                            return false;
                        }
                        MPPEarnedValueMethod earnedValueMethod = new MPPEarnedValueMethod(this.m_parentfile, value);
                        // A task with no earned value method yet counts as different, so the first
                        // assignment always recalculates.
                        MPPEarnedValueMethodEnum? currentMethod = this.m_EarnedValueMethod?.EarnedValueMethod;
                        if (currentMethod != earnedValueMethod.EarnedValueMethod) {
                            this.m_EarnedValueMethod = earnedValueMethod;
                            recalculate = true;
                        }
                        break;
                    }
                    case 6:
                    case 484:
                    case 495:
                    case 506:
                    case 517:
                    case 528:
                    case 546:
                    case 557:
                    case 568:
                    case 579:
                    case 590:
                    {
                        MPPFields.SetTaskPropertyValue(field, this, new MPPCost(this.m_parentfile, value));
                        recalculate = true;
                        // Baseline values typed by hand are recorded per field through
                        // AddToManuallySetBaselineFields.
                        this.AddToManuallySetBaselineFields(field);
                        break;
                    }
                    case 27:
                    case 487:
                    case 498:
                    case 509:
                    case 520:
                    case 531:
                    case 549:
                    case 560:
                    case 571:
                    case 582:
                    case 593:
                    case 1301:
                    case 1304:
                    case 1307:
                    case 1310:
                    case 1313:
                    case 1316:
                    case 1319:
                    case 1322:
                    case 1325:
                    case 1328:
                    case 1331:
                    {
                        MPPDuration baselineDuration = new MPPDuration(this.m_parentfile, value, null);
                        // A baseline duration that does not parse or is negative refuses the edit;
                        // a valid one also clears the baseline tooltip after the switch.
                        if (!baselineDuration.correct || (baselineDuration.Duration < 0M)) {
                            return false;
                        }
                        MPPFields.SetTaskPropertyValue(field, this, baselineDuration);
                        resetBaselineTooltip = true;
                        this.AddToManuallySetBaselineFields(field);
                        break;
                    }
                    case 43:
                    case 44:
                    case 482:
                    case 483:
                    case 493:
                    case 494:
                    case 504:
                    case 505:
                    case 515:
                    case 516:
                    case 526:
                    case 527:
                    case 544:
                    case 545:
                    case 555:
                    case 556:
                    case 566:
                    case 567:
                    case 577:
                    case 578:
                    case 588:
                    case 589:
                    case 1299:
                    case 1300:
                    case 1302:
                    case 1303:
                    case 1305:
                    case 1306:
                    case 1308:
                    case 1309:
                    case 1311:
                    case 1312:
                    case 1314:
                    case 1315:
                    case 1317:
                    case 1318:
                    case 1320:
                    case 1321:
                    case 1323:
                    case 1324:
                    case 1326:
                    case 1327:
                    case 1329:
                    case 1330:
                    {
                        DateTime baselineDate;
                        if ((value == string.Empty) || (value.ToUpperInvariant() == "NA")) {
                            baselineDate = DateTime.MinValue;
                        }
                        else if (!this.ParseDate(value, out baselineDate, Column.IsTaskFinishDate(field))) {
                            break;
                        }
                        MPPFields.SetTaskPropertyValue(field, this, new MPPDate(this.m_parentfile, baselineDate));
                        this.AddToManuallySetBaselineFields(field);
                        // A baseline date change refreshes the metrics at once, but does not
                        // recalculate the project.
                        this.SetMetrics(false, true);
                        break;
                    }
                    case 1:
                    case 485:
                    case 496:
                    case 507:
                    case 518:
                    case 529:
                    case 547:
                    case 558:
                    case 569:
                    case 580:
                    case 591:
                    {
                        MPPWork baselineWork = new MPPWork(this.ParentFile, value);
                        MPPFields.SetTaskPropertyValue(field, this, baselineWork);
                        this.AddToManuallySetBaselineFields(field);
                        break;
                    }
                    case 16:
                        // The project task's WBS code cannot be set.
                        if (this.UniqueID == 0) {
                            return false;
                        }
                        this.SetWBSCode(value, true);
                        break;

                    case 0x1b5:
                    {
                        DateTime deadline;
                        // An empty value or "NA" clears the deadline; unparseable text leaves it
                        // as it was.
                        if ((value != string.Empty) && (value.ToUpperInvariant() != "NA")) {
                            if (!this.ParseDate(value, out deadline, Column.IsTaskFinishDate(field))) {
                                break;
                            }
                        }
                        else {
                            deadline = DateTime.MinValue;
                        }
                        DateTime? currentDeadline = this.m_Deadline?.Date;
                        // Only a real change is stored: a deadline equal to the current one is
                        // skipped, while a task with no deadline object always takes the new
                        // value.
                        if (!((currentDeadline.GetValueOrDefault() == deadline) & currentDeadline.HasValue)) {
                            MPPFields.SetTaskPropertyValue(field, this, new MPPDate(this.m_parentfile, deadline));
                            this.SetMetrics(false, true);
                            recalculate = true;
                        }
                        break;
                    }
                    // A split takes two calls in order: this field stores the split start and
                    // clears the split finish, then field 0x63 supplies the finish and applies the
                    // split.
                    case 100:
                        this.splitStart = DateTime.MinValue;
                        this.splitFinish = DateTime.MinValue;
                        // On failure TryParse leaves the split start at DateTime.MinValue, so the
                        // following finish call does nothing.
                        DateTime.TryParse(value, out this.splitStart);
                        break;

                    case 0x63:
                    {
                        // The split applies only when a start was stored; the finish is parsed
                        // only while none is stored, so after a split a later call reuses the
                        // earlier finish and ignores its value.
                        if ((this.splitStart == DateTime.MinValue) || ((this.splitFinish == DateTime.MinValue) && !DateTime.TryParse(value, out this.splitFinish))) {
                            break;
                        }
                        // AddSplit returns the length of working time taken out; zero means
                        // nothing changed and nothing is recalculated.
                        TimeSpan splitLength = this.AddSplit(this.splitStart, this.splitFinish);
                        recalculate = splitLength != TimeSpan.Zero;
                        if (recalculate) {
                            this.ParentFile.UserActivityHistory.AddSplitTaskActivity(this.UniqueID);
                            // A fixed-duration task changes its duration by the split length; then
                            // the finish is taken again from the start across the splits and the
                            // duration from that finish, as the scheduling helpers do.
                            if (this.IsFixedDuration) {
                                this.m_Duration.Change(splitLength);
                            }
                            this.SetFinish(false);
                            this.SetDuration();
                            // A manual task also resets its relation mode and pins its early
                            // finish to the new finish.
                            if (this.IsManual) {
                                this.SetRelMode();
                                this.m_EarlyFinish.Date = this.m_Finish.Date;
                            }
                        }
                        break;
                    }
                    case 1408:
                    {
                        MPPBool agile = new MPPBool(this.m_parentfile, value);
                        if (this.Agile.Bool != agile.Bool) {
                            this.Agile.Bool = agile.Bool;
                        }
                        break;
                    }
                    case 1409:
                    {
                        // The sprint is found by exact, case-sensitive title; no match returns
                        // false. Changing the sprint resets both ordering ids.
                        Sprint sprint = this.ParentFile.Sprints[0];
                        int index = 0;
                        while (index < this.ParentFile.Sprints.Count) {
                            sprint = this.ParentFile.Sprints[index];
                            if (sprint.Title.Equals(value)) {
                                break;
                            }
                            index++;
                        }
                        if (index == this.ParentFile.Sprints.Count) {
                            return false;
                        }
                        if (this.Sprint.UniqueId != sprint.UniqueId) {
                            this.Sprint = sprint;
                            this.SprintColumnOrderingId = 0.0;
                            this.NextAvailableSprintColumnOrderingId = 0.0;
                        }
                        break;
                    }
                    case 1407:
                    {
                        // The board column is found by exact title the same way, and an unknown
                        // title returns false.
                        BoardColumn column = this.ParentFile.BoardColumns[0];
                        int index = 0;
                        while (index < this.ParentFile.BoardColumns.Count) {
                            column = this.ParentFile.BoardColumns[index];
                            if (column.Title.Equals(value)) {
                                break;
                            }
                            index++;
                        }
                        if (index == this.ParentFile.BoardColumns.Count) {
                            return false;
                        }
                        if (this.BoardStatus.UniqueId != column.UniqueId) {
                            this.BoardStatus = column;
                            // Moving the task into the column that GetByUniqueId(4) returns also
                            // sets field 0x20 to "100%" through a nested SetField call, which runs
                            // all the gates, undo and recalculation of its own.
                            if (this.BoardStatus == this.ParentFile.BoardColumns.GetByUniqueId(4)) {
                                this.SetField(0x20, "100%", true, false, null, false, false);
                            }
                            this.BoardStatusColumnOrderingId = 0.0;
                            this.NextAvailableBoardStatusColumnOrderingId = 0.0;
                        }
                        break;
                    }
                    case 0x70:
                    {
                        MPPFields.SetTaskPropertyValue(field, this, value);
                        break;
                    }
                    case 0x19:
                    {
                        int priority = this.m_Priority;
                        // A non-numeric priority leaves the current one unchanged.
                        if (int.TryParse(value, out priority)) {
                            MPPFields.SetTaskPropertyValue(field, this, priority);
                        }
                        break;
                    }
                    default:
                        // Enterprise custom fields are typed by their definition; ids that are not
                        // custom fields fall through with no change and the call still returns
                        // true.
                        if (MPPFields.IsECF(field)) {
                            CustomField customField = (CustomField) this.m_parentfile.Task_Enterprise_Extra_Fields[field];
                            MPPField typedValue = null;
                            object fieldValue = null;
                            switch (customField.Type) {
                                case CustomField.FieldType.Text:
                                    fieldValue = value;
                                    break;

                                case CustomField.FieldType.Number:
                                {
                                    decimal number = 0M;
                                    // Numbers and costs go through decimal.TryParse in the current
                                    // culture; text that does not parse stores nothing.
                                    if (decimal.TryParse(value, out number)) {
                                        typedValue = new MPPNumber(this.m_parentfile, number);
                                    }
                                    break;
                                }
                                case CustomField.FieldType.Cost:
                                {
                                    decimal cost = 0M;
                                    if (decimal.TryParse(value, out cost)) {
                                        typedValue = new MPPCost(this.m_parentfile, cost);
                                    }
                                    break;
                                }
                                case CustomField.FieldType.Duration:
                                    typedValue = new MPPDuration(this.m_parentfile, value, null);
                                    break;

                                case CustomField.FieldType.Flag:
                                    typedValue = new MPPBool(this.m_parentfile, value);
                                    break;

                                case CustomField.FieldType.Finish:
                                case CustomField.FieldType.Start:
                                case CustomField.FieldType.Date:
                                {
                                    DateTime customDate;
                                    if ((value != string.Empty) && (value.ToUpperInvariant() != "NA")) {
                                        if (!this.ParseDate(value, out customDate, customField.Type == CustomField.FieldType.Finish)) {
                                            break;
                                        }
                                    }
                                    else {
                                        customDate = DateTime.MinValue;
                                    }
                                    typedValue = new MPPDate(this.m_parentfile, customDate);
                                    break;
                                }
                            }
                            // A typed value is used only when it parsed correctly and is in range;
                            // text fields keep the raw string.
                            if ((typedValue != null) && (typedValue.correct && typedValue.inrange)) {
                                fieldValue = typedValue;
                            }
                            // The field's own range check has the last word; the ECF list is
                            // created on first use and one entry per field id is replaced or
                            // added.
                            if ((fieldValue != null) && customField.InRange(fieldValue)) {
                                if (this.ECF == null) {
                                    this.ECF = new SortedList();
                                }
                                if (this.ECF.ContainsKey(field)) {
                                    this.ECF[field] = fieldValue;
                                }
                                else {
                                    this.ECF.Add(field, fieldValue);
                                }
                            }
                        }
                        break;

                    case 0x7001:
                    {
                        bool collapsed;
                        // The collapsed state is display only: it never recalculates and is kept
                        // out of the activity history and the timing track.
                        if (bool.TryParse(value, out collapsed)) {
                            this.m_collapsed = collapsed;
                        }
                        break;
                    }
                    case 20:
                    {
                        MPPDuration delay = new MPPDuration(this.ParentFile, value, true);
                        // The leveling delay is ignored on null, summary and manual tasks and on
                        // any task already started.
                        if (((this.IsNull || this.IsSummary) || this.IsManual) || (this.PercentComplete.Percent > 0M)) {
                            break;
                        }
                        if (delay.correct && (delay.Duration < 0M)) {
                            // A negative delay throws a localized FormatException; the catch below
                            // undoes the registered action and returns false.
                            throw new FormatException(this.ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
                        }
                        this.m_LevelingDelay = delay;
                        recalculate = true;
                        break;
                    }
                    case 41:
                        recalculate = this.SetFieldActualStart(value);
                        break;

                    case 42:
                        recalculate = this.SetFieldActualFinish(value);
                        break;

                    case 28:
                        recalculate = this.SetFieldActualDuration(value);
                        break;

                    case 2:
                        recalculate = this.SetFieldActualWork(value);
                        break;

                    case 31:
                        recalculate = this.SetFieldRemainingDuration(value);
                        break;

                    case 4:
                        recalculate = this.SetFieldRemainingWork(value);
                        break;
                }
                // Recalculation needs both a scheduling change and calculateProject; it runs
                // before the WBS renumbering.
                if (recalculate && calculateProject) {
                    PDM.CalculateProject(this.ParentFile, true);
                }
                if (updateWbs) {
                    this.m_parentfile.UpdateWBSCode();
                }
                if (resetBaselineTooltip) {
                    this.BaselineTooltipText = "";
                }
                // A history entry is written only when the field's text really changed, comparing
                // it before and after the edit.
                if (this.m_parentfile.UserActivityHistory.Enable) {
                    string newFieldText = this.GetTaskFieldText(field, this.ParentFile.OptionsViewDate.Default, this.ParentFile.Lang);
                    if ((fieldText != newFieldText) && (field != 0x7001)) {
                        this.m_parentfile.UserActivityHistory.AddSetTaskFieldActivity(this.UniqueID, field, fieldText, newFieldText);
                    }
                }
                if (field != 0x7001) {
                    Tracking.Track_Task_SetField(field, DateTime.Now - now, this.ParentFile?.IsFromHPP ?? false);
                }
                // The host is told of every applied edit, with the old text that is empty when
                // history is off.
                AppInterop.OnTaskSetField(this, field, fieldText, value);
                return true;
            }
            catch (Exception exception) {
                // Only an action this call registered is undone, and never inside a bulk
                // operation; errors during the undo are swallowed so the original failure decides
                // the result.
                if (undoRegistered && !bulkOperationGuid.HasValue) {
                    try {
                        this.m_parentfile.undoManager.Undo();
                    }
                    catch {
                    }
                }
                // Predecessor errors reach the caller; every other failure becomes false.
                MPPPredecessorsException predecessorsException = exception as MPPPredecessorsException;
                if (predecessorsException != null) {
                    throw predecessorsException;
                }
                return false;
            }
        }
    }
}
