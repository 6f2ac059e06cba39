/*
 * Static helpers for game code: splitting CSV rows, looking up enum values, typed reads from
 * string-to-object dictionaries, formatting and parsing large numbers, SHA-1 hex digests, and
 * formatting time spans. The class derives from MonoBehaviour, but every member is static and
 * keeps no state, so no instance or call order is needed. Most dictionary readers log an error for
 * a null dictionary and a warning for a missing key, then return a default.
 * ShowDoubleInShortString and ShowShortStringInDouble are a pair: the suffixes one writes are the
 * ones the other reads back.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Security.Cryptography;
using System.Text;


namespace Telvano.TapHero {
    public class Utils : MonoBehaviour {
    
    // **********************************************
    // CSV PARSING
    // **********************************************
    public static string[] ParseRow(string input)
	{
		// Handle embedded double quotes by swapping them for single quotes
		input= input.Replace("\"\"", "\"");
		
		// split the columns
		string[] columns = input.Split(',');
		
		// temporary record of columns
		string[] tempColumns = new string[columns.Length];
		// how many columns we've cache so far
		int colCount = 0;
		
		// Some records might span lines - so this is temporary storage for that
		bool linebreak = false;
		// Holds the field being built; while linebreak is true it gathers the pieces of one quoted
		// field that the comma split cut apart.
		string saveString = string.Empty;
		
        // Example: a,"b,c",d splits into a, "b, c" and d; the second piece opens a quoted field,
        // the third closes it, and the result is a, b,c and d.
        for (int i = 0; i < columns.Length; i++)
		{
			// If we are in the middle of gathering a string with embedded , we append it as it might have been stripped in the split
			if (!linebreak)
			{
				// An empty piece still yields an empty column, so a,,b gives three columns with an
				// empty middle one.
				if (columns[i].Equals(string.Empty))
				{
					saveString = string.Empty;
				}
				else if (columns[i].Substring(0,1).Equals("\""))
				{
					
					// A quoted piece closes in the same piece when it ends in a quote or a
					// carriage return; both its first and last characters are cut off.
					if (columns[i].Substring(columns[i].Length-1,1) == "\"" || columns[i].Substring(columns[i].Length-1,1) == "\r")
					{
						saveString = columns[i].Substring(1,columns[i].Length-2);
					}
					else
					{
						linebreak = true;
						// No closing character yet: keep the text after the opening quote and go
						// on gathering.
						saveString = columns[i].Substring(1);
					}
				}
				else
				{
					saveString = columns[i];
				}
			}
			else
			{
				if (!columns[i].Equals(string.Empty))
				{
					// The first piece ending in a quote or carriage return closes the field; that
					// last character is dropped and the comma lost in the split is put back.
					if (columns[i].Substring(columns[i].Length-1,1) == "\"" || columns[i].Substring(columns[i].Length-1,1) == "\r")
					{
						linebreak = false;
						saveString = saveString + ","+columns[i].Substring(0,columns[i].Length-1);
					}
					else
					{
						saveString = saveString + ","+columns[i];
					}
				}
			}

			
			// After we are done gathering the string, append the string to the column list
			if (!linebreak) 
			{
				// tempColumns has one slot per split piece and each piece adds at most one column,
				// so colCount never passes its length.
				tempColumns[colCount] = saveString;
				colCount++;
			}
		}
		
		// Create the return value
		string[] newColumns = new string[colCount];
		// Only the filled slots are copied; a quoted field still open when the pieces run out is
		// never stored, so it does not appear here.
		for (int i = 0;i < colCount;i++)
		{
			newColumns[i] = tempColumns[i];
		}
		
		return newColumns;
	}

    #region ENUMERADOS

        // GET ENUM VALUE BY STRING
        public static object GetEnum(Type enumType, string value)
        {
            // Se asegura que el valor sea de tipo enumerado
            if (Enum.IsDefined(enumType, value))
            {
                // Parsea la cadena y obtiene el valor
                return Enum.Parse(enumType, value);
            }
            // Si no es enumerado retorna null
            return null;
        }

    #endregion

    #region DICTIONARY

        // Get Bool Value
        public static bool GetBoolFromDict(string key, Dictionary<string, object> dictionary, bool defaultValue = false) {
            // A null dictionary is only logged; the null checks below then return the default.
            if (dictionary == null) Debug.LogError("missing dictionary");
            bool result = defaultValue;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                // bool.TryParse writes false on failure, so the default is put back explicitly; a
                // null value leaves the default. Matching ignores case, so a stored bool's "True"
                // text parses.
                if (dictionary[key] != null && !bool.TryParse((dictionary[key].ToString() + string.Empty), out result)) result = defaultValue; 
            } else {
                Debug.LogWarning("missing key in dictionary "+key);
            }
            return result;
        }

        // Get Int Value
        public static int GetIntFromDict(string key, Dictionary<string, object> dictionary, int defaultValue = 0) {
            if (dictionary == null) Debug.LogError("missing dictionary");
            int result = defaultValue;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                // Text that is not an integer, such as "3.5", falls back to the default; a stored
                // 3.0 double prints as "3" and parses.
                if (dictionary[key] != null && !int.TryParse((dictionary[key].ToString() + string.Empty), out result)) result = defaultValue; 
            } else {
                Debug.LogWarning("missing key in dictionary "+key);
            }
            return result; 
        }

        // Get Double Value
        public static double GetDoubleFromDict(string key, Dictionary<string, object> dictionary, double defaultValue = 0) {
            if (dictionary == null) Debug.LogError("missing dictionary");
            double result = defaultValue;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                // Parsing follows the current culture's number format, so the decimal separator in
                // the stored text must match it.
                if (dictionary[key] != null && !double.TryParse((dictionary[key].ToString() + string.Empty), out result)) result = defaultValue; 
            } else {
                Debug.LogWarning("missing key in dictionary "+key);
            }
            return result;
        }

        // Get Array of Double
        public static double[] GetDoublesFromDict(string key, Dictionary<string, object> dictionary) {
            if (dictionary == null) Debug.LogError("missing dictionary");
            double[] result = null;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                // The stored object must itself be a double[]; a null value or a missing key
                // returns null.
                result = (double[])dictionary[key];
            } else {
                Debug.LogWarning("missing key in dictionary "+key);
            }
            return result;
        }

        // Get Float
        public static float GetFloatFromDict(string key, Dictionary<string, object> dictionary) {
            if (dictionary == null) Debug.LogError("missing dictionary");
            float result = 0;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                // No default argument here: a failed parse leaves 0, because TryParse writes 0 on
                // failure.
                if (dictionary[key] != null) float.TryParse((dictionary[key].ToString() + string.Empty), out result); 
            } else {
                Debug.LogWarning("missing key in dictionary "+key);
            }
            return result;
        }

        // Get DateTime
        public static DateTime GetDateTimeFromDict(string key, Dictionary<string, object> dictionary) {
            if (dictionary == null) Debug.LogError("missing dictionary");
            DateTime result = DateTime.MinValue;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                // A failed parse writes DateTime.MinValue, the same value returned for a missing
                // key.
                if (dictionary[key] != null) DateTime.TryParse((dictionary[key].ToString() + string.Empty), out result); 
            } else {
                Debug.LogWarning("missing key in dictionary "+key);
            }
            return result; 
        }

        // Get String
        public static string GetStringFromDict(string key, Dictionary<string, object> dictionary, bool iShowWarning) {
            if (dictionary == null) Debug.LogError("missing dictionary");
            string result = string.Empty;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                if (dictionary[key] != null) result = (dictionary[key].ToString() + string.Empty);
            } else {
                // iShowWarning only mutes the missing-key warning; a null dictionary is still
                // logged as an error.
                if ( iShowWarning )
                    Debug.LogWarning("missing key in dictionary "+key);
            }
            return result; 
        }
        /// <summary>
        /// Same lookup as the overload above, but it always warns on a missing key and names the
        /// key when the dictionary is null.
        /// </summary>
        public static string GetStringFromDict(string key, Dictionary<string, object> dictionary) {
            if (dictionary == null) Debug.LogError("Dictionary data is null for "+key);
            string result = string.Empty;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                if (dictionary[key] != null) result = (dictionary[key].ToString() + string.Empty);
            } else {
                Debug.LogWarning("Key does not exist in Dictionary data:"+key);
            }
            return result; 
        }

        // Get Dict val string:object
        public static List<object> GetListFromDict(string key, Dictionary<string, object> dictionary) {
            if (dictionary == null) Debug.LogError("missing dictionary");
            List<object> result = null;
            if (dictionary != null && dictionary.ContainsKey(key)) {
                // The as cast yields null when the value is not a List<object>; a missing key also
                // returns null, with no warning.
                result = dictionary[key] as List<object>;
            }
            return result;
        }

        #endregion

    #region NUMBERS

        // Double to string with two decimals
        public static string DoubleToPercentageString(double value) {
            // Truncates toward zero to two decimals: 0.4567 gives 45, then 0.45; -0.4567 gives
            // -0.45.
            return ((int)(value * 100) / 100f).ToString();
        }

        // Double to float, 0 on overflow
        public static float DoubleToFloat(double doubleValue) {
            float result = 0;
            try {
                // Finite values beyond the float range raise an overflow that the catch turns into
                // 0, so 1e39 returns 0; infinities pass through and stay infinite.
                if (Math.Abs(doubleValue) > float.MaxValue && !double.IsInfinity(doubleValue)) throw new OverflowException();
                result = Convert.ToSingle(doubleValue);
            } catch (OverflowException) {
                Debug.Log("OVERFLOW IN DOUBLE TO FLOAT CONVERSION!");
            }
            return result;
        }

        // Short representation of big numbers (K, M, B, T, aa, ab...)
        public static string ShowDoubleInShortString(double value) {
            bool useThousandsSuffix = true;
            if (double.IsNaN(value)) {
                Debug.LogError("OJO! Double es NaN y se ha guardado como 0.");
                return "0";
            }
            // e5 formatting splits the value into a mantissa and a signed exponent: 12345.67
            // becomes "1.23457e+004", giving exponent 4 and mantissa "1.23457".
            string scientific = value.ToString("e5");
            int expIndex = scientific.IndexOf("e");
            // Text with no exponent marker, as for infinities, is formatted with G3 instead.
            if (expIndex < 0) {
                return value.ToString("G3");
            }
            int exponent = 0;
            int.TryParse(scientific.Substring(expIndex + 1), out exponent);
            string mantissa = scientific.Substring(0, expIndex);

            // Below a thousand no suffix is used: values under 1 are cut to two decimals, and
            // larger ones are floored to an integer.
            if (exponent < 3 || (exponent < 6 && !useThousandsSuffix)) {
                if (value < 1) {
                    float rounded = (int)(value * 100) / 100f;
                    return rounded.ToString();
                }
                return Math.Floor(value).ToString();
            }

            // Drops the decimal point, keeps 3 + exponent % 3 digits and puts the point after 1 +
            // exponent % 3 of them, so there are always two decimals: for exponent 4, "123457"
            // becomes "1234" and then "12.34", so 12345.67 shows as 12.34K and 1234567 as 1.23M.
            // Digits past e5's own rounding are cut, not rounded.
            string digits = mantissa.Remove(1, 1).Remove(3 + exponent % 3).Insert(1 + exponent % 3, ".");
            // Each group is three decimal digits; exponents 3 to 14 map to K, M, B and T, and from
            // 15 on a two-letter code is used.
            int group = exponent / 3;
            string suffix;
            if (group < 2) {
                suffix = "K";
            } else if (group < 3) {
                suffix = "M";
            } else if (group < 4) {
                suffix = "B";
            } else if (group < 5) {
                suffix = "T";
            } else {
                suffix = ConvertToAlphabet(group);
            }
            return digits + suffix;
        }

        // Short representation back to double
        public static double ShowShortStringInDouble(string cad) {
            double result = -1;
            if (CheckIfCanBeDoubled(cad)) {
                string[] parts = SplitNumbersFromWords(cad);
                string numberPart = parts[0];
                string suffixPart = parts[1];
                // Parses the number part with the current culture, then scales it by ten to the
                // suffix's exponent: "12.34K" gives 12.34 × 10^3 = 12340, and "1.5aa" gives 1.5 ×
                // 10^15.
                double number = Convert.ToDouble(numberPart);
                double exponent = 0;
                if (suffixPart != string.Empty) {
                    if (CheckIfIsAlphabet(suffixPart)) {
                        exponent = ConvertFromAlphabet(suffixPart);
                    } else {
                        exponent = GetDoubleSizeKMBT(suffixPart);
                    }
                }
                result = number * Math.Pow(10, exponent);
            }
            return result;
        }

        private static bool CheckIfCanBeDoubled(string cad) {
            return true;
        }

        /// <summary>
        /// Any suffix other than K, M, B or T is treated as a two-letter code.
        /// </summary>
        private static bool CheckIfIsAlphabet(string cad) {
            return !(cad == "K" || cad == "M" || cad == "B" || cad == "T");
        }

        /// <summary>
        /// Exponent for each short suffix, matching the groups that ShowDoubleInShortString writes.
        /// </summary>
        private static int GetDoubleSizeKMBT(string cad) {
            int result = -1;
            switch (cad) {
                case "K": result = 3; break;
                case "M": result = 6; break;
                case "B": result = 9; break;
                case "T": result = 12; break;
            }
            return result;
        }

        /// <summary>
        /// Splits at the first ASCII letter: "12.34K" gives "12.34" and "K"; text with no letter is
        /// all number, with an empty suffix.
        /// </summary>
        private static string[] SplitNumbersFromWords(string cad) {
            string[] result = new string[2];
            bool found = false;
            int index = 0;
            while (!found && index < cad.Length) {
                char character = cad[index];
                if ((character >= 'a' && character <= 'z') || (character >= 'A' && character <= 'Z')) {
                    found = true;
                } else {
                    index++;
                }
            }
            if (found) {
                result[0] = cad.Substring(0, index);
                result[1] = cad.Substring(index);
            } else {
                result[0] = cad;
                result[1] = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Group 5 (exponent 15) is "aa"; the second letter advances once per group and wraps every
        /// 26, so group 6 is "ab" and group 31 is "ba".
        /// </summary>
        private static string ConvertToAlphabet(int group) {
            char firstLetter = 'a';
            int offset = 5;
            int letters = 26;
            int position = group - offset;
            int second = position % letters;
            int first = position / letters;
            char secondChar = (char)(firstLetter + second);
            return ((char)(firstLetter + first)).ToString() + secondChar.ToString();
        }

        /// <summary>
        /// Inverse of ConvertToAlphabet in exponent terms: 15, plus 3 per second-letter step, plus
        /// 78 (26 groups of 3) per first-letter step, so "ab" gives 18 and "ba" gives 93, which is
        /// group 31.
        /// </summary>
        private static int ConvertFromAlphabet(string cad) {
            int offset = 15;
            int second = 3 * (cad[1] - 'a');
            int first = 78 * (cad[0] - 'a');
            return second + first + offset;
        }

    #endregion

    #region HASH

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-1 and writes each of the 20 hash bytes as two lowercase
        /// hex digits, giving 40 characters.
        /// </summary>
        public static string SHA1Sum(string strToEncrypt) {
            byte[] hash = new SHA1CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(strToEncrypt));
            string result = string.Empty;
            for (int i = 0; i < hash.Length; i++) {
                result += Convert.ToString(hash[i], 16).PadLeft(2, '0');
            }
            return result.PadLeft(32, '0');
        }

    #endregion

    #region TIME

        public static string ShowTimeSpan(TimeSpan iTimeSpan, bool needToShowHourAsZero = true) {
            // Years and months count as 365 and 30 days, and the day field is days % 30, so 400
            // days shows as 1ye 1mo 10d (35 remaining days / 30 = 1, and 400 % 30 = 10).
            if (iTimeSpan.Days > 365) {
                return string.Format("{0}ye {1}mo {2}d {3:00}:{4:00}:{5:00}", Math.Floor(iTimeSpan.Days / 365d), Math.Floor((iTimeSpan.Days % 365) / 30d), iTimeSpan.Days % 30, iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds);
            }
            // From 31 to 365 days: 45 days shows as 1mo 15d.
            if (iTimeSpan.Days > 30) {
                return string.Format("{0}mo {1}d {2:00}:{3:00}:{4:00}", Math.Floor(iTimeSpan.Days / 30d), iTimeSpan.Days % 30, iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds);
            }
            if (iTimeSpan.Days > 0) {
                return string.Format("{0}d {1:00}:{2:00}:{3:00}", iTimeSpan.Days, iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds);
            }
            if (needToShowHourAsZero) {
                return string.Format("{0:00}:{1:00}:{2:00}", iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds);
            }
            // With needToShowHourAsZero false, spans under an hour drop the hour field: 90 seconds
            // gives 01:30.
            if (iTimeSpan.Hours <= 0) {
                return string.Format("{0:00}:{1:00}", iTimeSpan.Minutes, iTimeSpan.Seconds);
            }
            return string.Format("{0:00}:{1:00}:{2:00}", iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds);
        }

        public static string ShowTimeSpan(double time) {
            string result;
            // Seconds at or above this threshold return INFINITE instead of being turned into a
            // TimeSpan.
            if (time < 99999999999d) {
                result = ShowTimeSpan(TimeSpan.FromSeconds(time), true);
            } else {
                result = "INFINITE";
            }
            return result;
        }

        public static int ShowTimeSpanDays(double time) {
            return TimeSpan.FromSeconds(time).Days;
        }

        public static string ShowTimeSpanHoursMinutesSeconds(TimeSpan iTimeSpan) {
            // TotalHours lets the hour field go past 24: one day, 2 h, 3 m and 4 s give 26:03:04.
            return string.Format("{0:00}:{1:00}:{2:00}", (int)iTimeSpan.TotalHours, iTimeSpan.Minutes, iTimeSpan.Seconds);
        }

        public static string ShowTimeSpanHoursMinutes(TimeSpan iTimeSpan) {
            return string.Format("{0:00}:{1:00}", (int)iTimeSpan.TotalHours, iTimeSpan.Minutes);
        }

        public static string ShowTimeSpanHoursMinutesAMPM(TimeSpan iTimeSpan) {
            bool isPm = false;
            int hours = iTimeSpan.Hours;
            // Hour 12 stays 12 and is pm, hours 13 to 23 lose 12, and hour 0 stays 00 with am, so
            // 13:05 gives 01:05pm.
            if (hours >= 12) isPm = true;
            if (hours >= 13) hours -= 12;
            string time = string.Format("{0:00}:{1:00}", hours, iTimeSpan.Minutes);
            return isPm ? time + "pm" : time + "am";
        }

        public static string ShowTimeMMSS(int timeInSeconds) {
            // 125 seconds gives 02:05 here, while ShowTimeMSS below gives 2:05.
            return string.Format("{0:00}:{1:00}", timeInSeconds / 60, timeInSeconds % 60);
        }

        public static string ShowTimeMSS(int timeInSeconds) {
            return string.Format("{0:0}:{1:00}", timeInSeconds / 60, timeInSeconds % 60);
        }

        public static string ShowSecondsCounter(int timeInSeconds) {
            // Under a minute only the seconds show, as two digits: 7 gives 07.
            if (timeInSeconds < 60) {
                return string.Format("{0:00}", timeInSeconds % 60);
            }
            return string.Format("{0:0}:{1:00}", timeInSeconds / 60, timeInSeconds % 60);
        }

        public static string ShowSecondsMSCounter(float timeInSeconds) {
            if (timeInSeconds < 60f) {
                // Keeps tenths of a second: 5.5 gives 05.5, and 75.5 gives 1:15.5.
                return string.Format("{0:00.0}", timeInSeconds % 60f);
            }
            return string.Format("{0:0}:{1:00.0}", (int)(timeInSeconds / 60f), timeInSeconds % 60f);
        }

    #endregion

    }
}
