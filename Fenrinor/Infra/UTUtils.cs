/*
 * Helpers that test whether a file can be opened exclusively and that parse or flatten date and
 * time text which may end in " DST".
 */
using System;
using System.IO;
using System.Globalization;

namespace Fenrinor.Infra
{
  public class UTUtils
  { 
     /// <summary>
     /// Returns true only when the file opens for read-write with FileShare.None; any exception,
     /// such as a missing file, no access or another open handle, gives false.
     /// </summary>
     public static bool CheckFileNotInUse(string path)
     {
         bool IsLocked = false;
         try
         {
             FileStream fs = File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
             fs.Close();
             IsLocked = true;
         }
         catch (Exception)
         {}

         return IsLocked;
     }

     /// <summary>
     /// Parses exact yyMMdd text in the system culture; unparsable text gives the fixed fallback
     /// DateTime instead of an exception.
     /// </summary>
     public static DateTime ParseToDateTime(string value){
         if (value.EndsWith(" DST"))
         {
             value = value.Replace(" DST", "");
         }    

         DateTime dt;
         string[] dateFormats = {
                 "yyMMdd"};

         if (!DateTime.TryParseExact(value, dateFormats, LocalizationManager.Instance.SystemCulture, DateTimeStyles.None, out dt))
         {
             dt = new DateTime(1900,1,1);            
         }

         return dt;
     }

    /// <summary>
    /// The DST suffix becomes a leading 1, and then '-', '/' and ':' are removed, so "12:30:00 DST"
    /// gives "1123000"; without the suffix no flag digit is added.
    /// </summary>
    public static string SimplifyDateTime(string dateTime)
    {
        if (dateTime.EndsWith(" DST"))
        {
            dateTime = "1" + dateTime.Replace(" DST", "");
        }

        return dateTime.Replace("-", "").Replace("/", "").Replace(":", "");
    }
  }
}
