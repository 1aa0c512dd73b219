/*
 * Checks the value types that read and print task fields: durations, work, percentages, costs,
 * numbers, booleans, enum words, dates and RTF notes. It also covers the input validators, the
 * JSON shared form and the field-number type table. Most tests build a value from text with no
 * file, then check its stored MppValue in tenths of a minute, its unit and its correct flag. They
 * also check that its printed text reads back to the same value. Tests that pass a file show its
 * edit options changing labels and its language supplying error messages.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.util;
using ValdeTra.support.SharedMPPFieldTypes;
using ValdeTra.support.Validators;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    public class ValuesTests
    {
        // 4800 tenths of a minute = 8 h = 1 day; a week 5 days, a month 20 days, an elapsed day 24 h.
        [Theory]
        [InlineData("3d", 14400, TimeUnitsEnum.DAYS, 3, false)]
        [InlineData("3 DYS", 14400, TimeUnitsEnum.DAYS, 3, false)]
        [InlineData("2w", 48000, TimeUnitsEnum.WEEKS, 2, false)]
        [InlineData("4h", 2400, TimeUnitsEnum.HOURS, 4, false)]
        [InlineData("30m", 300, TimeUnitsEnum.MINUTES, 30, false)]
        [InlineData("1mo", 96000, TimeUnitsEnum.MONTHS, 1, false)]
        [InlineData("1.5d", 7200, TimeUnitsEnum.DAYS, 1.5, false)]
        [InlineData("2ed", 28800, TimeUnitsEnum.ELAPSED_DAYS, 2, false)]
        [InlineData("2 ehrs", 1200, TimeUnitsEnum.ELAPSED_HOURS, 2, false)]
        [InlineData("3d?", 14400, TimeUnitsEnum.DAYS, 3, true)]
        [InlineData("-1d", -4800, TimeUnitsEnum.DAYS, -1, false)]
        [InlineData("5", 24000, TimeUnitsEnum.DAYS, 5, false)]
        public void Duration_ReadsNumberAndUnitLabel(string text, double mppValue, TimeUnitsEnum type, double duration, bool estimated)
        {
            // Text with no unit, like "5", counts as days. 1mo is 20 days, so 20 × 4800 = 96000,
            // and 2ed is 48 clock hours, so 48 × 600 = 28800.
            MPPDuration value = new MPPDuration(null, text, null);

            Assert.True(value.correct);
            Assert.Equal(mppValue, value.MppValue);
            Assert.Equal(type, value.Type);
            Assert.Equal((decimal)duration, value.Duration);
            Assert.Equal(estimated, value.Estimated);
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("3 parsecs")]
        [InlineData("3d4")]
        [InlineData("")]
        public void Duration_TextThatDoesNotReadIsIncorrectAndZero(string text)
        {
            // Unknown units, trailing characters or empty text give correct false and a zero
            // value, and the constructor does not throw.
            MPPDuration value = new MPPDuration(null, text, null);

            Assert.False(value.correct);
            Assert.Equal(0, value.MppValue);
        }

        [Theory]
        [InlineData("3d", "3 days")]
        [InlineData("1d?", "1 day?")]
        [InlineData("2ed", "2 edays")]
        [InlineData("0.5w", "0.5 weeks")]
        [InlineData("-1 day", "-1 day")]
        [InlineData("90m", "90 minutes")]
        public void Duration_TextReadsBackToTheSameValue(string input, string text)
        {
            MPPDuration value = new MPPDuration(null, input, null);
            MPPDuration again = new MPPDuration(null, value.ToString(), null);

            // Printing uses full labels, singular for a magnitude of one, as in "-1 day", and "?"
            // for an estimate. Reading the print back keeps the value, unit and estimate.
            Assert.Equal(text, value.ToString());
            Assert.Equal(value.MppValue, again.MppValue);
            Assert.Equal(value.Type, again.Type);
            Assert.Equal(value.Estimated, again.Estimated);
        }

        [Fact]
        public void Duration_EditOptionsPickTheLabelForm()
        {
            MPPFile file = NewProject();
            file.Options.Edit.TimeUnits_Days = 0;
            file.Options.Edit.TimeUnits_Hours = 1;

            // With these edit settings, days print as "d" and hours as "hr" or "hrs", and MPPWork
            // follows the same options.
            Assert.Equal("3 d", new MPPDuration(file, "3 days", null).ToString());
            Assert.Equal("1 hr", new MPPDuration(file, "1h", null).ToString());
            Assert.Equal("4 hrs", new MPPWork(file, "4 hours").ToString());
        }

        [Fact]
        public void Duration_ArithmeticKeepsTheLeftUnits()
        {
            MPPDuration day = new MPPDuration(null, "1d", null);
            MPPDuration sum = day + new MPPDuration(null, "4h", null);
            MPPDuration difference = day - new MPPDuration(null, "12h", null);

            // 1d + 4h is 4800 + 2400 = 7200 tenths, shown in the left operand's days as 1.5. 1d -
            // 12h is 4800 - 7200 = -2400, or -0.5 days.
            Assert.Equal(7200, sum.MppValue);
            Assert.Equal(1.5M, sum.Duration);
            Assert.Equal(-0.5M, difference.Duration);
            // ChangeUnits keeps the 7200 and shows it as 7200 / 600 = 12 hours.
            sum.ChangeUnits(TimeUnitsEnum.HOURS);
            Assert.Equal(12M, sum.Duration);
            Assert.Equal(TimeSpan.FromHours(12), sum.Span());
            // Change adds the span: 4800 - 1200 = 3600, which is 0.75 days.
            day.Change(TimeSpan.FromHours(-2));
            Assert.Equal(0.75M, day.Duration);
            // A working span counts in days of 8 h: 90 minutes is 900 / 4800 days.
            Assert.Equal(0.1875M, new MPPDuration(null, TimeSpan.FromMinutes(90)).Duration);
            Assert.True(new MPPDuration(null, "1ew", null).IsElapsed());
            Assert.False(new MPPDuration(null, "1w", null).IsElapsed());
        }

        [Theory]
        [InlineData("16h", 9600, TimeUnitsEnum.HOURS, "16 hours")]
        [InlineData("2 days", 9600, TimeUnitsEnum.HOURS, "16 hours")]
        [InlineData("10", 6000, TimeUnitsEnum.HOURS, "10 hours")]
        public void Work_ReadsLikeADurationWithHoursAsDefault(string text, double mppValue, TimeUnitsEnum type, string printed)
        {
            // Work defaults to hours and stays in hours even when typed in days: 2 days of 8 h is
            // 16 h, or 9600.
            MPPWork work = new MPPWork(null, text);

            Assert.Equal(mppValue, work.MppValue);
            Assert.Equal(type, work.Type);
            Assert.Equal(printed, work.ToString());
            Assert.Equal(mppValue, new MPPWork(null, printed).MppValue);
            Assert.False(new MPPWork(null, "lots").correct);
        }

        // Work typed in days is held in hours: 1d (8h) of actual work on a 2-day task with Bob
        // full time (16h) is half of its work.
        [Fact]
        public void ActualWorkTypedInDays_IsAShareOfTheWork()
        {
            MPPFile file = NewProject();
            Task task = Add(file, "A", "2d");
            task.SetField(49, "Bob");

            // Bob full time on a 2-day task gives 16 h of work. Field 2 set to 1d records 8 h of
            // actual work, so percent complete is 8 / 16 = 50.
            task.SetField(2, "1d");

            Assert.Equal(50M, task.PercentComplete.Percent);
            Assert.Equal(8, Hours(task.ActualWork), 6);
        }

        // A 2h 40m task (a third of a day) copied by its text ends at the same minute.
        [Fact]
        public void DurationText_OfAThirdOfADay_CopiesExactly()
        {
            MPPFile file = NewProject();
            Task from = Add(file, "A", "1d");
            Task to = Add(file, "B");
            // A 10:40 finish makes the duration 2 h 40 m, which is 1600 tenths, a third of 4800.
            // The text copied into B must read back to that same minute.
            from.SetField(36, "2027-01-04 10:40");

            to.SetField(29, from.GetTaskFieldText(29, 0, file.Lang));

            Assert.Equal(Jan(4, 10).AddMinutes(40), to.Finish.Date);
        }

        [Theory]
        [InlineData("50%", 50, true, true)]
        [InlineData("50", 50, true, true)]
        [InlineData("33.5 %", 33.5, true, true)]
        [InlineData("150%", 150, true, false)]
        [InlineData("-1", -1, true, false)]
        [InlineData("half", 0, false, true)]
        public void Percent_ReadsWithOrWithoutSign(string text, double percent, bool correct, bool inrange)
        {
            // 150 and -1 read as numbers but are out of range. The unreadable "half" is incorrect
            // and 0, yet counts as in range.
            MPPPercent value = new MPPPercent(null, text);

            Assert.Equal((decimal)percent, value.Percent);
            Assert.Equal(correct, value.correct);
            Assert.Equal(inrange, value.inrange);
        }

        [Fact]
        public void CostAndNumber_ReadInvariantText()
        {
            MPPCost cost = new MPPCost(null, "1200.50");

            // Text uses a dot for decimals, and the printed cost reads back to the same amount.
            Assert.Equal(1200.50M, cost.Cost);
            Assert.Equal(1200.5M, new MPPCost(null, cost.ToString()).Cost);
            Assert.Equal(-2.5M, new MPPNumber(null, "-2.5").Number);
            Assert.False(new MPPCost(null, "cheap").correct);
            Assert.False(new MPPNumber(null, "").correct);
        }

        [Theory]
        [InlineData("Yes", true, true)]
        [InlineData("no", false, true)]
        [InlineData("TRUE", true, true)]
        [InlineData("false", false, true)]
        [InlineData("maybe", false, false)]
        public void Bool_ReadsItsWordsAndTrueFalse(string text, bool expected, bool correct)
        {
            MPPBool value = new MPPBool(null, text);

            // Yes/No and True/False read in any case. Other words give false with correct false,
            // and the printed value reads back.
            Assert.Equal(expected, value.Bool);
            Assert.Equal(correct, value.correct);
            Assert.Equal(expected, new MPPBool(null, value.ToString()).Bool);
        }

        [Fact]
        public void Words_ReadTheirDisplayNames()
        {
            // Display names read regardless of case; "Fixed Cost" is not one of the task types.
            Assert.Equal(MPPTaskModeEnum.MANUALLY_SCHEDULED, new MPPTaskMode(null, "manually scheduled").TaskMode);
            Assert.Equal(MPPTaskTypeEnum.FIXED_DURATION, new MPPTaskType(null, "Fixed Duration").TaskType);
            Assert.Equal(ConstraintTypeEnum.START_NO_EARLIER_THAN, new MPPConstraintType(null, "Start No Earlier Than").Type);
            Assert.Equal(MPPEarnedValueMethodEnum.PHYSICAL_PERCENT_COMPLETE, new MPPEarnedValueMethod(null, "Physical % Complete").EarnedValueMethod);
            Assert.Equal("Finish No Later Than", new MPPConstraintType(null, ConstraintTypeEnum.FINISH_NO_LATER_THAN).ToString());
            Assert.False(new MPPTaskType(null, "Fixed Cost").correct);
        }

        [Fact]
        public void Date_TextReadsBackThroughBothParsers()
        {
            MPPDate date = new MPPDate(null, new DateTime(2027, 1, 4, 13, 30, 0));
            DateTime parsed;

            // Dates print as "yyyy-MM-dd HH:mm". DateUtil.ParseDate, even with no file, and
            // DateTime.TryParse both read that form back, while DateTime.MinValue prints as "NA".
            Assert.Equal("2027-01-04 13:30", date.ToString());
            Assert.True(DateUtil.ParseDate(null, date.ToString(), out parsed, true));
            Assert.Equal(date.Date, parsed);
            Assert.True(DateTime.TryParse(date.ToString(), out parsed));
            Assert.Equal(date.Date, parsed);
            Assert.Equal("NA", new MPPDate(null, DateTime.MinValue).ToString());
        }

        [Theory]
        [InlineData("2027-01-05", false, 8, 0)]
        [InlineData("2027-01-05", true, 17, 0)]
        [InlineData("2027-01-05 10:30", true, 10, 30)]
        public void ParseDate_DateAloneTakesTheDefaultTime(string text, bool isFinish, int hour, int minute)
        {
            DateTime date;

            // A date alone takes 08:00 as a start and 17:00 as a finish, an explicit time stays,
            // and free text fails.
            Assert.True(DateUtil.ParseDate(NewProject(), text, out date, isFinish));
            Assert.Equal(new DateTime(2027, 1, 5, hour, minute, 0), date);
            Assert.False(DateUtil.ParseDate(NewProject(), "next week", out date, isFinish));
        }

        [Fact]
        public void Note_ReadsTheTextOfItsRtf()
        {
            MPPNote rtf = new MPPNote(@"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\*\generator x;}\f0 Hello \{x\}\par caf\'e9 \u8364?\\}");

            Assert.Equal("Hello {x}\ncaf\u00e9 \u20ac\\", rtf.PlainText);
        }

        [Fact]
        public void MinutesRead_InWorkingUnits()
        {
            // 960 minutes are 16 h, two 8-hour days, and 0.4 of a 40-hour week.
            MPXDuration minutes = new MPXDuration(960);

            Assert.Equal(16, minutes.getDuration(MPPTimeUnit.HOURS));
            Assert.Equal(2, minutes.getDuration(MPPTimeUnit.DAYS));
            Assert.Equal(0.4, minutes.getDuration(MPPTimeUnit.WEEKS), 10);
        }

        [Fact]
        public void Validators_GiveTheUsersUnitLabels()
        {
            MPPFile file = NewProject();
            file.Options.Edit.TimeUnits_Weeks = 1;
            // With the weeks setting at 1, weeks take the short plural "wks", while days keep
            // "days".
            Duration days = new DurationValidator(file).GetValidatedUserInput("3 days");
            Duration weeks = new DurationValidator(file).GetValidatedUserInput("2 weeks");

            Assert.Equal(3f, days.Value);
            Assert.Equal("days", days.TimeUnits.Plural);
            Assert.Equal("wks", weeks.TimeUnits.Plural);
            // Lags may be negative but durations may not: the duration validator throws a
            // FormatException carrying the language's duration error text.
            Assert.Equal(-1f, new LagValidator(file).GetValidatedUserInput("-1d").Value);
            Assert.False(new DurationValidator(file).IsValidInput("3 parsecs"));
            FormatException error = Assert.Throws<FormatException>(() => new DurationValidator(file).GetValidatedUserInput("-1d"));
            Assert.Equal(file.Lang.ValueForKey("kDuration_ErrorMessage"), error.Message);
        }

        [Fact]
        public void UnitsValidator_ReadsPercentAndMaterialUnits()
        {
            Lang lang = new Lang();

            // Work units read as a percentage. Material units need the validator's own label, so
            // "5lb" against "kg" throws with the units error text.
            Assert.Equal(50f, new UnitsValidator(lang).GetValidatedUserInputForWork("50%"));
            Assert.Equal(5f, new UnitsValidator("kg", lang).GetValidatedUserInputForMaterial("5kg"));
            Assert.Equal(5f, new UnitsValidator("m3", lang).GetValidatedUserInputForMaterial("5m3"));
            FormatException error = Assert.Throws<FormatException>(() => new UnitsValidator("kg", lang).GetValidatedUserInputForMaterial("5lb"));
            Assert.Equal(lang.ValueForKey("kUnits_ErrorMessage"), error.Message);
        }

        [Fact]
        public void SharedValues_RoundTripThroughJson()
        {
            MPPFile file = NewProject();
            MPPDuration duration = new MPPDuration(file, "2.5w?", null);
            MPPWork work = new MPPWork(file, "16h");

            // Shared objects go through JSON text and back as JObjects, and the field number
            // passed, 29 or 0, picks the type to rebuild.
            JObject sharedDuration = JObject.Parse(JsonConvert.SerializeObject(SharedMPPFieldUtils.GetSharedObject(duration)));
            JObject sharedWork = JObject.Parse(JsonConvert.SerializeObject(SharedMPPFieldUtils.GetSharedObject(work)));
            MPPDuration durationBack = (MPPDuration)SharedMPPFieldUtils.GetMPPObject(file, sharedDuration, 29);
            MPPWork workBack = (MPPWork)SharedMPPFieldUtils.GetMPPObject(file, sharedWork, 0);

            // The weeks unit and the estimate mark survive the round trip.
            Assert.Equal("2.5 weeks?", durationBack.ToString());
            Assert.Equal(duration.MppValue, durationBack.MppValue);
            Assert.Equal(work.MppValue, workBack.MppValue);
            // A plain number for field 106 becomes a cost, and a DateTime for field 35 comes back
            // as ISO 8601 text with seven fractional digits. Text for field 14 yields null.
            Assert.Equal(12.5M, ((MPPCost)SharedMPPFieldUtils.GetMPPObject(file, 12.5, 106)).Cost);
            Assert.Equal("2027-01-04T08:00:00.0000000", SharedMPPFieldUtils.GetMPPObject(file, new DateTime(2027, 1, 4, 8, 0, 0), 35));
            Assert.Null(SharedMPPFieldUtils.GetMPPObject(file, "x", 14));
        }

        // Task fields, then resource fields (Standard Rate, Name).
        [Theory]
        [InlineData(false, 29, MPPFieldType.MPPDuration)]
        [InlineData(false, 0, MPPFieldType.MPPWork)]
        [InlineData(false, 5, MPPFieldType.MPPCost)]
        [InlineData(false, 36, MPPFieldType.MPPDate)]
        [InlineData(false, 32, MPPFieldType.MPPPercent)]
        [InlineData(false, 301, MPPFieldType.MPPBool)]
        [InlineData(false, 546, MPPFieldType.MPPCost)]
        [InlineData(false, 549, MPPFieldType.MPPDuration)]
        [InlineData(false, 591, MPPFieldType.MPPWork)]
        [InlineData(false, 1330, MPPFieldType.MPPDate)]
        [InlineData(false, 1331, MPPFieldType.MPPDuration)]
        [InlineData(false, 14, MPPFieldType.Text)]
        [InlineData(true, 6, MPPFieldType.MPPCost)]
        [InlineData(true, 1, MPPFieldType.Text)]
        public void FieldType_OfTaskAndResourceFields(bool resource, int field, MPPFieldType type)
        {
            // GetFieldType.Task and GetFieldType.Resource map field numbers through separate
            // tables. Task field 14, which the Add helper fills with the name, is plain text.
            Assert.Equal(type, resource ? GetFieldType.Resource(field) : GetFieldType.Task(field));
        }
    }
}
