/*
 * Checks that Config writes its static settings to misaro.cfg in the working directory and reads
 * them back, and that a key absent from the file falls back to its default. xUnit builds a new
 * instance for each test, so each test runs in a fresh, empty temporary folder.
 */
using System;
using System.IO;
using Xunit;

// Config's values are statics and misaro.cfg lies in the working directory: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelraVio.Tests
{
    public class ConfigTests
    {
        public ConfigTests()
        {
            // Each test gets a folder of its own, so no misaro.cfg left by an earlier test is
            // read.
            Environment.CurrentDirectory = Sample.NewFolder();
        }

        [Fact]
        public void SavedSettingsAreReadBack()
        {
            var config = new Config();
            // Constructing Config alone is expected to create the file.
            Assert.True(File.Exists("misaro.cfg"));
            Config._server_url = "http://127.0.0.1:8000/";
            Config._api_token = "token";
            Config._printer_name = "RECIBO";
            Config._printer_model = "2";
            Config._printer_cols = 48;
            config.SaveConfig();

            // Clearing the statics makes the checks below prove the values came from the file, not
            // from memory.
            Config._server_url = Config._api_token = Config._printer_name = Config._printer_model = null;
            Config._printer_cols = 0;
            new Config().LoadConfig();

            Assert.Equal("http://127.0.0.1:8000/", Config._server_url);
            Assert.Equal("token", Config._api_token);
            Assert.Equal("RECIBO", Config._printer_name);
            Assert.Equal("2", Config._printer_model);
            Assert.Equal(48, Config._printer_cols);
        }

        [Fact]
        public void KeyMissingFromTheFileGetsItsDefault()
        {
            // Only the URL key is present, so the printer name must default to empty and the
            // columns to 42.
            File.WriteAllText("misaro.cfg", "SERVERURL_KEY=http://127.0.0.1:8000/\n");

            new Config().LoadConfig();

            Assert.Equal("http://127.0.0.1:8000/", Config._server_url);
            Assert.Equal("", Config._printer_name);
            Assert.Equal(42, Config._printer_cols);
        }
    }
}
