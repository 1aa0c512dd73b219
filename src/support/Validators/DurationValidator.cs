using System;
using System.Collections.Generic;
using System.Globalization;
using ValdeTra.Mpp;

namespace ValdeTra.support.Validators
{
    public class DurationValidator : IValidator
    {
        #region Fields

        private readonly List<string> m_DayList;
        private readonly List<string> m_HourList;
        private readonly List<string> m_MinList;
        private readonly List<string> m_MonthList;
        private readonly List<string> m_WeekList;
        private readonly List<string> m_EDaysList;

        private DurationTimeUnits m_UserSettedTimeUnitsDays;
        private DurationTimeUnits m_UserSettedTimeUnitsHours;
        private DurationTimeUnits m_UserSettedTimeUnitsMinutes;
        private DurationTimeUnits m_UserSettedTimeUnitsMonths;
        private DurationTimeUnits m_UserSettedTimeUnitsWeeks;
        private DurationTimeUnits m_UserSettedTimeUnitsEDays;
        protected MPPFile m_File;

        #endregion

        public DurationValidator()
        {
        }

        public DurationValidator(MPPFile file)
        {
            m_MinList = new List<string>();
            m_HourList = new List<string>();
            m_MonthList = new List<string>();
            m_WeekList = new List<string>();
            m_DayList = new List<string>();
            m_EDaysList = new List<string>();

            m_File = file;

            SetMinutesValues();
            SetHoursValues();
            SetDaysValues();
            SetWeeksValues();
            SetMonthsValues();
            SetUserTimeUnits();
            SetEDaysValues();
        }

        #region Load time units

        private void SetMonthsValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_MonthList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Mon"));
                m_MonthList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Mons"));
            }
        }

        private void SetWeeksValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_WeekList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Wk"));
                m_WeekList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Wks"));
            }
        }

        private void SetDaysValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_DayList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Day"));
                m_DayList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Days"));
            }
        }

        private void SetHoursValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_HourList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Hr"));
                m_HourList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Hrs"));
            }
        }

        private void SetMinutesValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_MinList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Min"));
                m_MinList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_Mins"));
            }
        }

        private void SetEDaysValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_EDaysList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_EDay"));
                m_EDaysList.Add(m_File.Lang.ValueForKey("kDate_" + i + "_EDays"));
            }
        }

        private void SetUserTimeUnits()
        {
            m_UserSettedTimeUnitsMinutes = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Minutes + "_Min"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Minutes + "_Mins"));
            m_UserSettedTimeUnitsHours = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Hours + "_Hr"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Hours + "_Hrs"));
            m_UserSettedTimeUnitsDays = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days + "_Day"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days + "_Days"));
            m_UserSettedTimeUnitsWeeks = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Weeks + "_Wk"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Weeks + "_Wks"));
            m_UserSettedTimeUnitsMonths = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Months + "_Mon"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Months + "_Mons"));
            m_UserSettedTimeUnitsEDays = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days + "_EDay"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days + "_EDays"));
        }

        #endregion

        #region IValidator Members

        public virtual Duration GetValidatedUserInput(string input)
        {
            DurationTimeUnits timeUnits;
            float parsedNumber;

            ParseInput(input, out timeUnits, out parsedNumber);

            return new Duration(parsedNumber, timeUnits);
        }

        #endregion

        #region Other methods

        public bool IsValidInput(string input)
        {
            try
            {
                // A duration is made out of two parts a number and a duration time unit (e.g. days, hours)
                // input will be separated in these parts before validation
                DurationTimeUnits timeUnits;
                float parsedNumber;

                ParseInput(input, out timeUnits, out parsedNumber);

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        private void ParseInput(string input, out DurationTimeUnits timeUnit, out float parsedNumber)
        {
            // A duration needs to be validated. The 'dirty' user input first gets cleaned.
            // all whitespace get removed and every letter becomes lower case.

            //whitespace is being replaced
            input = input.Replace(" ", "");

            //lower cases the string
            input = input.ToLower();

            //the digits in the string are filtered and saved in "temp"
            // the digits get removed from the input string

            string temp = "";
            int position = 0;


            while (position < input.Length)
            {
                if (Char.IsDigit(input[position]) || input[position].Equals('.') || input[position].Equals(','))
                {
                    temp += input[position];
                    input = input.Remove(position, 1);
                }
                else
                    position++;
            }

            // the duration of the input string is compared with  every time unit
            // if match is true, the particular time unit is being set

            timeUnit = new DurationTimeUnits(null, null);

            // To handle Estimated tasks
            if (input.StartsWith("?") || input.EndsWith("?"))
                input = input.Replace("?", "");

            if (!input.Equals(""))
                timeUnit = GetTimeUnit(input);

            // there is no need to convert the processed strings any further
            // if digits cannot be converted to a number the duration is not correctly input
            // if the duration of the input string won't be adequate one of the above list (minutes, hours, days...)
            // no user settet time unit will be set (null)

            if (timeUnit == null ||
                !float.TryParse(temp, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out parsedNumber))
            {
                // inputted duration is incorrect -> exception is thrown -> the task duration will be unchanged
                throw new FormatException(m_File.Lang.ValueForKey("kDuration_ErrorMessage"));
            }
        }

        protected DurationTimeUnits GetTimeUnit(string timeUnit)
        {
            // returns the particular user set time unit

            if (IsStringInList(m_MinList, timeUnit))
                return m_UserSettedTimeUnitsMinutes;

            if (IsStringInList(m_HourList, timeUnit))
                return m_UserSettedTimeUnitsHours;

            if (IsStringInList(m_DayList, timeUnit))
                return m_UserSettedTimeUnitsDays;

            if (IsStringInList(m_WeekList, timeUnit))
                return m_UserSettedTimeUnitsWeeks;

            if (IsStringInList(m_MonthList, timeUnit))
                return m_UserSettedTimeUnitsMonths;

            if (IsStringInList(m_EDaysList, timeUnit))
                return m_UserSettedTimeUnitsEDays;

            return null;
        }

        private bool IsStringInList(List<string> timeUnitsList, string timeUnit)
        {
            foreach (string tu in timeUnitsList)
            {
                if (String.Equals(timeUnit, tu, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        #endregion
    }
}
