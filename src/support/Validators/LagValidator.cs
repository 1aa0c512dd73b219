using System;
using System.Globalization;
using ValdeTra.Mpp;

namespace ValdeTra.support.Validators
{
    /// <summary>
    ///     This subclass of the DurationValidator class is used to also support a negative input.
    ///     Any changes that affect the duration input also have an impact on this class (e.g. when the inherited class is
    ///     changed).
    /// </summary>
    public class LagValidator : DurationValidator
    {
        public LagValidator(MPPFile file) : base(file)
        {
        }

        public override Duration GetValidatedUserInput(string input)
        {
            input = input.Replace(" ", "");
            input = input.ToLower();


            var temp = "";
            int position = 0;
            while (position < input.Length)
            {
                if (Char.IsDigit(input[position]) || input[position].Equals('.') || input[position].Equals(',')
                    || input[position].Equals('-'))
                {
                    temp += input[position];
                    input = input.Remove(position, 1);
                }
                else
                    position++;
            }

            DurationTimeUnits timeUnits = new DurationTimeUnits(null, null);

            // To handle Estimated tasks
            if (input.StartsWith("?") || input.EndsWith("?"))
                input = input.Replace("?", "");

            if (!input.Equals(""))
                timeUnits = GetTimeUnit(input);

            float parsedNumber;

            if (timeUnits != null)
            {
                // Parse float in current culture (e.g. '.' or ',')
                parsedNumber = float.Parse(temp, CultureInfo.CurrentCulture);
            }
            else
            {
                throw new FormatException(m_File.Lang.ValueForKey("kDuration_ErrorMessage"));
            }

            return new Duration(parsedNumber, timeUnits);
        }
    }
}
