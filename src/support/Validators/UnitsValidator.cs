using System;
using System.Globalization;
using ValdeTra.Mpp;

namespace ValdeTra.support.Validators
{
    public class UnitsValidator
    {
        #region Fields

        private readonly Lang _mLang;

        #endregion

        #region Constructor

        public UnitsValidator(string materialLabel, Lang lang)
        {
            _mLang = lang;
            MaterialLabel = materialLabel;
        }

        public UnitsValidator(Lang lang)
        {
            _mLang = lang;
        }

        #endregion

        #region Output/Input validator for units

        // extract units from user input
        public float GetValidatedUserInputForWork(string input)
        {
            //whitespace is being replaced
            input = input.Replace(" ", "");

            //lower cases the string
            input = input.ToLower();

            //the leading digits of the string are filtered and saved in "temp"
            // the digits get removed from the input string

            var temp = "";
            int position = 0;
            while (position < input.Length)
            {
                if (position == 0 && (Char.IsDigit(input[position]) || input[position].Equals('.') || input[position].Equals(',')))
                {
                    temp += input[position];
                    input = input.Remove(0, 1);
                }
                else
                    position++;
            }

            if ((temp != "") && (input.Equals("%") || input.Equals("")))
                return float.Parse(temp, CultureInfo.CurrentCulture);

            // inputed unit is incorrect -> exception is thrown -> the unit will be unchanged
            throw new FormatException(_mLang.ValueForKey("kUnits_ErrorMessage"));
        }

        public float GetValidatedUserInputForMaterial(string input)
        {
            // extract units from user input
            input = input.Split(" ".ToCharArray())[0].Trim();

            //lower cases the string
            input = input.ToLower();

            //the leading digits of the string are filtered and saved in "temp"
            // the digits get removed from the input string

            var temp = "";
            int position = 0;
            while (position < input.Length)
            {
                if (position == 0 && (Char.IsDigit(input[position]) || input[position].Equals('.') || input[position].Equals(',')))
                {
                    temp += input[position];
                    input = input.Remove(0, 1);
                }
                else
                    position++;
            }

            if ((temp != "") && (input.Equals(MaterialLabel?.ToLower()) || input.Equals("")))
                return float.Parse(temp, CultureInfo.CurrentCulture);

            // inputed unit is incorrect -> exception is thrown -> the unit will be unchanged
            throw new FormatException(_mLang.ValueForKey("kUnits_ErrorMessage"));
        }

        public string MaterialLabel { get; set; }

        #endregion
    }
}
