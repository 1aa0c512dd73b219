using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A task's field values as text.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        // Fields whose SetField reads the text with bool.TryParse, so they print "True"/"False".
        private static readonly HashSet<int> s_BoolTextFields = new HashSet<int> { 24, 82, 109, 399 };

        /// <summary>
        /// The value of field as text that SetField reads back for the same field: typed values
        /// in the words of lang, dates as "yyyy-MM-dd HH:mm" (dateFormat 0, the only format),
        /// "" for no value.
        /// </summary>
        public string GetTaskFieldText(int field, int dateFormat, Lang lang)
        {
            bool isECF = MPPFields.IsECF(field);
            object value = MPPFields.GetTaskPropertyValue(field, this);
            switch (value)
            {
                case null:
                    return "";
                // SetField reads enterprise numbers and costs in the current culture.
                case MPPNumber number when isECF:
                    return number.Number.ToString();
                case MPPCost cost when isECF:
                    return cost.Cost.ToString();
                case MPPBool flag when s_BoolTextFields.Contains(field):
                    return flag.Bool.ToString();
                case MPPField typed:
                    return typed.ToText(lang);
                default:
                    return value.ToString();
            }
        }
    }
}
