/*
 * A flags enum whose values are ORed into BarStyleGanttChart's long masks Style_ShowForTasks and
 * Style_HideForTasks, so one mask can name several task conditions at once.
 */
namespace ValdeTra.Mpp.Formatting
{
    /// <summary>
    /// The conditions a bar style's show and hide masks test, each a distinct bit of a long.
    /// Bit 50 (1125899906842624) is left free: the show check tests it as a literal.
    /// </summary>
    [System.Flags]
    public enum StyleFilter : long
    {
        Task_Normal = 1L << 0,
        Task_Milestone = 1L << 1,
        Task_Other = 1L << 2,
        Task_Critical = 1L << 3,
        Task_Noncritical = 1L << 4,
        Task_Marked = 1L << 5,
        Task_Project_Summary_Task = 1L << 6,
        Task_Split_Task = 1L << 7,
        Task_Splits = 1L << 8,
        Task_External = 1L << 9,
        Task_Summary_Rollup = 1L << 10,
        Task_Progress = 1L << 11,
        Task_Progress_Estimated = 1L << 12,
        Task_Manually_Scheduled = 1L << 13,
        Task_With_Placeholder = 1L << 14,
        Task_Like_Placeholder = 1L << 15,
        Task_Schedule_from_Start = 1L << 16,
        Task_Schedule_from_Finish = 1L << 17,
        Task_Duration_Tuned = 1L << 18,
        Task_Doing = 1L << 19,
        Task_Links_hide = 1L << 20,
        Task_Black = 1L << 21,
        Task_Gray50 = 1L << 22,
        Task_Gray75 = 1L << 23,
        Task_Yellow = 1L << 24,
        /// <summary>
        /// Bits 25 to 29 have no member, and Flag N sits at bit 29 + N, so Flag1 is 1L &lt;&lt; 30
        /// = 1073741824.
        /// </summary>
        Task_Flag1 = 1L << 30,
        Task_Flag2 = 1L << 31,
        /// <summary>
        /// From here the bits pass 31, so both the enum and each shift must be long: an int 1
        /// &lt;&lt; 32 wraps to 1.
        /// </summary>
        Task_Flag3 = 1L << 32,
        Task_Flag4 = 1L << 33,
        Task_Flag5 = 1L << 34,
        Task_Flag6 = 1L << 35,
        Task_Flag7 = 1L << 36,
        Task_Flag8 = 1L << 37,
        Task_Flag9 = 1L << 38,
        Task_Flag10 = 1L << 39,
        Task_Flag11 = 1L << 40,
        Task_Flag12 = 1L << 41,
        Task_Flag13 = 1L << 42,
        Task_Flag14 = 1L << 43,
        Task_Flag15 = 1L << 44,
        Task_Flag16 = 1L << 45,
        Task_Flag17 = 1L << 46,
        Task_Flag18 = 1L << 47,
        Task_Flag19 = 1L << 48,
        /// <summary>
        /// Flag20 at bit 49 is the highest member, just below the free bit 50.
        /// </summary>
        Task_Flag20 = 1L << 49
    }
}
