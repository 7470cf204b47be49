/*
 * Loads the sample order JSON from the test output folder and creates temporary folders for tests
 * that need a directory of their own.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace VelraVio.Tests
{
    /// <summary>
    /// The README's sample order (stubs/sample-order.json), copied beside the tests.
    /// </summary>
    static class Sample
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string OrderFile = Path.Combine(Folder, "sample-order.json");

        public static Order Order()
        {
            // Parses the file on each call, so no two tests share or change one Order.
            return new Order(JObject.Parse(File.ReadAllText(OrderFile)));
        }

        public static string NewFolder()
        {
            // GetRandomFileName gives a new name on each call, and CreateDirectory returns the
            // full path of the folder it made.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }
    }
}
