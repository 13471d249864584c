/*
 * Offers TryParse overloads for the numeric types, DateTime and bool. Each one wraps a Convert or
 * Parse call and reports success as a bool instead of throwing. On a caught exception the out
 * value is the type's zero (DateTime.MinValue or false for those types), and the method returns
 * false. Most overloads use Convert with the current culture, and two take an explicit
 * NumberStyles.
 */
using System;
using System.Globalization;

public static class ParseAssistant
{
    /// <summary>
    /// Convert.ToInt32 returns 0 for a null string without throwing, so a null s yields true with
    /// result 0. Text such as "abc" gives FormatException, and "3000000000" gives
    /// OverflowException; both return false with 0.
    /// </summary>
    public static bool TryParse(string s, out Int32 result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToInt32(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    /// <summary>
    /// Accepts 0 to 255 only. "256" or "-1" overflow, so the method returns false.
    /// </summary>
    public static bool TryParse(string s, out Byte result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToByte(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    /// <summary>
    /// Valid range is -32768 to 32767. Anything outside overflows and returns false.
    /// </summary>
    public static bool TryParse(string s, out Int16 result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToInt16(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    /// <summary>
    /// Int64 range; "9223372036854775808" overflows and returns false.
    /// </summary>
    public static bool TryParse(string s, out Int64 result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToInt64(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }

    #region TryParse for decimal
    /// <summary>
    /// Convert.ToDecimal uses NumberStyles.Number, which does not allow exponents, so "1e3" fails
    /// with FormatException.
    /// </summary>
    public static bool TryParse(string s, out decimal result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToDecimal(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = new decimal(0);
        }
        catch (InvalidCastException)
        {
            result = new decimal(0);
        }
        catch (OverflowException)
        {
            result = new decimal(0);
        }
        return valid;
    }
    /// <summary>
    /// Parses through decimal and then casts to float. Exponent text like "1e3" is therefore
    /// rejected, and magnitudes beyond decimal's range of about 7.9e28 overflow and return false.
    /// </summary>
    public static bool TryParse(string s, out float result)
    {
        bool valid = false;
        try
        {
            result = (float)Convert.ToDecimal(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    #endregion

    public static bool TryParse(string s, out double result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToDouble(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    /// <summary>
    /// Accepts -128 to 127. "128" overflows and returns false.
    /// </summary>
    public static bool TryParse(string s, out SByte result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToSByte(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    
    /// <summary>
    /// Unlike the Convert-based overloads, a null s is not mapped to 0. double.Parse throws
    /// ArgumentNullException, which is not caught and reaches the caller.
    /// </summary>
    public static bool TryParse(string s, NumberStyles no, out double result)
    {
        bool valid = false;
        try
        {
            result = double.Parse(s, no);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    /// <summary>
    /// With NumberStyles.HexNumber, for example, "FF" parses to 255. A null s throws
    /// ArgumentNullException to the caller, the same as the double overload above.
    /// </summary>
    public static bool TryParse(string s, NumberStyles no, out UInt32 result)
    {
        bool valid = false;
        try
        {
            result = UInt32.Parse(s, no);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }

    /// <summary>
    /// Unsigned, so "-1" overflows and the method returns false.
    /// </summary>
    public static bool TryParse(string s, out uint result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToUInt32(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }

    /// <summary>
    /// Negative text or values above 18446744073709551615 overflow and return false.
    /// </summary>
    public static bool TryParse(string s, out UInt64 result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToUInt64(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    /// <summary>
    /// Accepts 0 to 65535; "65536" returns false.
    /// </summary>
    public static bool TryParse(string s, out UInt16 result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToUInt16(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = 0;
        }
        catch (InvalidCastException)
        {
            result = 0;
        }
        catch (OverflowException)
        {
            result = 0;
        }
        return valid;
    }
    
    #region Parse for DateTime
    /// <summary>
    /// Only FormatException and InvalidCastException are caught. A null s makes Convert return
    /// DateTime.MinValue, which is reported as valid.
    /// </summary>
    public static bool TryParse(string s, out DateTime result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToDateTime(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = DateTime.MinValue;
        }
        catch (InvalidCastException)
        {
            result = DateTime.MinValue;
        }
        return valid;
    }
    #endregion
    

    /// <summary>
    /// Convert.ToBoolean accepts "True" or "False" in any case. A null s yields false and is
    /// reported as valid, while "1" or "yes" throw FormatException and return false.
    /// </summary>
    public static bool TryParse(string s, out bool result)
    {
        bool valid = false;
        try
        {
            result = Convert.ToBoolean(s);
            valid = true;
        }
        catch (FormatException)
        {
            result = false;
        }
        catch (InvalidCastException)
        {
            result = false;
        }
        return valid;
    }


}
