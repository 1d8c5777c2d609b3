/*
 * Static helpers for request ids, date and time-span text, percentages, JSON and ASCII byte
 * conversion, server-local-to-UTC conversion and turning HTML into plain text. The JSON pair
 * shares one options builder, so bytes from ObjectToByteArray read back through ByteArrayToObject
 * with the same naming and null rules. ObjectToByteArray is the only instance method.
 */
using HtmlAgilityPack;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalneZo.Domain.Constant
{
    public class GeneralHelpers
    {
        public static string GetNewRequestId()
        {
            Random randomObj = new Random();
            // Next's upper bound is exclusive, so the id is always "Req" plus nine digits, from
            // 100000000 to 999999998.
            int number = randomObj.Next(100000000, 999999999);

            return $"Req{number}";
        }
        public static string DateTimeToString(DateTime input)
        {
            return input.ToString("dd/MM/yyyy HH:mm");
        }
        public static DateTime StringToDateTime(string input)
        {
            try
            {
                return DateTime.Parse(input);
            }
            catch (Exception)
            {
                // Runs only when the culture-aware parse throws; input that fits neither format
                // throws from here.
                return DateTime.ParseExact(input, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        public static string TimeSpanToString(TimeSpan dateDifference)
        {
            // Hours ignores whole days, so a span of 1 day 2 hours prints as 02 hrs.
            return string.Format("{0:00} hrs, {1:00} mins, {2:00} secs",
                dateDifference.Hours, dateDifference.Minutes, dateDifference.Seconds);
        }
        public static TimeSpan StringToTimeSpan(string input)
        {
            int minutes = int.Parse(input);
            DateTime now = DateTime.Now;
            // Adding to now and then subtracting now gives a span of the given minutes;
            // non-integer input throws from int.Parse.
            return now.AddMinutes(minutes).Subtract(now);

        }
        public static double GetPercent(double number, int totaal)
        {
            // This is double division, so a zero totaal gives infinity or NaN rather than
            // throwing.
            return (number / totaal) * 100;
        }
        public byte[] ObjectToByteArray(Object obj)
        {
            if (obj == null)
                return null;

            var json = JsonSerializer.Serialize(obj, GetJsonSerializerOptions());

            return System.Text.Encoding.UTF8.GetBytes(json);
        }
        public static T ByteArrayToObject<T>(byte[] arrBytes)
        {
            if (arrBytes == null || !arrBytes.Any())
                return default;

            return JsonSerializer.Deserialize<T>(arrBytes, GetJsonSerializerOptions());
        }
        private static JsonSerializerOptions GetJsonSerializerOptions()
        {
            // A null naming policy keeps property names as declared, and nulls are skipped when
            // writing, so they read back as defaults.
            return new JsonSerializerOptions
            {
                PropertyNamingPolicy = null,
                WriteIndented = true,
                AllowTrailingCommas = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            };
        }
        public static byte[] stringToyByteArray(string inputString)
        {
            // ASCII encoding turns each non-ASCII character into '?'.
            return System.Text.Encoding.ASCII.GetBytes(inputString);
        }
        public static string byteArrayToString(byte[] inputByte)
        {
            return System.Text.Encoding.ASCII.GetString(inputByte);
        }
        public static DateTime ServerLocalToUtc(DateTime serverLocal)
        {
            // A Utc value passes through unchanged; Local or Unspecified is treated as server
            // local time and converted.
            return serverLocal.Kind == DateTimeKind.Utc
                ? serverLocal
                : DateTime.SpecifyKind(serverLocal, DateTimeKind.Local).ToUniversalTime();
        }
        public static string GetStringDate(DateTime input)
        {
            return input.ToString("dddd dd/MM/yyyy HH:mm");
        }
        public static string GetBiacedDate(DateTime input)
        {
            return input.ToString("dddd dd/MM/yyyy HH:mm");
        }
        public static string ConvertHtmlToText(string html)
        {
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            return doc.DocumentNode.InnerText;
        }

    }
}
