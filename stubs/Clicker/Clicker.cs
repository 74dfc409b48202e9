/*
 * Stand-in for Jaltedex.Clicker, the library of the handheld barcode reader, which can't be had
 * here. The device's memory is the folder named by the environment variable CLICKER_DIR: the
 * barcodes are the lines of barcodes.txt, the parameters are number=value lines of
 * parameters.txt and the clock is kept in clock.txt. A file it cannot read or write throws
 * ClickerException. It takes one connection at a time: Open fails while it is open, until
 * Close.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Jaltedex.Clicker
{
    public interface IClicker
    {
        bool Open();
        void Close();
        Barcodes ReadBarcodes();
        void Empty();
        string GetParameter(int number);
        void SetParameter(int number, string value);
        void SetDateTime(DateTime dateTime);
    }

    public class ClickerException : Exception
    {
        public ClickerException(string method, string result, params object[] args) : base(method + ": " + result)
        {
            Method = method;
            Result = result;
            Args = args;
        }

        public string Method { get; private set; }
        public string Result { get; private set; }
        public object[] Args { get; private set; }
    }

    public class Barcodes
    {
        private readonly IList<string> codes;

        public Barcodes(IList<string> codes)
        {
            this.codes = codes;
        }

        public int Count => codes.Count;

        public string Serialize()
        {
            return string.Join(";", codes);
        }
    }

    public class ClickerDevice : IClicker
    {
        private static string Folder => Environment.GetEnvironmentVariable("CLICKER_DIR");

        private static string PathOf(string file) => Path.Combine(Folder ?? string.Empty, file);

        private static T Access<T>(string method, Func<T> access, params object[] args)
        {
            try
            {
                return access();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                throw new ClickerException(method, e.Message, args);
            }
        }

        private static void Access(string method, Action access, params object[] args)
        {
            Access(method, () =>
            {
                access();
                return true;
            }, args);
        }

        private static Dictionary<int, string> ReadParameters()
        {
            var file = PathOf("parameters.txt");
            return (File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                .Where(x => x.Contains('='))
                .ToDictionary(x => int.Parse(x.Split('=')[0]), x => x.Substring(x.IndexOf('=') + 1));
        }

        private bool open;

        public bool Open()
        {
            return !open && (open = Directory.Exists(Folder));
        }

        public void Close()
        {
            open = false;
        }

        public Barcodes ReadBarcodes()
        {
            return Access("ReadBarcodes", () => new Barcodes(File.ReadAllLines(PathOf("barcodes.txt")).Where(x => x.Trim().Length > 0).ToList()));
        }

        public void Empty()
        {
            Access("Empty", () => File.WriteAllText(PathOf("barcodes.txt"), string.Empty));
        }

        public string GetParameter(int number)
        {
            string value = null;
            if (!Access("GetParameter", ReadParameters, number).TryGetValue(number, out value))
            {
                throw new ClickerException("GetParameter", "no such parameter", number);
            }
            return value;
        }

        public void SetParameter(int number, string value)
        {
            Access("SetParameter", () =>
            {
                var parameters = ReadParameters();
                parameters[number] = value;
                File.WriteAllLines(PathOf("parameters.txt"), parameters.Select(x => x.Key + "=" + x.Value));
            }, number, value);
        }

        public void SetDateTime(DateTime dateTime)
        {
            Access("SetDateTime", () => File.WriteAllText(PathOf("clock.txt"), dateTime.ToString("s", CultureInfo.InvariantCulture)), dateTime);
        }
    }
}
